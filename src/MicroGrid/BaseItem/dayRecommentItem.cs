/*
 * Adds the detail text, the app id and two link fields to the fields installItem already notifies.
 * Each setter raises PropertyChanged under its own name only when the string actually changes.
 */
namespace MicroGrid.BaseItem
{
    /// <summary>
    /// An app of a list row, with what opens its details and its two download buttons.
    /// </summary>
    public class dayRecommentItem : installItem
    {
        #region 属性

        private string _detail;

        public string Detail
        {
            get { return _detail; }
            set { if (_detail != value) { _detail = value; this.NotifyPropertyChanged("Detail"); } }
        }

        private string _appID;

        public string AppID
        {
            get { return _appID; }
            set { if (_appID != value) { _appID = value; this.NotifyPropertyChanged("AppID"); } }
        }

        private string _zuneid;

        /// <summary>
        /// zuneid and localurl keep lower-case names, and their notifications carry the same
        /// lower-case names.
        /// </summary>
        public string zuneid
        {
            get { return _zuneid; }
            set { if (_zuneid != value) { _zuneid = value; this.NotifyPropertyChanged("zuneid"); } }
        }

        private string _localurl;

        public string localurl
        {
            get { return _localurl; }
            set { if (_localurl != value) { _localurl = value; this.NotifyPropertyChanged("localurl"); } }
        }

        #endregion
    }
}
