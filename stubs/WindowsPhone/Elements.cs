// Stand-in for Silverlight's element tree: parents and visual children, inherited DataContext,
// bindings, name scopes, Loaded/Unloaded and the input events that the app handles. Nothing is
// drawn.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class UIElement : DependencyObject
    {
        internal UIElement parent;

        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event TextCompositionEventHandler TextInput;

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        /// <summary>Makes child a child of this element; it then takes the inherited DataContext.</summary>
        internal void Adopt(UIElement child)
        {
            if (child == null)
            {
                return;
            }
            child.parent = this;
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.UpdateBindings();
            }
        }

        internal static void Orphan(UIElement child)
        {
            if (child != null)
            {
                child.parent = null;
            }
        }

        /// <summary>Tap bubbles from this element up to the root.</summary>
        internal void RaiseTap()
        {
            GestureEventArgs e = new GestureEventArgs();
            for (UIElement el = this; el != null && !e.Handled; el = el.parent)
            {
                if (el.Tap != null)
                {
                    el.Tap(el, e);
                }
            }
        }

        internal void RaiseManipulationStarted()
        {
            if (ManipulationStarted != null)
            {
                ManipulationStarted(this, new ManipulationStartedEventArgs());
            }
        }

        internal void RaiseManipulationCompleted(double pulledDown)
        {
            if (ManipulationCompleted != null)
            {
                // Only a vertical pull is reported: the translation's X is always zero, and unlike
                // Silverlight's ManipulationCompletedEventArgs, no FinalVelocities or IsInertial
                // values are given.
                ManipulationDelta total = new ManipulationDelta { Translation = new Point(0, pulledDown) };
                ManipulationCompleted(this, new ManipulationCompletedEventArgs { TotalManipulation = total });
            }
        }

        internal void RaiseTextInput(string text)
        {
            if (TextInput != null)
            {
                TextInput(this, new TextCompositionEventArgs { Text = text });
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        bool hasDataContext;
        internal Dictionary<string, object> names;
        internal List<Data.BindingExpression> bindings;

        public string Name { get; set; }
        public object Tag { get; set; }

        public DependencyObject Parent
        {
            get { return parent; }
        }

        public object DataContext
        {
            get
            {
                if (hasDataContext)
                {
                    return dataContext;
                }
                FrameworkElement p = parent as FrameworkElement;
                return p == null ? null : p.DataContext;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
                UpdateBindings();
            }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        /// <summary>Looks the name up in the scope of the XAML that made this element.</summary>
        public object FindName(string name)
        {
            for (UIElement el = this; el != null; el = el.parent)
            {
                FrameworkElement fe = el as FrameworkElement;
                if (fe != null && fe.names != null)
                {
                    object found;
                    return fe.names.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        /// <summary>Refreshes the bindings of this element and of every descendant that inherits its DataContext.</summary>
        internal void UpdateBindings()
        {
            if (bindings != null)
            {
                foreach (Data.BindingExpression b in bindings.ToList())
                {
                    b.Update();
                }
            }
            foreach (FrameworkElement child in VisualChildren.OfType<FrameworkElement>().ToList())
            {
                if (!child.hasDataContext)
                {
                    child.UpdateBindings();
                }
            }
        }

        /// <summary>Raises Loaded (or Unloaded) on this element and then on its descendants.</summary>
        internal void RaiseLoaded(bool loaded)
        {
            RoutedEventHandler handler = loaded ? Loaded : Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
            foreach (FrameworkElement child in VisualChildren.OfType<FrameworkElement>().ToList())
            {
                child.RaiseLoaded(loaded);
            }
        }
    }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            UIElement el = reference as UIElement;
            return el == null ? 0 : el.VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// This GestureEventArgs has no GetPosition, unlike the phone SDK's, which gives the tap's
    /// position relative to an element.
    /// </summary>
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class ManipulationDelta
    {
        public Point Translation { get; internal set; }
    }

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
    }

    public class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public ManipulationDelta TotalManipulation { get; internal set; }
    }

    public class TextCompositionEventArgs : RoutedEventArgs
    {
        public string Text { get; internal set; }
    }

    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);

    public enum TouchAction { Down, Move, Up }

    public class TouchPoint
    {
        public TouchAction Action { get; internal set; }
    }

    public class TouchFrameEventArgs : EventArgs
    {
        internal TouchAction action;

        /// <summary>
        /// relativeTo is ignored, and the touch point carries only its Action, with no Position,
        /// unlike Silverlight, which gives the point's position relative to that element.
        /// </summary>
        public TouchPoint GetPrimaryTouchPoint(UIElement relativeTo)
        {
            return new TouchPoint { Action = action };
        }
    }

    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        internal static void Report(TouchAction action)
        {
            TouchFrameEventHandler handler = FrameReported;
            if (handler != null)
            {
                handler(null, new TouchFrameEventArgs { action = action });
            }
        }
    }
}
