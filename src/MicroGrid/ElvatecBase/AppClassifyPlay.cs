namespace MicroGrid.ElvatecBase
{
    /// <summary>
    /// The games' categories: parsing comes from AppClassify, only bigtype differs.
    /// </summary>
    public class AppClassifyPlay : AppClassify
    {
        public override string GetDownUrl(int p, string key)
        {
            string urlStr = ConstString.GetFullString(PageType.Main_URL);
            urlStr = urlStr + "&type=7";
            urlStr = urlStr + "&bigtype=2";
            return urlStr;
        }
    }
}
