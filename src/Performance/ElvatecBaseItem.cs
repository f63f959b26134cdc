using System.ComponentModel;

namespace Performance
{
    /// <summary>
    /// One row of a list. Infoid identifies the row when a reload is merged; Type is "Main" for data
    /// and "Tail" for the placeholder that marks more pages.
    /// </summary>
    public class ElvatecBaseItem : INotifyPropertyChanged
    {
        public string Infoid { get; set; }

        public string Type { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
