/*
 * Lists the outcomes a popup can report, from Cancelled as 0 to Ok as 3.
 */
using System.Windows;
using System.Windows.Controls;
namespace PhoneInfo
{
    public enum PopUpResult { Cancelled = 0, NoResponse = 1, UserDismissed = 2, Ok = 3 }
}
