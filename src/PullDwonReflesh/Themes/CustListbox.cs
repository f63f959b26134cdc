using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using PhoneInfo;

namespace PullDwonReflesh.Themes
{
    /// <summary>
    /// A ListBox that raises RefreshRequested, with IsRefreshing set, when it is pulled down at its
    /// top past PullThreshold and let go. The handler clears IsRefreshing when the reload is done.
    /// </summary>
    public class CustListbox : ListBox
    {
        private const double PullThreshold = 100;
        private bool pulledAtTop;

        public CustListbox()
        {
            ManipulationStarted += CustListbox_ManipulationStarted;
            ManipulationCompleted += CustListbox_ManipulationCompleted;
        }

        public event EventHandler RefreshRequested;

        public bool IsRefreshing { get; set; }

        private void CustListbox_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            ScrollViewer viewer = this.GetLogicalChildrenBreadthFirst().OfType<ScrollViewer>().FirstOrDefault();
            pulledAtTop = viewer != null && viewer.VerticalOffset <= 0;
        }

        private void CustListbox_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (pulledAtTop && !IsRefreshing && e.TotalManipulation.Translation.Y > PullThreshold)
            {
                IsRefreshing = true;
                if (RefreshRequested != null)
                {
                    RefreshRequested(this, EventArgs.Empty);
                }
            }
        }
    }
}
