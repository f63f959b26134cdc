/*
 * Builds the paged request URL for this list; parsing is inherited from installElvatecBase.
 */
using Performance;
using MicroGrid.BaseItem;
using Performace;
using System.Windows.Threading;
using System.Windows;

namespace MicroGrid.ElvatecBase.SubjectClassify
{
    public class PlayBase : installElvatecBase
    {
        public override string GetDownUrl(int p, string key)
        {
            string urlStr = ConstString.GetFullString(PageType.Main_URL);
            urlStr = urlStr + "&type=2";
            urlStr = urlStr + "&bigtype=2";
            // Example: page 2 with PageSize 20 and TotalPage 5 appends
            // &type=2&bigtype=2&p=2&pagesize=20&total=5&showtype=1&istop=1. The key argument is
            // not used.
            urlStr = urlStr + "&p=" + p;
            urlStr = urlStr + "&pagesize=" + this.PageSize;
            urlStr = urlStr + "&total=" + this.TotalPage;
            urlStr = urlStr + "&showtype=1";
            urlStr = urlStr + "&istop=1";
            return urlStr;
        }

        public override string ToString()
        {
            return "PlayBase";
        }
    }
}
