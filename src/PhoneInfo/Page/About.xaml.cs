/*
 * Shows the About page and opens a web address in the browser when its hyperlink is tapped,
 * ignoring repeat taps until the user leaves the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;


using Microsoft.Phone.Shell;
using Microsoft.Phone.Info;
using Microsoft.Phone.Tasks;

namespace PhoneInfo.Page
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set on the first tap and cleared in OnNavigatedFrom, so only one browser task starts per
        /// visit.
        /// </summary>
        bool isTaoHyperlink = false;
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            isTaoHyperlink = false;
            base.OnNavigatedFrom(e);
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            if (isTaoHyperlink)
            {
                return;
            }

            isTaoHyperlink = true;
            WebBrowserTask wbt = new WebBrowserTask();
            wbt.Uri = new Uri("http://www.wpapps.example", UriKind.Absolute);
            wbt.Show();

        }
    }
}
