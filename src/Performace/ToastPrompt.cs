using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Performace
{
    /// <summary>
    /// A message in a popup that closes itself after three seconds. Show must be called on the UI
    /// thread.
    /// </summary>
    public class ToastPrompt
    {
        public string Message { get; set; }

        public void Show()
        {
            Popup toast = new Popup();
            toast.Child = new TextBlock { Text = Message };
            toast.IsOpen = true;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, args) =>
            {
                Thread.Sleep(3000);
            };
            bw.RunWorkerCompleted += (s, args) =>
            {
                toast.IsOpen = false;
            };
            bw.RunWorkerAsync();
        }
    }
}
