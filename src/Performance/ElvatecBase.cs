using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace Performance
{
    /// <summary>
    /// One downloadable list: the items bound to a page and the paging state that ParseXml and
    /// NetWrokRequest keep. LastPage starts at -1, so the first scroll to the bottom may ask for a
    /// page.
    /// </summary>
    public abstract class ElvatecBase<T> where T : ElvatecBaseItem
    {
        public ElvatecBase()
        {
            Items = new ObservableCollection<T>();
            LastPage = -1;
            PageSize = 10;
        }

        public ObservableCollection<T> Items { get; private set; }

        public int Result { get; set; }

        public string Resultmsg { get; set; }

        public int Isgotologin { get; set; }

        public int CurrentPage { get; set; }

        /// <summary>
        /// The server's total, a number of items: the parsers compare it with CurrentPage * PageSize.
        /// </summary>
        public int TotalPage { get; set; }

        public int LastPage { get; set; }

        public int PageSize { get; set; }

        public abstract List<object> ParseXml(XDocument xdoc);

        public abstract string GetDownUrl(int p, string key);
    }
}
