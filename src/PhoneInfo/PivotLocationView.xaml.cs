using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace PhoneInfo
{
    /// <summary>
    /// One dot per item of Source; the dot of the selected item is lit.
    /// </summary>
    public partial class PivotLocationView : UserControl
    {
        private Pivot _source;

        public PivotLocationView()
        {
            InitializeComponent();
        }

        public Pivot Source
        {
            get { return _source; }
            set
            {
                _source = value;
                DataContext = new PivotLocationViewModel(value);
            }
        }
    }
}
