// Stand-in for the phone SDK's shell (application bar, lifetime events), tasks and device
// information.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Markup;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        /// <summary>
        /// In this stub, setting the mode only stores it; on the phone, Disabled keeps the app
        /// running under the lock screen.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        // The stand-in never deactivates the app.
        public event EventHandler<ActivatedEventArgs> Activated { add { } remove { } }
        public event EventHandler<DeactivatedEventArgs> Deactivated { add { } remove { } }

        internal void RaiseLaunching()
        {
            if (Launching != null)
            {
                Launching(this, new LaunchingEventArgs());
            }
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
            {
                Closing(this, new ClosingEventArgs());
            }
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum MarketplaceContentType { Applications }

    /// <summary>Prints the address it opens; the app goes out and comes back.</summary>
    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            PhoneStandIn.Device.Print("browser: " + Uri);
            PhoneApplicationFrame.Last.LeaveAndReturn();
        }
    }

    /// <summary>Prints the Marketplace entry it opens; the app goes out and comes back.</summary>
    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            PhoneStandIn.Device.Print("marketplace: " + ContentType + " " + ContentIdentifier);
            PhoneApplicationFrame.Last.LeaveAndReturn();
        }
    }
}

namespace Microsoft.Phone.Info
{
    /// <summary>This machine's name.</summary>
    public static class DeviceStatus
    {
        public static string DeviceName
        {
            get { return Environment.MachineName; }
        }
    }

    /// <summary>DeviceUniqueId: a stable id of this machine (20 bytes made from its name).</summary>
    public static class DeviceExtendedProperties
    {
        /// <summary>
        /// Any property name other than DeviceUniqueId gives false in this stub, while on the phone
        /// TryGetValue also answers names such as DeviceManufacturer and DeviceTotalMemory.
        /// </summary>
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = null;
            if (propertyName != "DeviceUniqueId")
            {
                return false;
            }
            propertyValue = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return true;
        }
    }
}

namespace Microsoft.Phone.Controls
{
    /// <summary>Stand-in for the phone toolkit's TiltEffect: the list of tiltable types; nothing tilts.</summary>
    public static class TiltEffect
    {
        public static List<Type> TiltableItems { get; } = new List<Type>();
    }
}

namespace Delay
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>Stand-in for the outside LowProfileImageLoader: UriSource sets the Image's source at once.</summary>
    public static class LowProfileImageLoader
    {
        public static readonly DependencyProperty UriSourceProperty = DependencyProperty.RegisterAttached(
            "UriSource", typeof(Uri), typeof(LowProfileImageLoader), new PropertyMetadata(OnUriSourceChanged));

        static void OnUriSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Image)d).Source = e.NewValue == null ? null : new BitmapImage((Uri)e.NewValue);
        }
    }
}
