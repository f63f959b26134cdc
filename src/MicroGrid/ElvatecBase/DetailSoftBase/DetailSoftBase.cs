/*
 * Turns an app-detail XML response into list items for one app, and builds the request URL for it.
 * ParseXml first rejects a missing document or a zero result code, then reads the paging
 * attributes, then builds one DetailSoftItem per topic. Each item is created on the dispatcher
 * thread while the calling thread blocks on an AutoResetEvent. When more pages remain, a Tail
 * marker item is appended. Every failure path returns null and lowers LastPage by one, and the
 * outer catch also restores CurrentPage and TotalPage to their values on entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using MicroGrid.BaseItem;
using Delay;
namespace MicroGrid.ElvatecBase.DetailSoftBase
{
    public class DetailSoftBase : installElvatecBase
    {
        /// <summary>
        /// GetDownUrl appends this value to the URL, so it must be set before a download starts.
        /// </summary>
        public string AppId { get; set; }


        public override List<object> ParseXml(XDocument xdoc)
        {
            // These are saved so the outer catch can roll back values that the page loop may
            // already have overwritten.
            int currP = CurrentPage;
            int total = TotalPage;
            try
            {
                List<object> DownItems = new List<Object>();
                int resultNumber;
                if (xdoc == null)
                {
                    // Lowering LastPage makes it differ from CurrentPage again, so the scroll
                    // handler's already-requested guard lets the same page be requested again.
                    if (LastPage > 0)
                    {
                        LastPage -= 1;
                    }
                    return null;
                }

                foreach (XElement resultInfo in xdoc.Element("elvatec").Descendants("resultinfo"))
                {
                    resultNumber = Int32.Parse(resultInfo.Attribute("result").Value);
                    String resultString;
                    resultString = resultInfo.Attribute("resultmsg").Value;
                    // A result code of zero ends parsing at once, with Result set to 1 and no
                    // items returned.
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
                    // The lambda builds the item on the dispatcher thread, and WaitOne blocks
                    // until it has run, so dtlSoft is set before the fields below are filled.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        dtlSoft = new DetailSoftItem();
                        WaitUiThread.Set();
                        return;
                    });
                    WaitUiThread.WaitOne();
                    // A missing child element makes Element return null, and an unparsable grade
                    // or size also throws; either way only this topic is skipped.
                    try
                    {
                        dtlSoft.IconUrl = detailSoft.Element("iconurl").Value;
                        // Infoid takes the app name, and the list merges in NetWrokRequest compare
                        // items by Infoid.
                        dtlSoft.Infoid = dtlSoft.AppName = detailSoft.Element("appname").Value;
                        dtlSoft.Languege = detailSoft.Element("languege").Value;
                        dtlSoft.PayModel = detailSoft.Element("paymodel").Value;
                        dtlSoft.Time = detailSoft.Element("time").Value;
                        dtlSoft.SoftSecurity = detailSoft.Element("softsecurity").Value;
                        dtlSoft.Vertion = detailSoft.Element("vertion").Value;
                        dtlSoft.Grade = float.Parse(detailSoft.Element("grade").Value); 
                        dtlSoft.SoftClassify = detailSoft.Element("softclassify").Value;
                        
                        // The thresholds are 1024 and 1024 × 1024 bytes, so 2621440 becomes 2.5
                        // and is formatted as "2.5 MB", and 1536 becomes "1.5 kB".
                        double sum = Double.Parse(detailSoft.Element("softsize").Value);
                        if (sum >= 1048576)
                        {
                            dtlSoft.SoftSize = (sum / 1048576).ToString(".## ") + "MB";
                        }
                        else if (sum >= 1024)
                        {
                            dtlSoft.SoftSize = (sum / 1024).ToString(".## ") + "kB";
                        }
                        else
                        {
                            dtlSoft.SoftSize = sum.ToString(".## ") + "B";
                        }
                        dtlSoft.SoftAbstruct = detailSoft.Element("detail").Value;
                        dtlSoft.SoftAbstruct = dtlSoft.SoftAbstruct.Replace("///", "\n"); 

                        dtlSoft.LocalUrl = detailSoft.Element("localurl").Value;
                        dtlSoft.ZuneID = detailSoft.Element("zuneid").Value;
                        dtlSoft.Type = "Main";  
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    DownItems.Add(dtlSoft);
                }
                // For example, CurrentPage 2 with PageSize 10 and TotalPage 35 gives 20 < 35, so a
                // Tail item is added; with TotalPage 20 none is added.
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
        /// Both arguments are ignored, so every call returns the Main_URL base plus a fixed type of
        /// 11 and the app id.
        /// </summary>
        public override string GetDownUrl(int p, String key)
        {
            string str = ConstString.GetFullString(PageType.Main_URL);
            str += "&type=11";
            str = str + "&appid=" + AppId.ToString();
            return str;
        }
        public override string ToString()
        {
            return "DetailSoftBase";
        }
    }
}
