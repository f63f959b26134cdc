// Stand-in for Silverlight's controls: only the members that the app's code and XAML use. A
// ListBox holds a ScrollViewer with a vertical and a horizontal ScrollBar as visual children.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace System.Windows
{
    /// <summary>The XAML of one template, built anew for each item; its events go to the page that holds it.</summary>
    public class DataTemplate : DependencyObject
    {
        readonly XElement content;
        readonly object component;

        internal DataTemplate(XElement content, object component)
        {
            this.content = content;
            this.component = component;
        }

        public DataTemplate()
        {
        }

        public DependencyObject LoadContent()
        {
            return content == null ? null : (DependencyObject)Xaml.Create(content, component, new Dictionary<string, object>());
        }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }
        public IList RemovedItems { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public Brush Foreground { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                object old = content;
                Orphan(old as UIElement);
                content = value;
                Adopt(value as UIElement);
                OnContentChanged(old, value);
            }
        }

        /// <summary>
        /// Only stored here, so content that is not an element is never built from this template,
        /// whereas Silverlight renders such content through ContentTemplate.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return content is UIElement ? new[] { (UIElement)content } : Enumerable.Empty<UIElement>(); }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                Orphan(content);
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return content == null ? Enumerable.Empty<UIElement>() : new[] { content }; }
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    /// <summary>
    /// Text is the content property here, while Silverlight's TextBlock takes Inlines as its
    /// content.
    /// </summary>
    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    /// <summary>Adds its children to its owner's visual tree.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    /// <summary>Holds its content and, as its template does, a vertical and a horizontal ScrollBar.</summary>
    public class ScrollViewer : ContentControl
    {
        internal readonly ScrollBar vertical = new ScrollBar { Orientation = Orientation.Vertical };
        internal readonly ScrollBar horizontal = new ScrollBar { Orientation = Orientation.Horizontal };

        public ScrollViewer()
        {
            Adopt(vertical);
            Adopt(horizontal);
        }

        public double VerticalOffset
        {
            get { return vertical.Value; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(new UIElement[] { vertical, horizontal }); }
        }
    }

    /// <summary>Shows its items, each made from ItemTemplate with the item as DataContext.</summary>
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        IEnumerable itemsSource;
        internal readonly List<UIElement> containers = new List<UIElement>();

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        DataTemplate itemTemplate;

        public ItemCollection Items { get; }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                Regenerate();
            }
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (ReferenceEquals(value, itemsSource))
                {
                    return;
                }
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= SourceChanged;
                }
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += SourceChanged;
                }
                SourceChanged(null, null);
            }
        }

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Items.Fill(itemsSource == null ? Enumerable.Empty<object>() : itemsSource.Cast<object>());
        }

        /// <summary>Makes the containers anew from Items.</summary>
        internal void Regenerate()
        {
            foreach (UIElement c in containers)
            {
                Orphan(c);
            }
            containers.Clear();
            foreach (object item in Items)
            {
                UIElement container = item as UIElement;
                if (container == null)
                {
                    ContentControl made = NewContainer();
                    made.DataContext = item;
                    made.Content = itemTemplate == null ? item : itemTemplate.LoadContent();
                    container = made;
                }
                containers.Add(container);
                Host.Adopt(container);
            }
            OnItemsChanged();
        }

        internal virtual ContentControl NewContainer()
        {
            return new ContentControl();
        }

        internal virtual UIElement Host
        {
            get { return this; }
        }

        internal virtual void OnItemsChanged()
        {
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return containers; }
        }
    }

    public sealed class ItemCollection : Collection<object>
    {
        readonly ItemsControl owner;
        bool filling;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        internal void Fill(IEnumerable<object> items)
        {
            filling = true;
            Clear();
            foreach (object item in items)
            {
                Add(item);
            }
            filling = false;
            owner.Regenerate();
        }

        /// <summary>
        /// Only insertions rebuild the containers here: removing an item from Items leaves the
        /// shown rows as they were, while Silverlight updates them for any change.
        /// </summary>
        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            if (!filling)
            {
                owner.Regenerate();
            }
        }
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBox : Selector
    {
        internal readonly ScrollViewer scroller = new ScrollViewer();
        readonly StackPanel itemsHost = new StackPanel();

        public ListBox()
        {
            scroller.Content = itemsHost;
            Adopt(scroller);
        }

        internal override ContentControl NewContainer()
        {
            return new ListBoxItem();
        }

        internal override UIElement Host
        {
            get { return itemsHost; }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return new UIElement[] { scroller }; }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            // Click fires even when IsEnabled is false, unlike Silverlight, where a disabled
            // button raises no Click.
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class Selector : ItemsControl
    {
        int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                {
                    return;
                }
                object old = SelectedItem;
                selectedIndex = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedEventArgs(
                        old == null ? new object[0] : new[] { old },
                        SelectedItem == null ? new object[0] : new[] { SelectedItem }));
                }
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
        }

        internal override void OnItemsChanged()
        {
            if (selectedIndex >= Items.Count)
            {
                SelectedIndex = -1;
            }
        }
    }

    public class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0, ValueChangedCallback));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0));

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            // The value is stored as given with no coercion, unlike Silverlight's RangeBase, which
            // keeps Value between Minimum and Maximum.
            set { SetValue(ValueProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeBase range = (RangeBase)d;
            if (range.ValueChanged != null)
            {
                range.ValueChanged(range, new RoutedPropertyChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue));
            }
        }
    }

    public class ScrollBar : RangeBase
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>An open popup shows above the page; the device lists the open ones.</summary>
    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new List<Popup>();
        UIElement child;
        bool isOpen;

        public UIElement Child
        {
            get { return child; }
            set
            {
                Orphan(child);
                child = value;
                Adopt(value);
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                lock (Open)
                {
                    Open.Remove(this);
                    if (value)
                    {
                        Open.Add(this);
                    }
                }
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return child == null ? Enumerable.Empty<UIElement>() : new[] { child }; }
        }
    }
}
