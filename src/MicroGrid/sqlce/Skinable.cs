/*
 * LINQ to SQL mapping for a stored skin setting. It has a database-generated identity key and a
 * SkinStyle integer that is read at launch to choose the theme. Both properties raise change
 * notifications.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace MicroGrid.sqlce
{
[Table]
    public class Skinable : INotifyPropertyChanged
    {
        /// <summary>
        /// Backs Index, whose value the database generates on insert. AutoSync.OnInsert copies the
        /// new identity back to the object after SubmitChanges.
        /// </summary>
        private int _index;

        /// <summary>
        /// index
        /// </summary>
        [Column(IsPrimaryKey = true, CanBeNull = false, IsDbGenerated = true, DbType = "INT NOT NULL Identity", AutoSync = AutoSync.OnInsert)]
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    NotifyPropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Value passed to Theme.ChangeSkin at launch. A freshly seeded row holds 0.
        /// </summary>
        private int _skinStyle;

        /// <summary>
        /// 皮肤样式
        /// </summary>
        [Column]
        public int SkinStyle
        {
            get
            {
                return _skinStyle;
            }
            set
            {
                if (_skinStyle != value)
                {
                    _skinStyle = value;
                    NotifyPropertyChanged("SkinStyle");
                }
            }
        }
  
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the null check and the
            // call from leaving it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
