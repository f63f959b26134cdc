/*
 * Holds the fields of a category or collection row for data binding. Each setter stores the value
 * and raises PropertyChanged under the property's own name, but only when the new string differs
 * from the stored one. Setting the same text again, or null over null, therefore notifies nothing.
 */
using Performance;

namespace MicroGrid.BaseItem
{
    /// <summary>
    /// A category or a boutique collection.
    /// </summary>
    public class AppClassifyItem : ElvatecBaseItem
    {
        #region 属性

        private string _iconUrl;

        public string IconUrl
        {
            get { return _iconUrl; }
            set { if (_iconUrl != value) { _iconUrl = value; this.NotifyPropertyChanged("IconUrl"); } }
        }

        private string _appName;

        public string AppName
        {
            get { return _appName; }
            set { if (_appName != value) { _appName = value; this.NotifyPropertyChanged("AppName"); } }
        }

        private string _detail;

        public string Detail
        {
            get { return _detail; }
            set { if (_detail != value) { _detail = value; this.NotifyPropertyChanged("Detail"); } }
        }

        private string _classifyId;

        public string ClassifyId
        {
            get { return _classifyId; }
            set { if (_classifyId != value) { _classifyId = value; this.NotifyPropertyChanged("ClassifyId"); } }
        }

        private string _classifycount;

        /// <summary>
        /// The notified name is lower-case like the property, so a binding path must spell it
        /// classifycount exactly. The count is kept as text, not as a number.
        /// </summary>
        public string classifycount
        {
            get { return _classifycount; }
            set { if (_classifycount != value) { _classifycount = value; this.NotifyPropertyChanged("classifycount"); } }
        }

        private string _boutiqueid;

        public string Boutiqueid
        {
            get { return _boutiqueid; }
            set { if (_boutiqueid != value) { _boutiqueid = value; this.NotifyPropertyChanged("Boutiqueid"); } }
        }

        private string _bigicon;

        /// <summary>
        /// Like classifycount, bigicon keeps its lower-case name in the notification, and bindings
        /// must match that case.
        /// </summary>
        public string bigicon
        {
            get { return _bigicon; }
            set { if (_bigicon != value) { _bigicon = value; this.NotifyPropertyChanged("bigicon"); } }
        }

        #endregion
    }
}
