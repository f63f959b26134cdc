// Stand-in for Silverlight's dependency properties: values kept per object, defaults and change
// callbacks. DependencyObject has no public writable property (Theme.copy copies those).
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            Changed = propertyChangedCallback;
        }

        internal object DefaultValue { get; }
        internal PropertyChangedCallback Changed { get; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class DependencyProperty
    {
        readonly Type type;
        readonly PropertyMetadata metadata;

        DependencyProperty(Type type, PropertyMetadata metadata)
        {
            this.type = type;
            this.metadata = metadata;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(propertyType, defaultMetadata);
        }

        internal object Default
        {
            get
            {
                if (metadata != null && metadata.DefaultValue != null)
                {
                    return metadata.DefaultValue;
                }
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        internal PropertyChangedCallback Changed
        {
            get { return metadata == null ? null : metadata.Changed; }
        }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.Default;
        }

        /// <summary>
        /// No thread check is made here, unlike Silverlight, which throws
        /// UnauthorizedAccessException when a dependency object is used off the UI thread.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            // Any value is stored without a type check, while Silverlight throws ArgumentException
            // when the value does not fit the property's type.
            values[dp] = value;
            if (!Equals(old, value) && dp.Changed != null)
            {
                dp.Changed(this, new DependencyPropertyChangedEventArgs(old, value));
            }
        }
    }
}
