/*
 * Parses the screenshot response for the app named by the inherited AppId, following the same flow
 * as DetailSoftBase.ParseXml. It checks for a null document or a zero result, reads the paging
 * attributes, and creates one DetailSoftItem per topic on the dispatcher thread. It appends a Tail
 * item when more pages remain. Each item carries only its IconUrl, read from an element spelled
 * with capitals. Unlike the base parser, one bad topic aborts the whole parse instead of being
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using MicroGrid.BaseItem;

namespace MicroGrid.ElvatecBase.DetailSoftBase
{
    public class Screenshot : DetailSoftBase
    {
        public override List<object> ParseXml(XDocument xdoc)
        {
            int currP = CurrentPage;
            int total = TotalPage;
            try
            {
                List<object> DownItems = new List<Object>();
                int resultNumber;
                if (xdoc == null)
                {
                    if (LastPage > 0)
                    {
                        LastPage -= 1;
                    }
                    return null;
                }

                // A zero result code sets Result to 1 and returns null before any page state is
                // changed.
                foreach (XElement resultInfo in xdoc.Element("elvatec").Descendants("resultinfo"))
                {
                    resultNumber = Int32.Parse(resultInfo.Attribute("result").Value);
                    String resultString;
                    resultString = resultInfo.Attribute("resultmsg").Value;
                    if (resultNumber == 0)
                    {
                        Result = 1;
                        if (LastPage > 0)
                        {
                            LastPage -= 1;
                        }
                        return null;
                    }

                }

                foreach (XElement page in xdoc.Element("elvatec").Descendants("page"))
                {
                    TotalPage = Int32.Parse(page.Attribute("total").Value);
                    CurrentPage = Int32.Parse(page.Attribute("p").Value);
                }
                AutoResetEvent WaitUiThread = new AutoResetEvent(false);
                foreach (XElement detailSoft in xdoc.Element("elvatec").Descendants("topic"))
                {
                    DetailSoftItem dtlSoft = null;
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        dtlSoft = new DetailSoftItem();
                        WaitUiThread.Set();
                        return;
                    });
                    // The worker thread waits here until the dispatcher has created the item.
                    WaitUiThread.WaitOne();
                    // A topic without an IconUrl element makes Element return null and .Value
                    // throw. The whole response is then discarded, including topics that were
                    // already read, and the page state is rolled back.
                    try
                    {
                       dtlSoft.IconUrl = detailSoft.Element("IconUrl").Value;
                        
                    }
                    catch (Exception)
                    {
                        CurrentPage = currP;
                        TotalPage = total;
                        if (LastPage > 0)
                        {
                            LastPage -= 1;
                        }
                        return null;
                    }
                    // Only IconUrl is filled in; Type and the other fields keep whatever
                    // DetailSoftItem's constructor gives them.
                    DownItems.Add(dtlSoft);
                }
                // This is the same paging test as in the base class: a Tail item is appended while
                // CurrentPage × PageSize is below TotalPage.
                if (CurrentPage * PageSize < TotalPage)
                {
                    dayRecommentItem tailItem = null;
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        tailItem = new dayRecommentItem();
                        tailItem.Type = "Tail";
                        DownItems.Add(tailItem);
                        WaitUiThread.Set();
                        return;
                    });
                    WaitUiThread.WaitOne();
                }
                return DownItems;
            }
            catch (Exception)
            {
                CurrentPage = currP;
                TotalPage = total;
                if (LastPage > 0)
                {
                    LastPage -= 1;
                }
                return null;
            }
        }

        /// <summary>
        /// This builds the same URL shape as the base class but with type 12, and p and key are
        /// ignored.
        /// </summary>
        public override string GetDownUrl(int p, String key)
        {
            string str = ConstString.GetFullString(PageType.Main_URL);
            str += "&type=12";
            str = str + "&appid=" + AppId.ToString();
            return str;
        }
        public override string ToString()
        {
            return "Screenshot";
        }
    }
}
