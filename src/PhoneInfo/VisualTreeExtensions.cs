/*
 * Extension methods that enumerate an element's visual tree lazily: GetVisualChildren yields
 * direct children, and the breadth-first walk builds on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PhoneInfo
{
    static class VisualTreeExtensions
    {
        internal static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int counter = 0; counter < childCount; counter++)
                yield return VisualTreeHelper.GetChild(parent, counter);
        }

        /// <summary>
        /// Walks visual children level by level; nodes that are not FrameworkElement are dropped
        /// along with everything beneath them, and the parent itself is not yielded.
        /// </summary>
        internal static IEnumerable<FrameworkElement> GetLogicalChildrenBreadthFirst(
            this FrameworkElement parent)
        {
            var queue = new Queue<FrameworkElement>(
                GetVisualChildren(parent).OfType<FrameworkElement>());

            while (queue.Count > 0)
            {
                FrameworkElement element = queue.Dequeue();
                yield return element;

                foreach (FrameworkElement visualChild in
                    GetVisualChildren(element).OfType<FrameworkElement>())
                    queue.Enqueue(visualChild);
            }
        }
    }
}
