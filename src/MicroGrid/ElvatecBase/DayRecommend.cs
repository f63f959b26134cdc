/*
 * Turns the server's daily-recommendation XML into a list of dayRecommentItem objects, and builds
 * the request URL for one page of that list. ParseXml works in this order: it checks the
 * resultinfo code, reads the page element into TotalPage and CurrentPage, turns each topic into an
 * item, and may then append a Tail item. Every failure returns null and steps the shared LastPage
 * counter back. Items are constructed on the UI thread through the dispatcher while the calling
 * thread blocks on an AutoResetEvent, so ParseXml must run off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
namespace MicroGrid.ElvatecBase
{
    //获取每日推荐的网络数据解析
    public class DayRecommend : Performance.ElvatecBase<Performance.ElvatecBaseItem>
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
                // A null document only steps LastPage back; CurrentPage and TotalPage are
                // untouched because nothing has been read yet.
                if (xdoc == null)
                {
                    if (LastPage > 0)
                    {
                        LastPage--;
                    }
                    return null;
                }
                // If the elvatec root is missing, Element returns null and Descendants throws, so
                // control goes to the outer catch. The first resultinfo with code 0 sets Result to
                // 1 and ends parsing with null; other codes fall through, and a document with no
                // resultinfo is parsed as normal.
                IEnumerable<XElement> result = xdoc.Element("elvatec").Descendants("resultinfo");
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
                // With several page elements the last one wins; with none, TotalPage and
                // CurrentPage keep their previous values.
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
                    // The item is created on the UI thread, and WaitOne blocks this thread until
                    // the lambda has set the event, so Item is non-null below.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        Item = new MicroGrid.BaseItem.dayRecommentItem();
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                    // A missing child element or a grade that float.Parse rejects throws here and
                    // discards the whole page, items already parsed included.
                    try
                    {
                        Item.IconUrl = topic.Element("iconurl").Value;
                        Item.Infoid = Item.AppName = topic.Element("appname").Value;
                        Item.Languege = topic.Element("languege").Value;
                        Item.PayModel = topic.Element("paymodel").Value;
                        Item.Time = topic.Element("time").Value;
                        Item.Vertion = topic.Element("vertion").Value;
                        Item.Grade = float.Parse(topic.Element("grade").Value);
                        Item.Detail = topic.Element("detail").Value;
                        Item.AppID = topic.Element("appid").Value;
                        Item.Type = "Main";
                    }
                    catch (Exception ex)
                    {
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
                    // The tail is added only while the items covered so far fall short of
                    // TotalPage. With PageSize 20 and TotalPage 50, page 2 gives 40 < 50 and gets
                    // a tail; page 3 gives 60 and gets none.
                    MicroGrid.BaseItem.dayRecommentItem Item = null;
                    // The tail goes into list inside the UI-thread lambda, before Set, so it is
                    // already in the list when WaitOne returns.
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
                // Here LastPage steps back by one while still positive: 3 becomes 2, and 0 stays 0.
                CurrentPage = lastCurrent;
                TotalPage = lastTotal;
                if (LastPage > 0)
                {
                    this.LastPage--;
                }
                return null;
            }
        }
        /// <summary>
        /// Builds the query on the Main_URL base from ConstString. The current TotalPage is sent
        /// back as total, so it carries the value from the last successful parse.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=1";
            url += "&bigtype=" + 1;
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            return url;
        }
        public override string ToString()
        {
            return "DayRecommend";
        }
    }
}
