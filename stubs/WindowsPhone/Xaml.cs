// Stand-in for Silverlight's XAML parser: builds the embedded XAML of a page, user control or
// application at run time. Attributes of things the stand-in does not model (fonts, brushes,
// sizes, orientation, attached properties) are skipped.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    static class Xaml
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> presentationTypes = typeof(Xaml).Assembly.GetExportedTypes()
            .Where(t => t.Namespace.StartsWith("System.Windows", StringComparison.Ordinal))
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        /// <summary>Reads "/Assembly;component/Path.xaml", or a path in the app's own assembly.</summary>
        internal static XElement Read(Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            Assembly assembly = Application.Current.GetType().Assembly;
            int component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component >= 0)
            {
                assembly = Assembly.Load(path.Substring(0, component));
                path = path.Substring(component + ";component/".Length);
            }
            Stream stream = assembly.GetManifestResourceStream(path);
            if (stream == null)
            {
                throw new InvalidOperationException("No XAML at " + uri);
            }
            using (stream)
            {
                return XDocument.Load(stream).Root;
            }
        }

        internal static Type ClassOf(XElement root)
        {
            return FindType((string)root.Attribute(X + "Class"));
        }

        /// <summary>Fills component from its XAML; x:Name goes into the component's own names.</summary>
        internal static void Load(object component, XElement root)
        {
            Dictionary<string, object> names = new Dictionary<string, object>();
            if (component is FrameworkElement)
            {
                ((FrameworkElement)component).names = names;
            }
            Fill(component, root, component, names);
        }

        internal static object Create(XElement e, object component, Dictionary<string, object> names)
        {
            Type type = Resolve(e.Name);
            if (type == typeof(string))
            {
                return e.Value;
            }
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate(e.Elements().FirstOrDefault(), component);
            }
            object o = Activator.CreateInstance(type);
            Fill(o, e, component, names);
            return o;
        }

        static void Fill(object o, XElement e, object component, Dictionary<string, object> names)
        {
            Type type = o.GetType();
            foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = a.Name.LocalName;
                if (a.Name.Namespace == X || name == "Name")
                {
                    if (name == "Name")
                    {
                        names[a.Value] = o;
                        if (o is FrameworkElement)
                        {
                            ((FrameworkElement)o).Name = a.Value;
                        }
                    }
                    continue;
                }
                EventInfo ev = type.GetEvent(name);
                if (ev != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(a.Value, Instance);
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo p = name.Contains('.') ? null : type.GetProperty(name);
                if (p == null || !p.CanWrite)
                {
                    continue;
                }
                string text = a.Value.Trim();
                // Only the path is taken from a binding: after "Path=" is removed, anything else
                // such as Mode or Converter stays in the text given to BindingExpression, while
                // Silverlight parses those as separate settings.
                if (text.StartsWith("{Binding", StringComparison.Ordinal))
                {
                    FrameworkElement fe = (FrameworkElement)o;
                    fe.bindings = fe.bindings ?? new List<BindingExpression>();
                    BindingExpression b = new BindingExpression(fe, p, text.Substring(8).TrimEnd('}').Trim().Replace("Path=", ""));
                    fe.bindings.Add(b);
                    b.Update();
                    continue;
                }
                // A static resource is looked up only in the application's resources, while
                // Silverlight also searches the resources of the element and its ancestors.
                object value = text.StartsWith("{StaticResource ", StringComparison.Ordinal)
                    ? Application.Current.Resources[text.Substring(16).TrimEnd('}').Trim()]
                    : Convert(a.Value, p.PropertyType);
                if (value != null && p.PropertyType.IsInstanceOfType(value))
                {
                    p.SetValue(o, value);
                }
            }
            foreach (XElement child in e.Elements())
            {
                string local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot < 0)
                {
                    AddTo(o, ContentProperty(type), Create(child, component, names));
                    continue;
                }
                PropertyInfo p = type.GetProperty(local.Substring(dot + 1));
                IDictionary dictionary = p.GetValue(o) as IDictionary;
                foreach (XElement item in child.Elements())
                {
                    object value = Create(item, component, names);
                    if (dictionary != null)
                    {
                        dictionary[(string)item.Attribute(X + "Key")] = value is string && PhoneStandIn.Device.ResourceFilter != null ? PhoneStandIn.Device.ResourceFilter((string)value) : value;
                    }
                    else
                    {
                        AddTo(o, p, value);
                    }
                }
            }
        }

        static void AddTo(object o, PropertyInfo p, object value)
        {
            IList list = p.GetValue(o) as IList;
            if (list != null && !p.CanWrite)
            {
                list.Add(value);
            }
            else
            {
                p.SetValue(o, value);
            }
        }

        static PropertyInfo ContentProperty(Type type)
        {
            ContentPropertyAttribute attribute = type.GetCustomAttribute<ContentPropertyAttribute>(true);
            return type.GetProperty(attribute.Name);
        }

        /// <summary>
        /// Only strings, enums, Uris and bools are converted; numbers, thicknesses, colours and
        /// every other type give null, so the attribute is dropped, whereas Silverlight converts
        /// them through type converters.
        /// </summary>
        static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            return null;
        }

        static Type Resolve(XName name)
        {
            string ns = name.NamespaceName;
            if (ns == Presentation)
            {
                return presentationTypes[name.LocalName];
            }
            return FindType(ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName);
        }

        static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(fullName);
                if (t != null)
                {
                    return t;
                }
            }
            throw new InvalidOperationException("XAML names an unknown type " + fullName);
        }
    }
}
