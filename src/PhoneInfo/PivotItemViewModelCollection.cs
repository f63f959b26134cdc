/*
 * An observable list of pivot header view models; it adds nothing to ObservableCollection.
 */
using System.Collections.ObjectModel;

namespace PhoneInfo
{
    public class PivotItemViewModelCollection : ObservableCollection<PivotItemViewModel>
    {

    }
}
