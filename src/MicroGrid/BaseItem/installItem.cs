/*
 * Holds the fields of one app as a list row shows them, for data binding, and subclasses add their
 * own fields on top. Each setter raises PropertyChanged with its property's name only when the
 * value differs from the stored one. Assigning the same value again costs no refresh.
 */
using Performance;

namespace MicroGrid.BaseItem
{
    /// <summary>
    /// The fields of an app that every app list shows.
    /// </summary>
    public class installItem : ElvatecBaseItem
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

        private string _languege;

        public string Languege
        {
            get { return _languege; }
            set { if (_languege != value) { _languege = value; this.NotifyPropertyChanged("Languege"); } }
        }

        private string _payModel;

        public string PayModel
        {
            get { return _payModel; }
            set { if (_payModel != value) { _payModel = value; this.NotifyPropertyChanged("PayModel"); } }
        }

        private string _time;

        public string Time
        {
            get { return _time; }
            set { if (_time != value) { _time = value; this.NotifyPropertyChanged("Time"); } }
        }

        private string _vertion;

        public string Vertion
        {
            get { return _vertion; }
            set { if (_vertion != value) { _vertion = value; this.NotifyPropertyChanged("Vertion"); } }
        }

        private float _grade;

        /// <summary>
        /// Grade is compared with != as a float. NaN set over NaN still counts as a change and
        /// notifies each time, since NaN never equals itself.
        /// </summary>
        public float Grade
        {
            get { return _grade; }
            set { if (_grade != value) { _grade = value; this.NotifyPropertyChanged("Grade"); } }
        }

        #endregion
    }
}
