/*
 * Holds a comment's floor, nickname, time and text as strings for binding. Each setter raises a
 * change notification through the ElvatecBaseItem base only when the value actually changes.
 */
using Performance;

namespace MicroGrid.BaseItem
{
    public class CommentItem : ElvatecBaseItem
    {
        #region 属性

        private string _floor;

        public string Floor
        {
            get { return _floor; }
            // Assigning an equal string raises no notification. The other three properties follow
            // the same pattern.
            set { if (_floor != value) { _floor = value; this.NotifyPropertyChanged("Floor"); } }
        }

        private string _nick;

        public string Nick
        {
            get { return _nick; }
            set { if (_nick != value) { _nick = value; this.NotifyPropertyChanged("Nick"); } }
        }

        private string _time;

        public string Time
        {
            get { return _time; }
            set { if (_time != value) { _time = value; this.NotifyPropertyChanged("Time"); } }
        }

        private string _content;

        public string Content
        {
            get { return _content; }
            set { if (_content != value) { _content = value; this.NotifyPropertyChanged("Content"); } }
        }

       

        #endregion

    }
}
