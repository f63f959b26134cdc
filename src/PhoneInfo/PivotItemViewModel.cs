/*
 * A bindable flag for one pivot header that also switches the header image between a selected and
 * an unselected picture whenever the flag is set.
 */
using System.ComponentModel;

namespace PhoneInfo
{
    public class PivotItemViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public PivotItemViewModel()
        {
            // Going through the setter also fills ImagePath with the unselected image.
            IsSelected = false;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // There is no equality check, so every assignment raises IsSelected changed and
                // then ImagePath changed, even when the value is the same.
                _isSelected = value;
                OnPropertyChanged("IsSelected");
                ImagePath = IsSelected ? "/Controls/PivotTail/local_pivot_select.png" : "/Controls/PivotTail/locl_pivot_unselect.png";
            }
        }

        private string _iamgePath;
        public string ImagePath
        {
            get
            {
                return _iamgePath;
            }
            set
            {
                _iamgePath = value;
                OnPropertyChanged("ImagePath");
            }
        }
    }


}
