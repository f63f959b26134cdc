/*
 * Builds the paged list URL for this item type by adding fixed type, bigtype and order filters to
 * the main URL, plus the page number and the instance's page size and total.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;


namespace MicroGrid.ElvatecBase
{
    public class freeElvatecBase : installElvatecBase
    {
        public override string GetDownUrl(int p, string key)
        {
            string result = ConstString.GetFullString(PageType.Main_URL);
            result += "&type=3";
            result += "&bigtype=0";
            // For example, p = 2 with a PageSize of 20 adds &p=2&pagesize=20.
            result += "&p=" + p.ToString();
            result += "&pagesize=" + this.PageSize.ToString();
            result += "&total=" + this.TotalPage.ToString();
            result += "&order=1";
            return result;
        }

        #region Override
        public override string ToString()
        {
            return "freeElvatecBase";
        }
        #endregion
    }



}
