/*
 * Turns a server XML reply into a flat list of classification items and builds the request URL for
 * that list. ParseXml first checks each resultinfo element for a zero result code, then creates
 * one AppClassifyItem per topic element. It creates each item on the UI dispatcher and blocks
 * until the item exists, so it must run off the UI thread. On a null document or a parse failure
 * it returns null and rolls back the paging state held in the base class.
 */
using System;
using System.Collections.Generic;
using Performance;
using Performace;
using MicroGrid.BaseItem;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using System.Windows.Threading;

namespace MicroGrid.ElvatecBase
{
    public class AppClassify : ElvatecBase<ElvatecBaseItem>
    {
        /// <summary>
        /// 解析得到相应xml结果。
        /// </summary>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        public override List<object> ParseXml(XDocument xdoc)
        {
            // Snapshot the paging values so the outer catch can restore them if parsing throws.
            int currentPage = this.CurrentPage;
            int totalPage = this.TotalPage;
            try
            {
                List<object> itemlist = new List<object>();

                if (xdoc == null)
                {
                    if (this.LastPage > 0)
                        this.LastPage--;
                    return null;
                }

                //解析返回的结果，包括结果状态码和文字信息
                foreach (XElement xeROOT in xdoc.Element("elvatec").Descendants("resultinfo"))
                {
                    // int.Parse throws on a missing or non-numeric result attribute, which lands
                    // in the outer catch.
                    int resulttemp = int.Parse(xeROOT.Attribute("result").Value);
                    this.Resultmsg = xeROOT.Attribute("resultmsg").Value;

                    if (resulttemp == 0)
                    {
                        // A zero code from the server is recorded as Result 1 and ends parsing
                        // with no items.
                        this.Result = 1;
                        return null;
                    }
                }
                System.Threading.AutoResetEvent WaitUiThread = new AutoResetEvent(false);
                //解析返回的结果，应用基本信息
                foreach (XElement xeROOT in xdoc.Element("elvatec").Descendants("topic"))
                {
                    AppClassifyItem Item = null;
                    // Items are built on the dispatcher thread, and WaitOne below blocks until
                    // this lambda runs, so calling ParseXml on the UI thread would never return.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        Item = new AppClassifyItem();
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                    try
                    {
                        Item.IconUrl = xeROOT.Element("iconurl").Value;
                        Item.Infoid = Item.AppName = xeROOT.Element("appname").Value;
                        Item.Detail = xeROOT.Element("detail").Value;
                        Item.ClassifyId = xeROOT.Element("classid").Value;
                        Item.classifycount = xeROOT.Element("classifycount").Value;
                        Item.Type = "Main";
                    }
                    catch (Exception)
                    {
                        // Any missing child element makes .Value throw. This returns null and
                        // drops the items already parsed, without the page rollback that the outer
                        // catch performs.
                        return null;
                    }
                    itemlist.Add(Item);

                }
                return itemlist;
            }
            catch (Exception)
            {
                this.CurrentPage = currentPage;
                this.TotalPage = totalPage;
                if (this.LastPage > 0)
                    this.LastPage--;
                return null;
            }
        }

        /// <summary>
        /// 得到要下载的url
        /// </summary>
        /// <param name="p"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public override string GetDownUrl(int p, string key)
        {
            // Ignores p and key; the result is always the Main_URL string plus &type=7&bigtype=1.
            string urlStr = ConstString.GetFullString(PageType.Main_URL);
            urlStr = urlStr + "&type=7";
            urlStr = urlStr + "&bigtype=1";
            return urlStr;
        }

        /// <summary>
        /// 在ToString函数中获得格式化的字符串以后，然后GetHashCode可以获得2个字符的唯一性
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "AppClassify";
        }
    }
    /// <summary>
    /// Inherits parsing, the URL and ToString from AppClassify unchanged.
    /// </summary>
    public class AdsLogin : AppClassify
    {
    }
}
