/*
 * Holds the detail fields of one software entry as change-notifying string properties built on
 * installItem, so bound controls refresh when any of them is assigned. Every property follows the
 * same pattern: a private backing field, a getter that returns it, and a setter that stores the
 * new value. The setter calls the inherited NotifyPropertyChanged with the property's own name,
 * but only when the value actually differs.
 */
using System.Windows;
using System.Windows.Controls;


namespace MicroGrid.BaseItem
{
    /// <summary>
    /// Adds only these eight string properties; all the notification plumbing comes from
    /// installItem.
    /// </summary>
    public class DetailSoftItem : installItem
    {
        string _softClassify;
        /// <summary>
        /// 软件分类
        /// </summary>
        public string SoftClassify
        {
            get { return _softClassify; }
            set
            {
                // String != compares contents, so assigning an equal string, or null over null,
                // raises no event; every setter below repeats the same guard.
                if (_softClassify != value)
                {
                    _softClassify = value;
                    // The name passed here must match the property name exactly, or bindings to
                    // SoftClassify will not refresh; keep the two in step if the property is
                    // renamed.
                    NotifyPropertyChanged("SoftClassify");
                }
            }
        }

        string _softSecurity;
        /// <summary>
        /// 权限
        /// </summary>
        public string SoftSecurity
        {
            get { return _softSecurity; }
            set
            {
                if (_softSecurity != value)
                {
                    _softSecurity = value;
                    NotifyPropertyChanged("SoftSecurity");
                }
            }
        }

        string _softSize;
        /// <summary>
        /// 软件大小
        /// </summary>
        public string SoftSize
        {
            get { return _softSize; }
            set
            {
                if (_softSize != value)
                {
                    _softSize = value;
                    NotifyPropertyChanged("SoftSize");
                }
            }
        }

        string _support;
        /// <summary>
        /// 支持设备
        /// </summary>
        public string Support
        {
            get { return _support; }
            set
            {
                if (_support != value)
                {
                    _support = value;
                    NotifyPropertyChanged("Support");
                }
            }
        }

        /// <summary>
        /// The notification string uses the name Objectto exactly as it stands, so bindings must
        /// spell it the same way.
        /// </summary>
        string _objectto;
        /// <summary>
        /// 适合人群
        /// </summary>
        public string Objectto
        {
            get { return _objectto; }
            set
            {
                if (_objectto != value)
                {
                    _objectto = value;
                    NotifyPropertyChanged("Objectto");
                }
            }
        }

        string _softAbstruct;
        /// <summary>
        /// 软件摘要
        /// </summary>
        public string SoftAbstruct
        {
            get { return _softAbstruct; }
            set
            {
                if (_softAbstruct != value)
                {
                    _softAbstruct = value;
                    NotifyPropertyChanged("SoftAbstruct");
                }
            }
        }

        string _localUrl;
        /// <summary>
        /// IDS的Url
        /// </summary>
        public string LocalUrl
        {
            get { return _localUrl; }
            set
            {
                if (_localUrl != value)
                {
                    _localUrl = value;
                    NotifyPropertyChanged("LocalUrl");
                }
            }
        }

        string _zuneID;
        /// <summary>
        /// Zuneid
        /// </summary>
        public string ZuneID
        {
            get { return _zuneID; }
            set
            {
                if (_zuneID != value)
                {
                    _zuneID = value;
                    NotifyPropertyChanged("ZuneID");
                }
            }
        }
    }
}
