/*
 * Code-behind for an app detail page with three pivot tabs (details, screenshots and comments),
 * each backed by its own ElvatecBase source that is downloaded through NetWrokRequest. On a fresh
 * navigation, Loaded reads appid from the query string and loads the details tab. Later tab
 * switches load their source lazily, one time each, except comments, which reload after returning
 * from the comment page. Loads open a shared waiting popup that openPop and shutPop
 * reference-count, and it closes when the last pending load reports back. The frame's Navigated
 * event is used to hand the screenshot source to the picture viewer page.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Threading;

using MicroGrid.GlobalService;
using Performance;
using Performace;

using MicroGrid.NetWrorkRequest;
using MicroGrid.ElvatecBase.DetailSoftBase;
using MicroGrid.BaseItem;

using WelriTix.Page;

using System.ComponentModel;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace MicroGrid.Page
{
    public partial class DetailSoft : PhoneApplicationPage
    {
        /// <summary>
        /// There is one source per tab. Each stays null until its tab is first shown, and
        /// CreateTime's null checks keep details and screenshots from loading twice.
        /// </summary>
        private DetailSoftBase detaiSoftBase;
        private Screenshot screenshotBase;
        private Comments commentBase;
        
        private string _appId;

        /// <summary>
        /// The number of pending loads holding the waiting popup open; the popup closes only when
        /// this returns to zero.
        /// </summary>
        private int popNumber = 0;
        /// <summary>
        /// True between Loaded and Unloaded. While it is false, openPop does nothing and shutPop's
        /// queued work does nothing.
        /// </summary>
        private bool isShown = false;
        /// <summary>
        /// Gates pivot_SelectionChanged, so a tab change raised before Loaded starts no load.
        /// </summary>
        private bool pageLoaded = false;
        private PictrueShow _pictrueShowPage;
        /// <summary>
        /// Set just before navigating to the picture viewer, so that OnFrameNavigated knows the
        /// next page reached is that viewer.
        /// </summary>
        private bool _hasPictrueShowOpne = false;
        private PhoneApplicationFrame _frame;

        /// <summary>
        /// Set when leaving for the comment page. On return, the comments tab is reloaded with a
        /// fresh Comments source.
        /// </summary>
        private bool isCommeted = false;

        /// <summary>
        /// Set from the navigation mode in OnNavigatedTo and OnNavigatingFrom. Loaded uses it to
        /// tell a first arrival from a return, and Unloaded uses it to tell going forward from
        /// going away.
        /// </summary>
        private bool isNewPage = false;

        // 构造函数
        public DetailSoft()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DetailSoft_Loaded);
            this.Unloaded += new RoutedEventHandler(DetailSoft_Unloaded);
        }

        private void DetailSoft_Unloaded(object sender, RoutedEventArgs e)
        {
            this.pageLoaded = false;
            this.isShown = false;
            this.popNumber = 0;
            this.pageLoaded = false;

            // When another page is being opened on top, the Navigated handler stays attached so
            // that OnFrameNavigated can still catch the picture viewer. It is removed only when
            // the page is left by other means.
            if (isNewPage)
            {
                return;
            }

            if (_frame != null)
            {
                 _frame.Navigated -= new NavigatedEventHandler(OnFrameNavigated);
            }
        }

        private void DetailSoft_Loaded(object sender, RoutedEventArgs e)
        {
            this.pageLoaded = true;
            this.isShown = true;
            this.popNumber = 0;
            // The counter was just reset to 0, so any popup left open earlier is closed to match
            // it.
            this.waitingPop.IsOpen = false;

            // On a first arrival this reads appid, starts the details load, hooks the frame and
            // applies skin colours. On a return, it only reloads comments, and only if a comment
            // was posted and the comments tab is selected.
            if (isNewPage)
            {
                IDictionary<string, string> paramDir = NavigationContext.QueryString;
                if (paramDir.ContainsKey("appid"))
                {
                    _appId = paramDir["appid"];
                }
                // Index 0 is the details tab. CreateFirstTimer delays it half a second before
                // CreateTime starts the download.
                CreateFirstTimer(0);

                _frame = Application.Current.RootVisual as PhoneApplicationFrame;

                if (_frame != null)
                {
                    _frame.Navigated += new NavigatedEventHandler(OnFrameNavigated);
                }


                // 主题的设置
                int skin = GlobalSeviece.GetSkinStyle();
                // Skin 2 gets light grey header text; every other value gets black.
                if (skin == 2)
                {
                    this.headerText0.Foreground = this.headerText1.Foreground = this.headerText2.Foreground = new SolidColorBrush(Color.FromArgb(255, 0xD5, 0xD5, 0xD5));
                }
                else
                {
                    this.headerText0.Foreground = this.headerText1.Foreground = this.headerText2.Foreground = new SolidColorBrush(Color.FromArgb(255, 0x0, 0x0, 0x0));
                }
            }
            else
            {
                // If another tab is selected, isCommeted stays set, and CreateTime case 2 does the
                // reload when the comments tab is next chosen.
                if (this.isCommeted && this.pivot.SelectedIndex == 2)
                {
                    this.isCommeted = false;

                    commentBase = new Comments();
                    commentBase.AppId = this._appId;
                    commentList.DataContext = commentBase;

                    // Passes download type 3, not the 1 used for a first load, with page 1.
                    localStartDownload(commentBase, 3, new HandleException(commentHandleException), 1);
                }
            }

        }


        // 列表加载
        private void list_Loaded(object sender, RoutedEventArgs e)
        {
            // Every vertical scrollbar inside the list is hooked, so scrolling can trigger
            // NetWrokRequest's next-page fetch.
            List<ScrollBar> sbs = GlobalSeviece.GetVisualChildCollection<ScrollBar>(sender);
            foreach (ScrollBar sb in sbs)
            {
                if (sb.Orientation == System.Windows.Controls.Orientation.Vertical)
                {
                    sb.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Scorll_ValueChanged);
                }
            }
        }

        private void list_RefreshRequested(object sender, EventArgs e)
        {
            NetWrokRequest.RefreshPanel_RefreshRequested(sender);
        }

        // 列表滚动时间监听
        private void Scorll_ValueChanged(object sender, RoutedEventArgs e)
        {
            // addNextPageResult is passed as the callback that receives the next page's result.
            NetWrokRequest.VerticalScrollBar_ValueChanged(sender, NetWrokRequest.addNextPageResult);
        }


        // 对应的下载线程异常后的处理方式
        private void detailSoftHandleException(ReturenStorage resultobj)
        {
            // A negative Result shows the error panel instead of the details grid. Zero or above
            // shows the grid and both download buttons, and binds the first item.
            int re = resultobj.Result;
            if (re < 0)
            {
                // Result handlers are called from download threads, so every UI change goes
                // through the dispatcher.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.detaiGrid.Visibility = System.Windows.Visibility.Collapsed;
                    this.detailResult.Visibility = System.Windows.Visibility.Visible;

                });

            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.detaiGrid.Visibility = System.Windows.Visibility.Visible;
                    this.detailResult.Visibility = System.Windows.Visibility.Collapsed;

                    zuneButton.Visibility = System.Windows.Visibility.Visible;
                    freeButton.Visibility = System.Windows.Visibility.Visible;

                    // With an empty item list the grid is shown but nothing is bound to it.
                    if (detaiSoftBase.Items.Count > 0)
                    {
                        datailCavas.DataContext = detaiSoftBase.Items[0];
                    } // 数据绑定

                });

            }
            // Each result handler releases one popup count, balancing the openPop made in
            // localStartDownload.
            shutPop();
        }

        // 对应的下载线程异常后的处理方式
        private void screenshotHandleException(ReturenStorage resultobj)
        {
            int re = resultobj.Result;
            if (re < 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.screenshotList.Visibility = System.Windows.Visibility.Collapsed;
                    this.screenshotResult.Visibility = System.Windows.Visibility.Visible;

                });

            }
            else
            {
                
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.screenshotList.Visibility = System.Windows.Visibility.Visible;
                    this.screenshotResult.Visibility = System.Windows.Visibility.Collapsed;
                });

            }
            shutPop();
        }

        private void refershDetaiSoftHandleException(ReturenStorage result)
        {
            NetWrokRequest.refershPageResult(result);
        }

        private void commentHandleException(ReturenStorage resultobj)
        {
            int re = resultobj.Result;
            if (re < 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.commentList.Visibility = System.Windows.Visibility.Collapsed;
                    this.commentResult.Visibility = System.Windows.Visibility.Visible;

                });

            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.commentList.Visibility = System.Windows.Visibility.Visible;
                    this.commentResult.Visibility = System.Windows.Visibility.Collapsed;
                });

            }
            shutPop();
        }


        // 点击右下角的评论按钮
        private void AppbarComment(object sender, EventArgs e)
        {
            // Loaded and CreateTime read this flag after the comment page navigates back here.
            isCommeted = true;
            string url = "/Page/Comment.xaml?appid=" + this._appId;

            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        // 点击右下角的分享按钮
        private void AppBarShare(object sender, EventArgs e)
        {
        }



        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

            base.OnNavigatedTo(e);
            // New means this page was reached by forward navigation, so Loaded does first-time
            // setup. Back and the other modes mean a return.
            if (e.NavigationMode == NavigationMode.New)
            {
                isNewPage = true;
            }
            else
            {
                isNewPage = false;
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);

            // Here New means another page is opening on top of this one, which makes Unloaded keep
            // the frame's Navigated handler.
            if (e.NavigationMode == NavigationMode.New)
            {
                isNewPage = true;
            }
            else
            {
                isNewPage = false;
            }
        }

        // 构造时候开启的线程
        // index   (0, 详细内容 ； 1, 截图 ； 2, 评论内容)
        private void CreateTime(int index)
        {
            // Details and screenshots are created and loaded only while their field is null.
            // Comments are also replaced whenever isCommeted is set.
            switch (index)
            {
                // 详细的内容
                case 0:
                    {
                        if (detaiSoftBase == null)
                        {
                            detaiSoftBase = new DetailSoftBase();
                            detaiSoftBase.AppId = this._appId;

                            localStartDownload(detaiSoftBase, 1, new HandleException(detailSoftHandleException), 1);

                        }
                    }
                    break;

                case 1:
                    {
                        if (screenshotBase == null)
                        {
                            screenshotBase = new Screenshot();
                            screenshotBase.AppId = this._appId;

                            // DataContext is set before the download, so the list is bound to the
                            // same source object the download fills.
                            screenshotList.DataContext = screenshotBase;

                            localStartDownload(screenshotBase, 1, new HandleException(screenshotHandleException), 1);

                        }
                    }
                    break;


                case 2:
                    {
                        // After a comment is posted, a fresh source replaces the old one and loads
                        // page 1 with type 3, dropping the pages loaded before.
                        if (isCommeted)
                        {
                            isCommeted = false;

                            commentBase = new Comments();
                            commentBase.AppId = this._appId;
                            commentList.DataContext = commentBase;

                            localStartDownload(commentBase, 3, new HandleException(commentHandleException), 1);
                        }
                        else
                        {
                            if (commentBase == null)
                            {

                                commentBase = new Comments();
                                commentBase.AppId = this._appId;
                                commentList.DataContext = commentBase;

                                localStartDownload(commentBase, 1, new HandleException(commentHandleException), 1);
                            }
                        }
                    }
                    break;
            }
        }

        // 构造时候开启的第一条线程（ 为了更好的页面显示效果，将之延时0.5秒 ）
        // index   (0, 详细内容 ； 1, 截图 ； 2, 评论内容)
        private void CreateFirstTimer(int index)
        {
            // One popup count covers the 500 ms delay and is released in RunWorkerCompleted. On a
            // fresh page, popNumber goes to 1 here, to 2 when CreateTime calls localStartDownload,
            // back to 1 from this shutPop, and to 0 when the details handler reports.
            openPop();

            BackgroundWorker bw = new BackgroundWorker();
            // The sleep runs on a pool thread, so the page can render meanwhile.
            // RunWorkerCompleted runs back on the UI thread because the worker was started from
            // it.
            bw.DoWork += new DoWorkEventHandler(delegate(object s, DoWorkEventArgs args)
            {
                System.Threading.Thread.Sleep(500);

            });
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object s, RunWorkerCompletedEventArgs args)
            {
                CreateTime(index);
                shutPop();
            });
            bw.RunWorkerAsync();

        }


        private void localStartDownload(ElvatecBase<ElvatecBaseItem> ring, int type, HandleException reultDelegete, int p, object storage = null)
        {
            openPop();

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(delegate(object s, DoWorkEventArgs args)
            {
                // A further 1000 ms passes before NetWrokRequest.StartDowload is called from
                // RunWorkerCompleted with the given source, type, handler and page.
                System.Threading.Thread.Sleep(1000);

            });
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object s, RunWorkerCompletedEventArgs args)
            {
                NetWrokRequest.StartDowload(ring, type, reultDelegete, p, null);
            });
            bw.RunWorkerAsync();
        }



        private void openPop()
        {
            // openPop runs on the UI thread. While the page isn't shown, a load is not counted,
            // and the matching shutPop then finds the counter at 0 or isShown false.
            if (!this.isShown)
            {
                return;
            }

            // Only the first count opens the popup; later counts just increase the number.
            if (popNumber == 0)
            {
                waitingPop.IsOpen = true;
                popNumber++;
            }
            else
            {
                popNumber++;
            }
        }

        /// <summary>
        /// Result handlers call this from download threads, so the count is changed only on the
        /// dispatcher. It never goes below zero. Once Unloaded has cleared isShown, late
        /// results leave the popup alone.
        /// </summary>
        private void shutPop()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (!this.isShown)
                {
                    return;
                }

                if (popNumber == 0)
                {
                    return;
                }

                popNumber--;
                if ((popNumber == 0) && waitingPop.IsOpen)
                {
                    waitingPop.IsOpen = false;
                }
            });
        }




        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // These buttons are made visible only by the details handler on success. Items[0]
            // still needs the details load to have produced at least one item.
            DetailSoftItem DetailSoftItem = detaiSoftBase.Items[0] as DetailSoftItem;
            if (DetailSoftItem == null)
            {
                return;
            }
            if (DetailSoftItem.LocalUrl == null || DetailSoftItem.LocalUrl.Length == 0)
            {
                MessageBox.Show("无第三方下载地址！");
                return;
            }
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            // The Uri constructor throws if LocalUrl is not an absolute address.
            webBrowserTask.Uri = new Uri(DetailSoftItem.LocalUrl, UriKind.Absolute);
            webBrowserTask.Show();

        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DetailSoftItem DetailSoftItem = detaiSoftBase.Items[0] as DetailSoftItem;
            if (DetailSoftItem == null)
            {
                return;
            }

            if (DetailSoftItem.ZuneID == null || DetailSoftItem.ZuneID.Length == 0)
            {
                MessageBox.Show("没有微软官方的下载地址！");
                return;
            }
            // A 36-character id with a hyphen at index 8 (eight characters, then "-", as in a GUID
            // string) opens the store detail page. Any other id falls through to the LocalUrl
            // check.
            if ((DetailSoftItem.ZuneID.Length == 36) && DetailSoftItem.ZuneID.Substring(8, 1) == "-")
            {
                MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                marketplaceDetailTask.ContentIdentifier = DetailSoftItem.ZuneID;
                marketplaceDetailTask.Show();
                return;
            }

            if (DetailSoftItem.LocalUrl == null || DetailSoftItem.LocalUrl.Length == 0)
            {
                MessageBox.Show("参数有误！");
                return;
            }
        }



        private void screenshotList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The flag tells OnFrameNavigated that the next page reached is the viewer. The
            // selected index is passed as defualtItem.
            _hasPictrueShowOpne = true;
            string url = "/Page/PictrueShow.xaml?defualtItem=" + screenshotList.SelectedIndex.ToString();

            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            if (_hasPictrueShowOpne)
            {
                _hasPictrueShowOpne = false;
                // The viewer gets a reference to this page's Screenshot source, so it works with
                // the same items this page holds.
                _pictrueShowPage = e.Content as PictrueShow;
                _pictrueShowPage.detaiSoftBase = this.screenshotBase;
            }
        }

        // 页面加载后，切换到的页才加载
        private void pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index maps straight to CreateTime's cases: 0 details, 1 screenshots, 2
            // comments.
            if (pageLoaded)
            {
                CreateFirstTimer(pivot.SelectedIndex);
            }
        }

        private void NavigationInTransition_EndTransition(object sender, RoutedEventArgs e)
        {

        }

        private void NavigationOutTransition_EndTransition(object sender, RoutedEventArgs e)
        {

        }

    }
}
