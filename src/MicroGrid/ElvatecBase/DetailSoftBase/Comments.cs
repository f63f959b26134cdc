/*
 * Parses one page of user comments for an app from the server's XML reply, and builds the paged
 * comment URL for that app. ParseXml checks the result code, updates the page counters, creates
 * each CommentItem on the UI dispatcher while the calling thread waits, then fills it from the
 * topic element. When more comments remain beyond this page, it appends one extra item of type
 * "Tail" after the real ones. Any failure restores the starting page counters, steps LastPage back
 * by one and returns null.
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


namespace MicroGrid.ElvatecBase.DetailSoftBase
{
    public class Comments : DetailSoftBase
    {
        public override List<object> ParseXml(System.Xml.Linq.XDocument xdoc)
        {
            // These are restored by both catch blocks, so a broken reply leaves paging exactly as
            // it was.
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
                    string resultmsg = resultinfo.Attribute("resultmsg").Value;
                    // A result of 0 sets Result to 1, steps LastPage back and returns null before
                    // any comment is read.
                    if (result == 0)
                    { this.Result = 1; if (this.LastPage > 0) this.LastPage -= 1; return null; }
                }
                // The last page element seen sets TotalPage and CurrentPage; without one, the old
                // values stay.
                foreach (XElement page in from c in xdoc.Element("elvatec").Descendants("page") select c)
                {
                    this.TotalPage = int.Parse(page.Attribute("total").Value);
                    this.CurrentPage = int.Parse(page.Attribute("p").Value);
                }


               // One auto-reset event is reused for every dispatcher hand-off below, including the
               // tail item. The method must therefore not run on the UI thread, or WaitOne would
               // block the dispatcher it waits on.
               System.Threading.AutoResetEvent WaitUiThread = new System.Threading.AutoResetEvent(false);

               foreach (XElement topic in from c in xdoc.Element("elvatec").Descendants("topic") select c)
               {
                   CommentItem Item = null;
                   Deployment.Current.Dispatcher.BeginInvoke(
                       () =>
                       {
                           Item = new CommentItem();

                           WaitUiThread.Set();
                       }
                       );
                   WaitUiThread.WaitOne();

                   try
                   {

                       // A missing floor, content, time or nick element throws here and discards
                       // the whole page.
                       Item.Floor = topic.Element("floor").Value;
                       Item.Infoid = Item.Content = topic.Element("content").Value;

                       Item.Time = topic.Element("time").Value;

                       Item.Nick = topic.Element("nick").Value;


                       Item.Type = "Main";

                   }
                   catch (Exception) { this.CurrentPage = _oldCurrentPage; this.TotalPage = _oldTotalPage; if (this.LastPage > 0) this.LastPage -= 1; return null; }

                   resultList.Add(Item);
               }

               // The tail item is added only while CurrentPage × PageSize is below TotalPage. For
               // example, page 2 of size 10 with TotalPage 35 gives 20 < 35, so a tail is added;
               // page 4 gives 40, so none is added.
               if (this.CurrentPage * this.PageSize < this.TotalPage)
               {
                   CommentItem Item = null;

                   // The tail item is added to resultList inside the dispatcher callback. WaitOne
                   // guarantees it is in the list before the list is returned.
                   Deployment.Current.Dispatcher.BeginInvoke(() =>
                   {
                       Item = new CommentItem();
                       Item.Type = "Tail";
                       resultList.Add(Item);

                       WaitUiThread.Set();
                   }
                       );
                   WaitUiThread.WaitOne();
               }

                
                return resultList;
            }
            catch (Exception) { this.CurrentPage = _oldCurrentPage; this.TotalPage = _oldTotalPage; if (this.LastPage > 0) this.LastPage -= 1; return null; }
        }

        /// <summary>
        /// Uses type=9 and the page's AppId to select this app's comments, then the page number,
        /// page size and last known total; key is not used.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);

            url += "&type=9";
            url = url + "&appid=" + AppId.ToString();

            url = url + "&p=" + p.ToString();

            url = url + "&pagesize=" + this.PageSize.ToString();
            url = url + "&total=" + this.TotalPage.ToString();



            return url;
        }

        public override string ToString()
        {
            return "Comments";
        }
    }
}
