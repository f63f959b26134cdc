/*
 * Builds the search request URL. Keywords is escaped with Uri.EscapeDataString, so spaces or '&'
 * in it cannot split the query into extra parameters.
 */
using System;

namespace MicroGrid.ElvatecBase.Classify
{
    /// <summary>
    /// The apps that match Keywords; parsing comes from installElvatecBase.
    /// </summary>
    public class searchElvatecBase : installElvatecBase
    {
        public string Keywords { get; set; }

        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=6";
            // A null Keywords makes EscapeDataString throw ArgumentNullException, so Keywords must
            // be set before any page is requested.
            url += "&keywords=" + Uri.EscapeDataString(Keywords);
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            return url;
        }
    }
}
