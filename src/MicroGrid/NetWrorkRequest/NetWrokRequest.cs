/*
 * Drives list paging for ElvatecBase views. StartDowload queues a download with a Director that
 * pairs the view with one of three parsers. Each parser runs the view's ParseXml on the calling
 * thread, then applies the items on the dispatcher thread while blocking on an AutoResetEvent. The
 * scroll and pull-to-refresh handlers decide when to fetch the next page or reload page 1, and
 * each request first waits out a delay on a BackgroundWorker. LastPage compared with CurrentPage
 * guards against requesting the same page twice, and the result callbacks clear the refresh
 * indicator and toast negative result codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Delay;
using Performace;
using Performance;
using PhoneInfo;
using PullDwonReflesh.Themes;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;
using System.Threading;
using System.IO;


namespace MicroGrid.NetWrorkRequest
{
    public static class NetWrokRequest
    {
        #region 通用网络请求类。此部分的代码为公共网络请求，和页面绑定没有任何联系
        /// <summary>
        /// 按类型发起下载：1 整个页面，2 下一页，3 下拉刷新
        /// </summary>
        public static void StartDowload(ElvatecBase<ElvatecBaseItem> ring, int type, HandleException reultDelegete, int p,object storage=null)
        {
            // A null view or callback makes the call do nothing, and so does any type other than
            // 1, 2 or 3.
            if (ring == null || reultDelegete == null)
            {
                return;
            }
            if (type == 1)  //加载整个页面
            {
                // The Director bundles the view, the parser for this load type and the result
                // callback; LowProfileXmlLoader receives it together with the URL and the optional
                // storage object.
                Director d = new Director()
                {
                    ElvatecBase = ring,
                    DirectorParseXml = NetWorkPageParseXml,
                    DirectorHandleException = new HandleException(reultDelegete)
                };
                // For a full-page load the Uri is built outside any try, so a malformed URL from
                // GetDownUrl throws to the caller. Types 2 and 3 catch and ignore it.
                Uri uploadUri = new Uri(ring.GetDownUrl(p, ""), UriKind.Absolute);
                LowProfileXmlLoader.AddDownloadItem(d, uploadUri,storage);
            }
            else if (type == 2)//加载下一页的数据
            {
                Director d = new Director()
                {
                    ElvatecBase = ring,
                    DirectorParseXml = AddPageParseXml,
                    DirectorHandleException = new HandleException(reultDelegete)
                };
                try
                {
                    Uri uploadUri = new Uri(ring.GetDownUrl(p, ""), UriKind.Absolute);
                    LowProfileXmlLoader.AddDownloadItem(d, uploadUri,storage);
                }
                catch (Exception)
                {
                }
            }
            else if (type == 3)//加载下一页数据，加载完成后，头部的数据完全被下面的数据所替代。Pull刷新中用到
            {
                 
                Director d = new Director()
                {
                    ElvatecBase = ring,
                    DirectorParseXml = RefershPageParseXml,
                    DirectorHandleException = new HandleException(reultDelegete)
                };
                try
                {
                    Uri uploadUri = new Uri(ring.GetDownUrl(p, ""), UriKind.Absolute);
                    LowProfileXmlLoader.AddDownloadItem(d, uploadUri,storage);
                }
                catch (Exception)
                {
                }
            }
            
        }
        #endregion

        #region 解析xml
        /// <summary>
        /// 加载下一页数据，追加到已有数据的后面
        /// ParseXml和RefershPageParseXml 2个方法放在一起就可以了
        //但为了方便以后维护。暂时单独放着
        /// </summary>
        /// <param name="viewBase"></param>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        public static int AddPageParseXml(ElvatecBase<ElvatecBaseItem> viewBase, XDocument xdoc)
        {
             
            if (viewBase == null || xdoc == null || viewBase.Items == null)
            {
                return (int)NetConst.PARA_ERROR;
            }
            AutoResetEvent WaitUiThread = new AutoResetEvent(false);
            List<object> Lists = viewBase.ParseXml(xdoc);
            // An empty list is accepted here, unlike in the other parsers, and its only effect is
            // to remove the old Tail.
            if (Lists == null)
            {
                return (int)NetConst.PARSE_XML_ERROR;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // The previous Tail marker is dropped before the new page is appended. ParseXml
                // has already put a fresh Tail at the end of Lists if more pages remain.
                if (viewBase.Items.Count > 0 && viewBase.Items[viewBase.Items.Count - 1].Type == "Tail")
                {
                    viewBase.Items.RemoveAt(viewBase.Items.Count - 1);
                }
                for (int i = 0; i < Lists.Count; i++)
                {
                    viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                }
                viewBase.Result = 2;
                WaitUiThread.Set();
            });
            // This blocks until the dispatcher has applied the items, so a return of 0 means the
            // update is finished.
            WaitUiThread.WaitOne();
            return 0;
        }

        /// <summary>
        /// 加载整个网络页面
        /// ParseXml和RefershPageParseXml 2个方法放在一起就可以了
        //但为了方便以后维护。暂时单独放着
        /// </summary>
        /// <param name="viewBase"></param>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        public static int NetWorkPageParseXml(ElvatecBase<ElvatecBaseItem> viewBase, XDocument xdoc)
        {
            if (viewBase == null || xdoc == null || viewBase.Items == null)
            {
                return (int)NetConst.PARA_ERROR;
            }
            List<object> Lists = viewBase.ParseXml(xdoc);
            if (Lists == null || Lists.Count == 0)
            {
                return (int)NetConst.PARSE_XML_ERROR;
            }
            AutoResetEvent WaitUiThread = new AutoResetEvent(false);
            // An empty view is filled by appending; otherwise the new list is merged into the
            // existing items by position.
            if (viewBase.Items.Count == 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    for (int i = 0; i < Lists.Count; i++)
                    {
                        viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                    }
                    viewBase.Result = 2;
                    WaitUiThread.Set();
                });

                WaitUiThread.WaitOne();
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    int i;
                    int j;
                    // i and j always move together, and the continue still runs both increments.
                    // For example, old A,B,C,D and new A,X,C keeps A, replaces B with X, keeps C,
                    // leaves i at 3, and the loop below removes D.
                    for (i = 0, j = 0; j < Lists.Count; i++, j++)
                    {
                        if (i < viewBase.Items.Count)
                        {
                            // An existing item whose Infoid matches at the same position stays as
                            // the same instance; a mismatch is replaced in place.
                            if (viewBase.Items[i].Infoid != ((ElvatecBaseItem)Lists[i]).Infoid)
                            {
                                viewBase.Items[i] = (ElvatecBaseItem)Lists[i];
                            }
                            else
                            {
                                continue;
                            }

                        }
                        else
                        {
                            viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                        }
                    }
                    if (i < viewBase.Items.Count)
                    {
                        int k = i;
                        // RemoveAt shifts later items down, so removing at the fixed index k
                        // repeats until the count falls to k.
                        while (k < viewBase.Items.Count)
                        {
                            viewBase.Items.RemoveAt(k);
                        }
                    }
                    viewBase.Result = 2;
                    WaitUiThread.Set();
                });

                WaitUiThread.WaitOne();
            }
            return 0;
        }

        /// <summary>
        /// 解析xml
        /// ParseXml和RefershPageParseXml 2个方法放在一起就可以了
        //但为了方便以后维护。暂时单独放着
        /// </summary>
        public static int RefershPageParseXml(ElvatecBase<ElvatecBaseItem> viewBase, XDocument xdoc)
        {
            if (viewBase == null || xdoc == null || viewBase.Items == null)
            {
                return (int)NetConst.PARA_ERROR;
            }
            List<object> Lists = viewBase.ParseXml(xdoc);
            if (Lists == null || Lists.Count == 0)
            {
                return (int)NetConst.PARSE_XML_ERROR;
            }
            // Setting LastPage to -1 lets the scroll handler's LastPage == CurrentPage guard pass
            // again after a refresh, unless CurrentPage is itself -1.
            viewBase.LastPage = -1;
            AutoResetEvent WaitUiThread = new AutoResetEvent(false);
            if (viewBase.Items.Count == 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    for (int i = 0; i < Lists.Count; i++)
                    {
                        viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                    }
                    viewBase.Result = 2;
                    WaitUiThread.Set();
                });

                WaitUiThread.WaitOne();
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    int i;
                    int j;
                    // This is the same positional merge by Infoid as in NetWorkPageParseXml.
                    for (i = 0, j = 0; j < Lists.Count; i++, j++)
                    {
                        if (i < viewBase.Items.Count)
                        {
                            if (viewBase.Items[i].Infoid != ((ElvatecBaseItem)Lists[i]).Infoid)
                            {
                                viewBase.Items[i] = (ElvatecBaseItem)Lists[i];
                            }
                            else
                            {
                                continue;
                            }

                        }
                        else
                        {
                            viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                        }
                    }
                    if (i < viewBase.Items.Count)
                    {
                        int k = i;
                        while (k < viewBase.Items.Count)
                        {
                            viewBase.Items.RemoveAt(k);
                        }
                    }
                    viewBase.Result = 2;
                    WaitUiThread.Set();
                });

                WaitUiThread.WaitOne();
            }
            return 0;
        }

        /// <summary>
        /// 缓存中的解析不能影响下页墙的添加
        /// </summary>
        /// <param name="viewBase"></param>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        public static int LacolPageParseXml(ElvatecBase<ElvatecBaseItem> viewBase, XDocument xdoc)
        {
            if (viewBase == null || xdoc == null || viewBase.Items == null)
            {
                return (int)NetConst.PARA_ERROR;
            }
            List<object> Lists = viewBase.ParseXml(xdoc);
            if (Lists == null || Lists.Count == 0)
            {
                return (int)NetConst.PARSE_XML_ERROR;
            }
            AutoResetEvent WaitUiThread = new AutoResetEvent(false);
            // ParseXml has just set CurrentPage from the cached document, so only a cached first
            // page is shown. Its items are appended without clearing, and Result is left
            // unchanged.
            if (viewBase.CurrentPage == 1)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    for (int i = 0; i < Lists.Count; i++)
                    {
                        viewBase.Items.Add((ElvatecBaseItem)Lists[i]);
                    }
                    WaitUiThread.Set();
                });

                WaitUiThread.WaitOne();
            }

            return 0;
        }
        #endregion

        #region ListBox处理监听方法
        /// <summary>
        /// listbox的滚动监听事件，实现显示完一屏后，加载下一页数据
        /// </summary>
        /// <param name="sender">滚动条</param>
        /// <param name="handlexception">下一页加载完成后的处理方法</param>
        /// <returns></returns>

        public static int VerticalScrollBar_ValueChanged(object sender, HandleException handlexception)
        {
            // The return codes are -1 for null arguments, -2 for a sender that is not a ScrollBar,
            // -3 for a missing ElvatecBase data context, -5 for an exception, -6 when the next
            // page was already requested, and 0 otherwise.
            if (sender == null || handlexception == null)
            {
                return -1;
            }
            ScrollBar scrollBar = sender as ScrollBar;
            if (scrollBar == null)
            {
                return -2;
            }
            ElvatecBase<ElvatecBaseItem> Items = scrollBar.DataContext as ElvatecBase<ElvatecBaseItem>;
            if (Items == null)
            {
                return -3;
            }
            try
            {
                object CurrentValue = scrollBar.GetValue(ScrollBar.ValueProperty);
                object Maximun = scrollBar.GetValue(ScrollBar.MaximumProperty);
                if (CurrentValue != null && Maximun != null)
                {
                    double cv = (double)CurrentValue;
                    // The bottom is detected 1.5 units before Maximum: with Maximum 800, any Value
                    // from 798.5 upward counts.
                    double max = (double)Maximun - 1.5;

                    if (cv >= max)
                    {
                        // A parser lowers LastPage on failure, for example from 3 to 2 while
                        // CurrentPage stays 3, so a later scroll to the bottom retries the
                        // request.
                        if (Items.LastPage == Items.CurrentPage)
                        {
                            return -6;  //已经加载了下一页数据
                        }
                        // The guard is set before the page check, so once the last page is
                        // reached, further scrolls to the bottom return -6.
                        Items.LastPage = Items.CurrentPage;
                        if (Items.CurrentPage * Items.PageSize < Items.TotalPage)
                        {
                            // The worker only sleeps for one second. RunWorkerCompleted then
                            // starts the type 2 download on the synchronization context captured
                            // by RunWorkerAsync.
                            BackgroundWorker bw = new BackgroundWorker();
                            bw.DoWork += (s, args) =>
                            {
                                Thread.Sleep(1000);
                                return;
                            };
                            bw.RunWorkerCompleted += (s, args) =>
                            {
                                // CurrentPage is read when the delay ends, not when the scroll
                                // happened.
                                StartDowload(Items, 2, handlexception, Items.CurrentPage + 1);
                                return;
                            };
                            bw.RunWorkerAsync();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return -5;
            }
            return 0;
        }

        /// <summary>
        /// 下拉刷新处理事件
        /// </summary>
        /// <param name="sender"></param>
        public static int RefreshPanel_RefreshRequested(object sender)
        {
            // Returns -1, -2 or -3 for a null sender, a sender that is not a CustListbox, or a
            // listbox without an ElvatecBase data context; otherwise it returns 0 once the delayed
            // refresh is scheduled.
            if (sender == null)
            {
                return -1;
            }
            CustListbox cls = sender as CustListbox;
            if (cls == null)
            {
                return -2;
            }
            ElvatecBase<ElvatecBaseItem> Items = cls.DataContext as ElvatecBase<ElvatecBaseItem>;
            if (Items == null)
            {
                return -3;
            }
            // After a two-second delay page 1 is reloaded with the refresh parser. The listbox is
            // passed as storage so that refershPageResult can clear its IsRefreshing flag.
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, args) =>
            {
                Thread.Sleep(2000);
                return;
            };
            bw.RunWorkerCompleted += (s, args) =>
            {
                StartDowload(Items, 3, refershPageResult, 1,cls);
                return;
            };
            bw.RunWorkerAsync();
            return 0;
        }

        #endregion
        #region 对网络请求回来的数据进行处理

        /// <summary>
        ///  HandleException的实现类。加载出错时提示错误信息
        /// </summary>
        /// <param name="resultobj"></param>
        public static void addNextPageResult(ReturenStorage resultobj)
        {

            // Only negative results produce a toast; zero and positive results do nothing.
            int Result = resultobj.Result;
            if (Result < 0)
            {

                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    String Errorstr = null;
                    // Each known NetConst error code maps to its own message, and any other
                    // negative value gets the default message.
                    switch (Result)
                    {
                        case (int)NetConst.NET_ERROR:
                        {
                            Errorstr = "网络错误";
                            break;
                        }
                        case (int)NetConst.PARA_ERROR:
                        {
                            Errorstr = "传递参数错误";
                            break;
                        }
                        case (int)NetConst.PARSE_XML_ERROR:
                        {
                            Errorstr = "解析xml出现错误";
                            break;
                        }
                        case (int)NetConst.FILE_ERROR:
                        {
                            Errorstr = "下载的文件，可能存在非法字符";
                            break;
                        }
                        default:
                        {
                            Errorstr = "未知错误";
                            break;
                        }
                    }

                    // The toast is shown through a second dispatcher post queued from inside the
                    // first.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        ToastPrompt toast = new ToastPrompt();
                        toast.Message = Errorstr;
                        toast.Show();
                    });
                });
            }
            
        }


        /// <summary>
        /// HandleException的实现类。刷新
        /// </summary>
        /// <param name="result"></param>
        public static void refershPageResult(ReturenStorage result)
        {
            // The refresh indicator is cleared for every result, success or failure, and the
            // shared handler then toasts any error.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if ((result.Storage as CustListbox) != null)
                {
                    (result.Storage as CustListbox).IsRefreshing = false;
                }
            });
            addNextPageResult(result);
        }

        /// <summary>
        /// 取得当前时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimestamp()
        {
            //new DateTime(1970, 1, 1, 8, 0, 0)里面的8表示时区
            long timestamp;
            try
            {
                DateTime now = DateTime.Now;
                // DateTime ticks are 100-nanosecond units, so dividing the difference by 10000
                // gives milliseconds, and 10,000,000 ticks yield 1000. The reference point is
                // compared against the local clock from DateTime.Now, and Decimal.ToInt64 drops
                // any fraction.
                timestamp = Decimal.ToInt64(Decimal.Divide(now.Ticks - (new DateTime(1970, 1, 1, 8, 0, 0)).Ticks, 10000));
            }
            catch (Exception)
            {
                // Any failure in the calculation yields 0.
                timestamp = 0;
            }

            return timestamp;
        }

        public static void LoadLoaclCache(ElvatecBase<ElvatecBaseItem> viewBase)
        {
            if (viewBase == null)
            {
                return;
            }
             // The page 1 URL is the cache key, the same URL the refresh handler requests.
             String url = viewBase.GetDownUrl(1,"");
            if (url != null && url.Length > 0)
            {
                // The using block disposes the cached stream, and a null or empty stream skips
                // parsing.
                using (Stream stream = LowProfileXmlLoader.LoadCachedImage(new Uri(url, UriKind.Absolute)))
                {
 
                    if (stream != null && stream.Length > 0)
                    {
 
                        // Only loading and parsing are guarded: a bad cached document is ignored,
                        // but an invalid URL throws from the Uri constructor above.
                        try
                        {
                            XDocument x = XDocument.Load(stream);

                            LacolPageParseXml(viewBase, x);

                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
           
        }



        #endregion
    }
}
