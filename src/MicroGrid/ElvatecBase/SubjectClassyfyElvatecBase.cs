/*
 * Parses an XML response with root "elvatec" into a list of RingItem objects. It first checks
 * every resultinfo element and returns null with Result 1 if any of them reports result 0. It then
 * records the page totals, builds one "Main" item per ring element and, when more pages remain,
 * appends one "Tail" item. Items are constructed on the UI thread through the Dispatcher while
 * this method blocks on an AutoResetEvent. It must therefore run off the UI thread, or the wait
 * would never be released. Any exception yields null with Result 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Performance;
namespace MicroGrid.ElvatecBase
{
    public class SubjectClassyfyElvatecBase : Performance.ElvatecBase<ElvatecBaseItem>
    {
       
        public override List<object> ParseXml(XDocument xdoc)
        {
             try//如果异常的话，那么会抛异常 解析xml得到资讯的内容
            {
                List<object> list = new List<object>();
                // A null document returns null without touching Result.
                if (xdoc == null)
                {
                    return null;
                }

                var xresultinfos = from xfeed in xdoc.Element("elvatec").Descendants("resultinfo")
                                   select xfeed;
                foreach (var infos in xresultinfos) //解析resultinfo
                {
                    // int.Parse throws on a missing or non-numeric attribute, which lands in the
                    // catch and sets Result to 1.
                    int result = int.Parse(infos.Attribute("result").Value);
                    string resultmsg = infos.Attribute("resultmsg").Value;
                    int isgotologin = int.Parse(infos.Attribute("isgotologin").Value);

                    if (result == 0) // result为0 表示异常
                    {                       
                        base.Result = 1; //标示异常
                        return null;
                    }
                }
                var xpages = from xfeed in xdoc.Element("elvatec").Descendants("page")
                             select xfeed;
                foreach (var page in xpages) // 解析XML文件
                {
                    // If several page elements are present, the last one's values remain.
                    base.TotalPage = int.Parse(page.Attribute("total").Value);
                    base.CurrentPage = int.Parse(page.Attribute("p").Value); 
                }

                System.Threading.AutoResetEvent WaitUiThread = new System.Threading.AutoResetEvent(false); 
                var xrings = from xfeed in xdoc.Element("elvatec").Descendants("ring")
                               select xfeed;
                foreach (var ring in xrings) // 解析XML文件
                {                   
                    string infoid = ring.Element("infoid").Value;
                    string title = ring.Element("title").Value;                   
                    string filesize = ring.Element("filesize").Value;
                    string totaldown = ring.Element("totaldown").Value;
                    string datname=ring.Element("datname").Value;
                    string downurl = ring.Element("downurl").Value;
                    Performance.BaseItem.RingItem Item = null;
                    // The item is constructed on the UI thread. WaitOne blocks until Set, so Item
                    // is non-null before its fields are assigned on this thread.
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        Item = new Performance.BaseItem.RingItem(); //then we builds a new item
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                    Item.Infoid = infoid;
                    Item.Title = title;
                    Item.Filesize = filesize;                    
                    Item.Totaldown = totaldown;
                    Item.Datname = datname;
                    Item.Downurl = downurl;
                    Item.Type = "Main";
                    list.Add(Item);         
                }
                // Example: CurrentPage 2, PageSize 10 and TotalPage 35 give 20 < 35, so a tail
                // item is added. CurrentPage 4 gives 40, which is not less than 35, so none is
                // added.
                if (base.CurrentPage * PageSize < TotalPage)
                {
                    Performance.BaseItem.RingItem Item = null;
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(delegate()
                    {
                        Item = new Performance.BaseItem.RingItem(); //then we builds a new item
                        Item.Type = "Tail";
                        // The tail item is added inside the UI-thread delegate. The wait
                        // guarantees it is in the list, after all Main items, before the list is
                        // returned.
                        list.Add(Item);
                        WaitUiThread.Set();
                    });
                    WaitUiThread.WaitOne();
                }
                return list;
            }

             catch (Exception)
            {
                Result = 1; //标示数据转换异常                
                return null;
            }
        }
        public override string GetDownUrl(int p, string key)
        {
           // Returns null for every page and key.
           return null;
        }
        public override string ToString()
        {
            return "SubjectClassyfyElvatecBase";
        }      
    }
}
