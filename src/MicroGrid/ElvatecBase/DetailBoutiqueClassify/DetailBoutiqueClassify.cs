/*
 * Two list sources for app pages that share one parser. DetailAppsClassify parses like
 * DayRecommend but also reads zuneid and localurl for each topic, and a topic that fails to parse
 * is skipped rather than aborting the page. Its GetDownUrl asks for type 8 with a class id.
 * DetailBoutiqueClassify inherits that parser unchanged and only asks for type 5 with a sid. Each
 * id property must be set before GetDownUrl runs, since ToString is called on it there.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
namespace MicroGrid.ElvatecBase.DetailBoutiqueClassify
{
    public class DetailAppsClassify : DayRecommend
    {
        /// <summary>
        /// Sent as classid; a null value makes GetDownUrl throw a NullReferenceException.
        /// </summary>
        public String AppClassifyID { get; set; }
        //从service进行初始化数据
        public override List<object> ParseXml(XDocument xdoc)
        {

            int lastCurrent = CurrentPage;
            int lastTotal = TotalPage;
            int resultCode;
            try
            {
                List<object> list = new List<object>();
                // A null document steps LastPage back without touching the page counters.
                if (xdoc == null)
                {
                    if (LastPage > 0)
                    {
                        LastPage--;
                    }
                    return null;
                }
                // Same result check as DayRecommend: the first resultinfo with code 0 sets Result
                // to 1 and returns null, and other codes continue.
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
                foreach (XElement page in pages)
                {
                    TotalPage = int.Parse(page.Attribute("total").Value);
                    // The counters change here, which is why the outer catch restores lastCurrent
                    // and lastTotal.
                    CurrentPage = int.Parse(page.Attribute("p").Value);
                }
                System.Threading.AutoResetEvent WaitUiThread = new System.Threading.AutoResetEvent(false);
                IEnumerable<XElement> topics = xdoc.Element("elvatec").Descendants("topic");
                foreach (XElement topic in topics)
                {
                    MicroGrid.BaseItem.dayRecommentItem Item = null;
                    // The item is built on the UI thread while this thread waits on the event, so
                    // ParseXml must not be called on the UI thread.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        Item = new MicroGrid.BaseItem.dayRecommentItem();
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                    // zuneid and localurl are required too; if either is missing, or the grade
                    // does not parse, this block throws.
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
                        Item.zuneid = topic.Element("zuneid").Value;
                        Item.localurl = topic.Element("localurl").Value;
                        Item.Type = "Main";
                    }
                    catch (Exception ex)
                    {
                        // The faulty topic is dropped and the loop goes on, so a page can come
                        // back with fewer items than the server sent, or with none.
                        continue;
                    }
                    list.Add(Item);
                }
                //栅格布局中默认布局在调用下载完成时会统一向后加入一个空的数据，这个是末尾的空值
                if ((CurrentPage * PageSize) < TotalPage)
                {
                    // Same tail rule as DayRecommend: the tail is added only while CurrentPage *
                    // PageSize is below TotalPage.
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
                // Only errors outside the per-topic block land here, such as a missing root, an
                // unparsable result code or a bad page attribute.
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
        /// Lists the apps of one class: type 8, bigtype 0 and the classid from AppClassifyID,
        /// followed by the paging values.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=8";
            url += "&bigtype=" + 0;
            url += "&classid=" + AppClassifyID.ToString();
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            return url;
        }
        public override string ToString()
        {
            return "DetailAppsClassify";
        }
    }
    public class DetailBoutiqueClassify : DetailAppsClassify
    {
        /// <summary>
        /// Sent as sid; it must be set before GetDownUrl, which calls ToString on it.
        /// </summary>
        public String BoutiqueId { get; set; }

        /// <summary>
        /// Only the query differs from the parent: type 5 with sid instead of type 8 with classid.
        /// Parsing, including zuneid and localurl, is inherited.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=5";
            url += "&bigtype=" + 0;
            url += "&sid=" + BoutiqueId.ToString();
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            return url;
        }
        public override string ToString()
        {
            return "DetailBoutiqueClassify";
        }
    }
}
