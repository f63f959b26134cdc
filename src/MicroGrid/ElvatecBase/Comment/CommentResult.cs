/*
 * Builds the request URL that posts a reply comment and turns the server's XML answer into
 * inherited status fields; ParseXml returns null on every path, so callers read Result and
 * Resultmsg instead.
 */
using System.Collections.Generic;
using System;
using System.Xml.Linq;
using MicroGrid.ElvatecBase.DetailSoftBase;

namespace MicroGrid.ElvatecBase.Comment
{
    public class CommentResult : Screenshot
    {
        public string RplContent { get; set; }

        public override List<object> ParseXml(XDocument xdoc)
        {
            // Saved so the catch block can restore them if parsing throws partway.
            int currentpage = this.CurrentPage;
            int totalpage = this.TotalPage;
            try
            {
                var list = new List<Object>();
                // A null document counts as a failure: LastPage steps back but Result is left as
                // it was.
                if (xdoc == null)
                {
                    if (this.LastPage > 0)
                    {
                        this.LastPage--;
                    }
                    return null;
                }
                // A zero result returns at the first such element; otherwise the last element sets
                // Resultmsg, and no elements leave Result unchanged.
                foreach (XElement item in xdoc.Element("elvatec").Descendants("resultinfo"))
                {

                    int result = int.Parse(item.Attribute("result").Value);
                    this.Resultmsg = item.Attribute("resultmsg").Value;
                    if (result == 0)
                    {
                        this.Result = -1;
                        if (this.LastPage > 0)
                        {
                            this.LastPage--;
                        }
                        return null;
                    }
                    else
                    {
                        this.Result = 1;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                this.CurrentPage = currentpage;
                this.TotalPage = totalpage;
                // -2 marks an exception, such as a missing attribute or a non-numeric result,
                // apart from -1 for a zero result.
                this.Result = -2;
                if (this.LastPage > 0)
                {
                    this.LastPage--;
                }
                return null;
            }
        }
        /// <summary>
        /// p and key are unused; escaping keeps spaces or ampersands in RplContent from breaking
        /// the query string.
        /// </summary>
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=10";
            url += "&appid=" + AppId;
            url += "&rlycontent=" + Uri.EscapeDataString(RplContent);
            return url;

        }

        public override string ToString()
        {
            return "CommentResult";
        }
    }
}
