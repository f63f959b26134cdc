/*
 * Parses the install list returned by the server and builds its request URL. The flow matches
 * DayRecommend: a null document or a result code of 0 returns null and steps LastPage back, and
 * the page element updates the counters. Each topic becomes a dayRecommentItem created on the UI
 * thread, and a Tail item is appended while more items remain. Topics here carry fewer fields, and
 * one bad topic aborts the whole page with the counters restored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
namespace MicroGrid.ElvatecBase
{
    public class installElvatecBase : DayRecommend
    {
        //从service进行初始化数据
        public override List<object> ParseXml(XDocument xdoc)
        {

            // The failure paths give both properties their old values back.
            int lastCurrent = CurrentPage;
            int lastTotal = TotalPage;
            int resultCode;
            try
            {
                List<object> list = new List<object>();
                // Nothing has been read yet, so only LastPage is stepped back.
                if (xdoc == null)
                {
                    if (LastPage > 0)
                    {
                        LastPage--;
                    }
                    return null;
                }
                IEnumerable<XElement> result = xdoc.Element("elvatec").Descendants("resultinfo");
                // The first resultinfo with code 0 ends parsing; a missing result or resultmsg
                // attribute throws into the outer catch.
                foreach (XElement resultInfo in result)
                {
                    resultCode = int.Parse(resultInfo.Attribute("result").Value);
                    string resultMsg = resultInfo.Attribute("resultmsg").Value;
                    if (resultCode == 0)
                    {
                        this.Result = 1;
                        if (LastPage > 0)
                        {
                            this.LastPage--;
                        }
                        return null;
                    }
                }
                IEnumerable<XElement> pages = xdoc.Element("elvatec").Descendants("page");
                // The counters change here, which is why the failure paths further down restore
                // lastCurrent and lastTotal.
                foreach (XElement page in pages)
                {
                    TotalPage = int.Parse(page.Attribute("total").Value);
                    CurrentPage = int.Parse(page.Attribute("p").Value);
                }
                System.Threading.AutoResetEvent WaitUiThread = new System.Threading.AutoResetEvent(false);
                IEnumerable<XElement> topics = xdoc.Element("elvatec").Descendants("topic");
                foreach (XElement topic in topics)
                {
                    MicroGrid.BaseItem.dayRecommentItem Item = null;
                    // Creation is marshalled to the UI thread and this thread blocks until it
                    // completes, so a call to ParseXml on the UI thread would never return.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        Item = new MicroGrid.BaseItem.dayRecommentItem();
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                    try
                    {
                        // Only iconurl, appname, time, vertion, grade and appid are read;
                        // Languege, PayModel, Detail and the other fields keep whatever the
                        // constructor gives them.
                        Item.IconUrl = topic.Element("iconurl").Value;
                        Item.Infoid = Item.AppName = topic.Element("appname").Value;
                        Item.Time = topic.Element("time").Value;
                        Item.Vertion = topic.Element("vertion").Value;
                        Item.Grade = float.Parse(topic.Element("grade").Value);
                        Item.AppID = topic.Element("appid").Value;
                        Item.Type = "Main";
                    }
                    catch (Exception ex)
                    {
                        // Unlike DetailAppsClassify, a single bad topic throws away the items
                        // already parsed for this page.
                        CurrentPage = lastCurrent;
                        TotalPage = lastTotal;
                        if (LastPage > 0)
                        {
                            this.LastPage--;
                        }
                        return null;
                    }
                    list.Add(Item);
                }
                //栅格布局中默认布局在调用下载完成时会统一向后加入一个空的数据，这个是末尾的空值
                if ((CurrentPage * PageSize) < TotalPage)
                {
                    // Tail rule example: CurrentPage 1, PageSize 10 and TotalPage 25 give 10 < 25,
                    // so a tail is added; page 3 gives 30, so none is.
                    MicroGrid.BaseItem.dayRecommentItem Item = null;
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        Item = new MicroGrid.BaseItem.dayRecommentItem();
                        Item.Type = "Tail";
                        list.Add(Item);
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                }
                return list;
            }
            catch (Exception e)
            {
                CurrentPage = lastCurrent;
                TotalPage = lastTotal;
                // LastPage steps back by one while still positive.
                if (LastPage > 0)
                {
                    this.LastPage--;
                }
                return null;
            }
        }
        /// <summary>
        /// Asks for type 2 and bigtype 1 with istop set to -1, followed by the page number, the
        /// page size and the TotalPage from the last parse.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=2";
            url += "&bigtype=" + 1;
            url += "&istop=-1";
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            return url;
        }
        public override string ToString()
        {
            return "installElvatecBase";
        }
    }
}
