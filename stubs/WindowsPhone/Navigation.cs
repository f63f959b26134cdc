// Stand-in for the phone SDK's frame and pages: navigation by XAML path with its query, in the
// phone's order of calls, a back stack of kept pages, and the back key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }

        public object Content { get; }
        public Uri Uri { get; }
        public NavigationMode NavigationMode { get; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; }
        public NavigationMode NavigationMode { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception e)
        {
            Uri = uri;
            Exception = e;
        }

        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; }
    }

    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal PhoneApplicationFrame frame;
        internal Uri source;

        public NavigationService NavigationService
        {
            get { return frame == null ? null : new NavigationService(frame); }
        }

        public NavigationContext NavigationContext { get; internal set; }
        /// <summary>
        /// A plain in-memory dictionary that can be read at any time. On the phone, State throws
        /// outside OnNavigatedTo through OnNavigatedFrom, and it is kept when the app is
        /// tombstoned.
        /// </summary>
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IApplicationBar ApplicationBar { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void NavigatingFrom(NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
        internal void BackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame Last;
        internal static readonly Uri External = new Uri("app://external/");
        readonly List<PhoneApplicationPage> backStack = new List<PhoneApplicationPage>();

        public PhoneApplicationFrame()
        {
            Last = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return backStack.Count > 1; }
        }

        internal PhoneApplicationPage Page
        {
            get { return backStack.LastOrDefault(); }
        }

        /// <summary>Posted to the dispatcher, as on a phone.</summary>
        public bool Navigate(Uri source)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => Open(source));
            return true;
        }

        public void GoBack()
        {
            Deployment.Current.Dispatcher.BeginInvoke(Back);
        }

        void Open(Uri uri)
        {
            PhoneApplicationPage old = Page;
            if (old != null)
            {
                // Cancel on these arguments is never read, here or in Back, so a page cannot stop
                // a navigation, unlike the phone, where setting Cancel stops it.
                old.NavigatingFrom(new NavigatingCancelEventArgs(uri, NavigationMode.New));
            }
            string[] parts = uri.OriginalString.Split(new[] { '?' }, 2);
            PhoneApplicationPage page;
            try
            {
                page = (PhoneApplicationPage)Activator.CreateInstance(Xaml.ClassOf(Xaml.Read(new Uri(parts[0], UriKind.Relative))));
            }
            catch (Exception e)
            {
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs(uri, e);
                if (NavigationFailed != null)
                {
                    NavigationFailed(this, failed);
                }
                if (failed.Handled)
                {
                    return;
                }
                throw;
            }
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in (parts.Length > 1 ? parts[1] : "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            page.NavigationContext = new NavigationContext(query);
            page.frame = this;
            page.source = uri;
            Show(old, page, uri, NavigationMode.New);
            backStack.Add(page);
        }

        void Back()
        {
            PhoneApplicationPage old = Page;
            PhoneApplicationPage page = backStack[backStack.Count - 2];
            old.NavigatingFrom(new NavigatingCancelEventArgs(null, NavigationMode.Back));
            backStack.Remove(old);
            Show(old, page, null, NavigationMode.Back);
        }

        void Show(PhoneApplicationPage old, PhoneApplicationPage page, Uri uri, NavigationMode mode)
        {
            NavigationEventArgs e = new NavigationEventArgs(page, uri, mode);
            if (old != null)
            {
                old.NavigatedFrom(e);
            }
            Content = page;
            if (Navigated != null)
            {
                Navigated(this, e);
            }
            page.NavigatedTo(e);
            if (old != null)
            {
                old.RaiseLoaded(false);
            }
            page.RaiseLoaded(true);
        }

        /// <summary>The back key: the page may cancel; at the first page the app closes.</summary>
        internal bool BackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            Page.BackKeyPress(e);
            if (e.Cancel)
            {
                return true;
            }
            if (CanGoBack)
            {
                Back();
                return true;
            }
            PhoneApplicationService.Current.RaiseClosing();
            return false;
        }

        /// <summary>A task takes the app out (the page is left for an outside page) and brings it back later.</summary>
        internal void LeaveAndReturn()
        {
            PhoneApplicationPage page = Page;
            Deployment.Current.Dispatcher.BeginInvoke(() => page.NavigatedFrom(new NavigationEventArgs(null, External, NavigationMode.New)));
            Deployment.Current.Dispatcher.BeginInvoke(() => page.NavigatedTo(new NavigationEventArgs(page, External, NavigationMode.Back)));
        }
    }

    public class Pivot : System.Windows.Controls.Primitives.Selector
    {
        public object Title { get; set; }

        internal override ContentControl NewContainer()
        {
            return new PivotItem();
        }

        /// <summary>A pivot selects its first item when it first gets items.</summary>
        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }
    }

    public class PivotItem : ContentControl
    {
        object header;

        public object Header
        {
            get { return header; }
            set
            {
                Orphan(header as UIElement);
                header = value;
                Adopt(value as UIElement);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return header is UIElement ? new[] { (UIElement)header }.Concat(base.VisualChildren) : base.VisualChildren; }
        }
    }
}
