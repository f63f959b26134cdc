/*
 * Keeps DayRecommend's behaviour and changes only the request URL and the ToString name.
 */
using Performance;
using MicroGrid.BaseItem;
using Performace;
using System.Windows.Threading;
using System.Windows;

namespace MicroGrid.ElvatecBase
{
    public class dayRecommendPlay : DayRecommend
    {
        /// <summary>
        /// 得到要下载的url
        /// </summary>
        /// <param name="p"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public override string GetDownUrl(int p, string key)
        {
            string urlStr = ConstString.GetFullString(PageType.Main_URL);
            urlStr = urlStr + "&type=1";
            urlStr = urlStr + "&bigtype=2";                                                          //话题包类型
            // p is the page being requested. With p=3, PageSize 10 and TotalPage 8, the tail
            // becomes &type=1&bigtype=2&p=3&pagesize=10&total=8. The key argument is ignored.
            urlStr = urlStr + "&p=" + p;
            urlStr = urlStr + "&pagesize=" + this.PageSize;
            urlStr = urlStr + "&total=" + this.TotalPage;

            return urlStr;
        }

        /// <summary>
        /// 在ToString函数中获得格式化的字符串以后，然后GetHashCode可以获得2个字符的唯一性
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns a fixed name that differs from the base class's, which keeps the two apart
            // in the ToString-based scheme described in the summary.
            return "dayRecommendPlay";
        }
    }



}
