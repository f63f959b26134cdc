using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MicroGrid.Themes;
using PhoneInfo;

namespace MicroGrid.GlobalService
{
    public static class GlobalSeviece
    {
        /// <summary>
        /// The visual descendants of obj, a FrameworkElement, that are of type T, nearest first.
        /// </summary>
        public static List<T> GetVisualChildCollection<T>(object obj)
        {
            return ((FrameworkElement)obj).GetLogicalChildrenBreadthFirst().OfType<T>().ToList();
        }

        /// <summary>
        /// Applies the next skin (after 4 comes 0) and saves it in the skin row read at launch.
        /// </summary>
        public static void ChangeSkin()
        {
            Theme.ChangeSkin((Theme.IsCurrent + 1) % 5);
            App.skinStyle.SkinStyle = Theme.IsCurrent;
            App.ManagerDB.SubmitChanges();
        }

        public static int GetSkinStyle()
        {
            return Theme.IsCurrent;
        }
    }
}
