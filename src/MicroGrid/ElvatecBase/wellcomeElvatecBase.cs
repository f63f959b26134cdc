/*
 * Supplies the query for a list that reuses installElvatecBase's parser unchanged. The page
 * number, page size and last parsed TotalPage come before order, so the order flag is the last
 * parameter in the URL.
 */
using System.Windows;
namespace MicroGrid.ElvatecBase
{
    /// <summary>
    /// Parsing comes from installElvatecBase; only the query differs: type=3, bigtype=0, order=3.
    /// </summary>
    public class wellcomeElvatecBase : installElvatecBase
    {
        public override string GetDownUrl(int p, string key)
        {
            string url = ConstString.GetFullString(PageType.Main_URL);
            url += "&type=3";
            url += "&bigtype=" + 0;
            url += "&p=" + p.ToString();
            url += "&pagesize=" + this.PageSize.ToString();
            url += "&total=" + this.TotalPage.ToString();
            url += "&order=3";
            return url;
        }
        public override string ToString()
        {
            return "wellcomeElvatecBase";
        }
    }
}
