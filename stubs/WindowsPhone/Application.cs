// Stand-in for Silverlight's Application, its resources, its host settings and MessageBox.
using System.Collections.Generic;
using System.Windows.Interop;

namespace System.Windows
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception e)
        {
            ExceptionObject = e;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A missing key reads as null.</summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, Xaml.Read(resourceLocator));
        }

        /// <summary>True when a handler marked the exception handled.</summary>
        internal bool Handle(Exception e)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e);
            if (UnhandledException != null)
            {
                UnhandledException(this, args);
            }
            return args.Handled;
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    /// <summary>Prints its text and answers OK, or Cancel when the device was told so.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // The caption is ignored and no dialog appears: where Silverlight's modal box blocks
            // until the user answers, this returns PhoneStandIn.Device's answer at once.
            return PhoneStandIn.Device.MessageBox(messageBoxText, button);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Only stored here, so setting it draws no counters, unlike Silverlight, which shows the
        /// frame rate overlay when this is true.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }
}
