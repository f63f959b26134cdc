// Stand-in for the phone itself: starts the UI thread and the app, reads commands (one a line) and
// prints the screen as text. Tests drive the same commands through Do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneStandIn
{
    public static class Device
    {
        public const string Commands =
            "show | tap NAME-OR-TEXT | tap LIST ROW [BUTTON] | select NAME INDEX | type NAME TEXT | bar TEXT | " +
            "scroll LIST | pull LIST | swipe PIVOT | cancel | back | wait MS | quit";

        static readonly StringBuilder log = new StringBuilder();
        static Dispatcher dispatcher;
        static bool cancelNext;
        static string lastMessage;

        /// <summary>Applied to each string resource of App.xaml as it loads (a test points the service addresses at its own port).</summary>
        public static Func<string, string> ResourceFilter { get; set; }

        /// <summary>Where printed lines go besides the log; the console when run from example/.</summary>
        public static TextWriter Out { get; set; }

        public static bool Ended { get; private set; }

        /// <summary>The exception that ended the app, if one did.</summary>
        public static Exception Crash { get; private set; }

        public static string Log
        {
            get { lock (log) return log.ToString(); }
        }

        /// <summary>Starts the UI thread alone, for code that needs the dispatcher but no app.</summary>
        public static void StartDispatcher()
        {
            if (dispatcher != null)
            {
                dispatcher.Stop();
            }
            lock (log) log.Clear();
            Ended = false;
            Crash = null;
            cancelNext = false;
            lastMessage = null;
            lock (Popup.Open) Popup.Open.Clear();
            dispatcher = new Dispatcher(Failed);
            Deployment.Current = new Deployment { Dispatcher = dispatcher };
        }

        /// <summary>Makes the app, raises Launching and navigates to /MainPage.xaml.</summary>
        public static void Start(Type appType)
        {
            StartDispatcher();
            Run(() =>
            {
                Activator.CreateInstance(appType);
                PhoneApplicationService.Current.RaiseLaunching();
                // The first page is fixed to /MainPage.xaml, whereas a real phone navigates to the
                // page that the app manifest names for its default task.
                PhoneApplicationFrame.Last.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
            Run(() => { });
        }

        /// <summary>The device's loop: commands from input until quit or its end.</summary>
        public static void Run(Type appType, TextReader input, TextWriter output)
        {
            Out = output;
            Start(appType);
            Print("commands: " + Commands);
            string line;
            while (!Ended && (line = input.ReadLine()) != null)
            {
                Do(line);
            }
            End();
        }

        public static void Stop()
        {
            End();
        }

        public static void Run(Action action)
        {
            dispatcher.Invoke(() => { action(); return 0; });
        }

        public static T Run<T>(Func<T> f)
        {
            return dispatcher.Invoke(f);
        }

        /// <summary>Polls the condition on the UI thread until it holds or the time is up.</summary>
        public static bool Until(Func<bool> condition, int milliseconds = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!Ended)
            {
                if (Run(condition))
                {
                    return true;
                }
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        public static string Screen()
        {
            return Run(Describe);
        }

        /// <summary>Runs one command and returns what it printed.</summary>
        public static string Do(string line)
        {
            int start;
            lock (log) start = log.Length;
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return "";
            }
            if (Ended)
            {
                Print("error: the app has ended");
            }
            else if (words[0] == "wait")
            {
                Thread.Sleep(words.Length > 1 ? int.Parse(words[1]) : 1000);
            }
            else if (words[0] == "quit")
            {
                End();
            }
            else
            {
                dispatcher.Invoke(() =>
                {
                    try
                    {
                        Execute(words, line);
                    }
                    catch (DeviceError e)
                    {
                        Print("error: " + e.Message);
                    }
                    catch (Exception e)
                    {
                        Failed(e);
                    }
                    return 0;
                });
                if (!Ended)
                {
                    Run(() => { });
                }
            }
            lock (log) return log.ToString(start, log.Length - start);
        }

        internal static void Print(string text)
        {
            lock (log) log.AppendLine(text);
            if (Out != null)
            {
                Out.WriteLine(text);
            }
        }

        internal static MessageBoxResult MessageBox(string text, MessageBoxButton button)
        {
            Print("message: " + text);
            lastMessage = text;
            // No dialog waits for a tap: a box answers Cancel only when it offers OKCancel and a
            // cancel command came first, and any box clears that flag.
            bool cancel = cancelNext && button == MessageBoxButton.OKCancel;
            cancelNext = false;
            return cancel ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }

        /// <summary>An exception on the UI thread goes to Application.UnhandledException; unhandled, it ends the app.</summary>
        static void Failed(Exception e)
        {
            if (Application.Current != null && Application.Current.Handle(e))
            {
                return;
            }
            Crash = e;
            Print("app ended: " + e.GetType().Name + ": " + e.Message);
            End();
        }

        static void End()
        {
            Ended = true;
            if (dispatcher != null)
            {
                dispatcher.Stop();
            }
        }

        class DeviceError : Exception
        {
            public DeviceError(string message) : base(message)
            {
            }
        }

        static PhoneApplicationFrame Frame
        {
            get { return PhoneApplicationFrame.Last; }
        }

        static void Execute(string[] words, string line)
        {
            string verb = words[0];
            if (verb == "show")
            {
                Print(Describe());
            }
            else if (verb == "cancel")
            {
                cancelNext = true;
            }
            else if (verb == "back")
            {
                if (!Frame.BackKey())
                {
                    Print("app closed");
                    End();
                }
            }
            else if (verb == "bar")
            {
                string text = line.Trim().Substring(3).Trim();
                IApplicationBar bar = Frame.Page.ApplicationBar;
                ApplicationBarMenuItem item = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(b => b.Text == text);
                if (item == null)
                {
                    throw new DeviceError("no app bar entry " + text);
                }
                item.RaiseClick();
            }
            else if (verb == "tap" && words.Length > 2)
            {
                ItemsControl list = Find<ItemsControl>(words[1]);
                UIElement row = Row(list, words[2]);
                if (words.Length > 3)
                {
                    ButtonBase button = Shown(row).OfType<ButtonBase>().ElementAtOrDefault(int.Parse(words[3]));
                    if (button == null)
                    {
                        throw new DeviceError("no button " + words[3] + " in that row");
                    }
                    button.RaiseClick();
                    return;
                }
                if (list is Selector)
                {
                    ((Selector)list).SelectedIndex = list.containers.IndexOf(row);
                }
                UIElement content = row is ContentControl && ((ContentControl)row).Content is UIElement ? (UIElement)((ContentControl)row).Content : row;
                content.RaiseTap();
            }
            else if (verb == "tap" && words.Length == 2)
            {
                UIElement target = Find<UIElement>(words[1]);
                if (target is ButtonBase)
                {
                    ((ButtonBase)target).RaiseClick();
                }
                else
                {
                    target.RaiseTap();
                }
            }
            else if (verb == "select" && words.Length == 3)
            {
                Selector selector = Find<Selector>(words[1]);
                selector.SelectedIndex = int.Parse(words[2]);
            }
            else if (verb == "type" && words.Length >= 2)
            {
                TextBox box = Find<TextBox>(words[1]);
                string rest = line.TrimStart().Substring(4).TrimStart();
                string text = rest.Length > words[1].Length ? rest.Substring(words[1].Length + 1) : "";
                box.Text = text;
                box.RaiseTextInput(text);
            }
            else if (verb == "scroll" && words.Length == 2)
            {
                ListBox list = Find<ListBox>(words[1]);
                ScrollBar bar = list.scroller.vertical;
                bar.Maximum = list.containers.Count;
                bar.Value = bar.Maximum;
            }
            else if (verb == "pull" && words.Length == 2)
            {
                ListBox list = Find<ListBox>(words[1]);
                list.RaiseManipulationStarted();
                list.RaiseManipulationCompleted(200);
            }
            else if (verb == "swipe" && words.Length == 2)
            {
                Pivot pivot = Find<Pivot>(words[1]);
                pivot.RaiseManipulationStarted();
                if (pivot.Items.Count > 0)
                {
                    pivot.SelectedIndex = (pivot.SelectedIndex + 1) % pivot.Items.Count;
                }
                pivot.RaiseManipulationCompleted(0);
                Touch.Report(TouchAction.Up);
            }
            else
            {
                throw new DeviceError("unknown command; commands: " + Commands);
            }
        }

        static UIElement Row(ItemsControl list, string index)
        {
            int i = int.Parse(index);
            if (i < 0 || i >= list.containers.Count)
            {
                throw new DeviceError("the list has no row " + index);
            }
            return list.containers[i];
        }

        /// <summary>A shown element by its name, its text, or its type's name.</summary>
        static T Find<T>(string word) where T : UIElement
        {
            List<T> shown = Shown(Frame.Page).Concat(OpenPopups().SelectMany(p => Shown(p.Child))).OfType<T>().ToList();
            T found = shown.FirstOrDefault(e => (e as FrameworkElement)?.Name == word)
                ?? shown.FirstOrDefault(e => e is ContentControl && Text((e as ContentControl).Content) == word)
                ?? shown.FirstOrDefault(e => e.GetType().Name == word);
            if (found == null)
            {
                throw new DeviceError("nothing called " + word + " on the screen");
            }
            return found;
        }

        /// <summary>The element and its descendants that are on the screen: visible, and in a pivot only the selected item's content.</summary>
        static IEnumerable<UIElement> Shown(UIElement element)
        {
            if (element == null || element.Visibility == Visibility.Collapsed || element is Popup)
            {
                yield break;
            }
            yield return element;
            IEnumerable<UIElement> children = element.VisualChildren;
            Pivot pivot = element as Pivot;
            if (pivot != null)
            {
                children = pivot.SelectedIndex >= 0 && pivot.SelectedIndex < pivot.containers.Count ? new[] { pivot.containers[pivot.SelectedIndex] } : new UIElement[0];
            }
            foreach (UIElement child in children)
            {
                foreach (UIElement e in Shown(child))
                {
                    yield return e;
                }
            }
        }

        /// <summary>Open popups of this page, and those that belong to no page (toasts).</summary>
        static List<Popup> OpenPopups()
        {
            lock (Popup.Open)
            {
                return Popup.Open.Where(p => Root(p) == p || Root(p) == Frame).ToList();
            }
        }

        static UIElement Root(UIElement e)
        {
            while (e.parent != null)
            {
                e = e.parent;
            }
            return e;
        }

        static string Text(object content)
        {
            if (content is string)
            {
                return (string)content;
            }
            TextBlock block = content as TextBlock;
            return block == null ? null : block.Text;
        }

        static string Describe()
        {
            List<string> lines = new List<string>();
            PhoneApplicationPage page = Frame.Page;
            lines.Add("page " + (page.source == null ? page.GetType().Name : page.source.OriginalString));
            Describe(page, 0, lines);
            if (page.ApplicationBar != null && page.ApplicationBar.IsVisible)
            {
                lines.Add("app bar: " + string.Join(", ", page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => b.Text))
                    + (page.ApplicationBar.MenuItems.Count == 0 ? "" : " | menu: " + string.Join(", ", page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>().Select(b => b.Text))));
            }
            foreach (Popup popup in OpenPopups())
            {
                lines.Add("popup: " + RowText(popup.Child));
            }
            if (lastMessage != null)
            {
                lines.Add("last message: " + lastMessage);
                lastMessage = null;
            }
            return string.Join(Environment.NewLine, lines);
        }

        static void Describe(UIElement element, int depth, List<string> lines)
        {
            if (element == null || element.Visibility == Visibility.Collapsed || element is Popup || element is ScrollBar)
            {
                return;
            }
            string indent = new string(' ', depth * 2);
            Pivot pivot = element as Pivot;
            if (pivot != null)
            {
                lines.Add(indent + "pivot " + pivot.Name + ": " + string.Join(" | ", pivot.containers.Select((c, i) =>
                {
                    string header = Label(((PivotItem)c).Header) ?? "·";
                    return i == pivot.SelectedIndex ? "[" + header + "]" : header;
                })));
                if (pivot.SelectedIndex >= 0 && pivot.SelectedIndex < pivot.containers.Count)
                {
                    Describe((UIElement)((PivotItem)pivot.containers[pivot.SelectedIndex]).Content, depth + 1, lines);
                }
                return;
            }
            ItemsControl list = element as ItemsControl;
            if (list != null)
            {
                Selector selector = list as Selector;
                lines.Add(indent + "list " + list.Name + " (" + list.containers.Count + " rows):");
                for (int i = 0; i < list.containers.Count; i++)
                {
                    string mark = selector != null && selector.SelectedIndex == i ? "*" : " ";
                    lines.Add(indent + "  " + mark + i + ": " + RowText(list.containers[i]));
                }
                return;
            }
            string own = Own(element);
            if (own != null)
            {
                lines.Add(indent + own);
                if (element is ButtonBase || element is TextBlock)
                {
                    return;
                }
            }
            foreach (UIElement child in element.VisualChildren)
            {
                Describe(child, depth, lines);
            }
        }

        /// <summary>What one element shows by itself, or null.</summary>
        static string Own(UIElement element)
        {
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                return string.IsNullOrEmpty(block.Text) ? null : "text: " + Label(block);
            }
            ButtonBase button = element as ButtonBase;
            if (button != null)
            {
                return "button: " + (Label(button.Content) ?? button.Name ?? button.GetType().Name) + (button.IsEnabled ? "" : " (disabled)");
            }
            TextBox box = element as TextBox;
            if (box != null)
            {
                return "textbox " + box.Name + ": \"" + box.Text + "\"" + (box.IsEnabled ? "" : " (disabled)");
            }
            Image image = element as Image;
            if (image != null && image.Source is BitmapImage && ((BitmapImage)image.Source).UriSource != null)
            {
                string uri = ((BitmapImage)image.Source).UriSource.OriginalString;
                return "image " + uri.Substring(uri.LastIndexOf('/') + 1);
            }
            if (element is ProgressBar)
            {
                return "busy";
            }
            return null;
        }

        static string Label(object content)
        {
            TextBlock block = content as TextBlock;
            if (block != null)
            {
                SolidColorBrush brush = block.Foreground as SolidColorBrush;
                return block.Text + (brush == null ? "" : " [" + brush.Color + "]");
            }
            return content == null ? null : content.ToString();
        }

        /// <summary>The texts of a row (or a popup), joined.</summary>
        static string RowText(UIElement row)
        {
            return string.Join(" | ", Shown(row).Select(Own).Where(t => t != null)
                .Select(t => t.StartsWith("text: ") ? t.Substring(6) : t.StartsWith("button: ") ? "[" + t.Substring(8) + "]" : t));
        }
    }
}
