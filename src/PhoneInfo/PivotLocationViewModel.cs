/*
 * Keeps one PivotItemViewModel per item of a Pivot and moves the selected flag to match the
 * pivot's current index on every SelectionChanged.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.Phone.Controls;

namespace PhoneInfo
{
    public class PivotLocationViewModel
    {
        Pivot _pivot;

        /// <summary>
        /// Leaves PivotItems null and attaches no pivot.
        /// </summary>
        public PivotLocationViewModel()
        {

        }

        public PivotLocationViewModel(Pivot pivot)
        {
            PivotItems = new PivotItemViewModelCollection();
            SetPivot(pivot);
        }

        public PivotItemViewModelCollection PivotItems
        {
            get;
            set;
        }
        private void SetPivot(Pivot pivot)
        {
            _pivot = pivot;

            pivot.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(Pivot_SelectionChanged);

            // The item count is taken only once, here, so pivot items added later get no view
            // model.
            for (int i = 0; i < pivot.Items.Count; i++)
            {
                PivotItems.Add(new PivotItemViewModel());
            }

            if (PivotItems.Count != 0)
            {
                // Assumes SelectedIndex is a valid index into the newly filled list.
                PivotItems[_pivot.SelectedIndex].IsSelected = true;
            }
        }

        private void Pivot_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SingleOrDefault throws if more than one item is selected, so this handler relies on
            // at most one flag being true at a time.
            PivotItemViewModel singleItem = PivotItems.SingleOrDefault(p => p.IsSelected);
            if (singleItem != null)
            {
                singleItem.IsSelected = false;
            }

            if (PivotItems.Count > 0)
            {
                if (_pivot.SelectedIndex < PivotItems.Count)
                {
                    PivotItems[_pivot.SelectedIndex].IsSelected = true;
                }
            }
        }
    }

}
