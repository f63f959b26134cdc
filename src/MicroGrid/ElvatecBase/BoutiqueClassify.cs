/*
 * Turns the server's XML reply for the boutique list into AppClassifyItem objects, and builds the
 * paged request URL for that list. ParseXml reads the result code, then the page counters, then
 * each topic element. Each item is created on the UI dispatcher while the calling thread blocks,
 * and is then filled in on the calling thread. On a server failure, a missing element or a parse
 * error, it restores the page counters it started with, steps LastPage back by one and returns
 * null. The caller therefore gets null both for "no data" and for an error.
 */
using System;
using System.Resources;
using System.Windows;

using System.Linq;

using System.Xml.Linq;

using MicroGrid.GlobalService;
using MicroGrid.BaseItem;
using System.Collections.Generic;

using System.Threading;

using Performance;


namespace MicroGrid.ElvatecBase
{
    public class BoutiqueClassify : DayRecommend
    {
        public override List<object> ParseXml(System.Xml.Linq.XDocument xdoc)
        {
            // These are saved so that a failed parse can put the paging state back as it was
            // before this reply.
            int _oldCurrentPage = this.CurrentPage;
            int _oldTotalPage = this.TotalPage;
            try
            {
                List<object> resultList = new List<object>();
                if (xdoc == null)
                {
                    if (this.LastPage > 0) this.LastPage -= 1;
                    return null;
                }
                foreach (XElement resultinfo in from c in xdoc.Element("elvatec").Descendants("resultinfo") select c)
                {
                    int result = int.Parse(resultinfo.Attribute("result").Value);
                    this.Resultmsg = resultinfo.Attribute("resultmsg").Value;
                    // A result of 0 is treated as failure: Result is set to 1, LastPage is stepped
                    // back and null is returned. Resultmsg keeps the server's message for the
                    // caller.
                    if (result == 0)
                    { this.Result = 1; if (this.LastPage > 0) this.LastPage -= 1; return null; }
                }
                // If there are several page elements, the last one wins. If there are none,
                // TotalPage and CurrentPage keep their previous values.
                foreach (XElement page in from c in xdoc.Element("elvatec").Descendants("page") select c)
                {
                    this.TotalPage = int.Parse(page.Attribute("total").Value);
                    this.CurrentPage = int.Parse(page.Attribute("p").Value);
                }

                    // An auto-reset event resets itself after each WaitOne, so one event serves
                    // every topic. This method must run off the UI thread, because WaitOne would
                    // otherwise block the dispatcher that the creating lambda needs.
                    System.Threading.AutoResetEvent WaitUiThread = new System.Threading.AutoResetEvent(false);

                    foreach (XElement topic in from c in xdoc.Element("elvatec").Descendants("topic") select c)
                    {
                        AppClassifyItem Item = null;
                        Deployment.Current.Dispatcher.BeginInvoke(
                            () =>
                            {
                                Item = new AppClassifyItem();

                                WaitUiThread.Set();
                            }
                            );
                        WaitUiThread.WaitOne();

                            try
                            {

                                // If a topic lacks any of these elements, Value is read on null
                                // and throws. The whole page is then discarded, not just that
                                // item.
                                Item.IconUrl = topic.Element("iconurl").Value;
                                // Infoid and AppName both hold the app name.
                                Item.Infoid = Item.AppName = topic.Element("appname").Value;
                                Item.Detail = topic.Element("detail").Value;
                                Item.Boutiqueid = topic.Element("boutiqueid").Value;
                                Item.bigicon = topic.Element("bigicon").Value;

                                Item.Type = "Main";

                            }
                            catch (Exception) { this.CurrentPage = _oldCurrentPage; this.TotalPage = _oldTotalPage; if (this.LastPage > 0) this.LastPage -= 1; return null; }

                            resultList.Add(Item);
      
                    }                
                
                
                return resultList;
            }
            catch (Exception) { this.CurrentPage = _oldCurrentPage; this.TotalPage = _oldTotalPage; if (this.LastPage > 0) this.LastPage -= 1; return null; }
        }




        /// <summary>
        /// Builds the list request from the base URL plus type=4, bigtype=0 and order=0, then the
        /// requested page, the page size and the last known total; key is not used. For example,
        /// p=2 with PageSize 20 and TotalPage 57 appends &amp;p=2&amp;pagesize=20&amp;total=57.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);

            url += "&type=4";
            url += "&bigtype=0";
            url += "&order=0";
            url = url + "&p=" + p.ToString();
            url = url + "&pagesize=" + this.PageSize.ToString();
            url = url + "&total=" + this.TotalPage.ToString();

            return url;
        }

        public override string ToString()
        {
            return "BoutiqueClassify";
        }
    }
}
