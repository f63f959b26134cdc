// Stand-in for Silverlight's brushes, colours and images: values only, nothing is drawn.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>
        /// Only the Uri is kept. No image is opened or decoded, so a wrong path fails nowhere,
        /// whereas Silverlight raises ImageFailed.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Data
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>A {Binding Path} on one property of an element: set from the element's DataContext
    /// and set again when that changes or when the source raises PropertyChanged for the path.</summary>
    class BindingExpression
    {
        readonly FrameworkElement target;
        readonly PropertyInfo property;
        readonly string path;
        INotifyPropertyChanged source;

        internal BindingExpression(FrameworkElement target, PropertyInfo property, string path)
        {
            this.target = target;
            this.property = property;
            this.path = path;
        }

        internal void Update()
        {
            object value = target.DataContext;
            if (source != null)
            {
                source.PropertyChanged -= SourceChanged;
                source = null;
            }
            if (path.Length > 0 && value != null)
            {
                source = value as INotifyPropertyChanged;
                if (source != null)
                {
                    source.PropertyChanged += SourceChanged;
                }
                // The path is taken as one property name, so a dotted path gives null here, while
                // Silverlight follows each step.
                PropertyInfo p = value.GetType().GetProperty(path);
                value = p == null ? null : p.GetValue(value);
            }
            if (value == null && property.PropertyType.IsValueType)
            {
                return;
            }
            if (value is string && property.PropertyType == typeof(ImageSource))
            {
                value = new BitmapImage(new Uri((string)value, UriKind.RelativeOrAbsolute));
            }
            else if (value != null && property.PropertyType == typeof(string))
            {
                value = System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (value == null || property.PropertyType.IsInstanceOfType(value))
            {
                property.SetValue(target, value);
            }
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an exact name match refreshes the binding. Silverlight also refreshes on a null
            // or empty PropertyName.
            if (e.PropertyName == path)
            {
                Update();
            }
        }
    }
}
