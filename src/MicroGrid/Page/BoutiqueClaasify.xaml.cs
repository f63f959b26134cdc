/*
 * Code-behind for a page that lists the apps of one boutique and lets the user open each app's web
 * link, marketplace entry or detail page. On a new navigation, Loaded reads classifyId,
 * classifyName and classifyImage from the query string. It then binds a DetailBoutiqueClassify
 * source to the list and starts the first download after a two-second delay through
 * NetWrokRequest. A counted waiting popup covers that download, scroll-bar movement drives
 * next-page loads, and the refresh panel reloads. Unloaded and Loaded cooperate through
 * isTomstoning and isNewPage, so a page reached by back navigation keeps its data and only shows
 * its scroll view again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Performace;
using System.Threading;
using System.Windows.Input;
using Delay;
using MicroGrid.ElvatecBase.DetailBoutiqueClassify;
using MicroGrid.NetWrorkRequest;

namespace MicroGrid.Page
{
    public partial class BoutiqueClaasify : PhoneApplicationPage
    {
        /// <summary>
        /// Number of downloads holding the waiting popup open; openPop increments it, and shutPop
        /// decrements it and closes the popup at 0.
        /// </summary>
        int popNumber = 0;         
        /// <summary>
        /// Set while the page is unloaded; openPop, shutPop and the selection handler then do
        /// nothing.
        /// </summary>
        bool isTomstoning = false;
        DetailBoutiqueClassify boutiqueBase = null;
        String _classifyName;
        String _classifyId;
        String _classifyImageurl;
        //MarketplaceShow
        private bool isMarketplaceShow = false;
        /// <summary>
        /// Set in OnNavigatedTo and OnNavigatedFrom; true after a New navigation, which makes
        /// Loaded read the query string and start a fresh download.
        /// </summary>
        private bool isNewPage = false;
        public BoutiqueClaasify()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(BoutiqueClaasify_Loaded);
            this.Unloaded += new RoutedEventHandler(BoutiqueClaasify_Unloaded);
        }

        void BoutiqueClaasify_Unloaded(object sender, RoutedEventArgs e)
        {
            popNumber = 0;
            isTomstoning = true;
            // The scroll view stays hidden until Loaded shows it again on a non-new return.
            scroollMain.Visibility = Visibility.Collapsed;
        }
        void BoutiqueClaasify_Loaded(object sender, RoutedEventArgs e)
        {
            // Resetting the count while closing the popup makes any shutPop still queued from an
            // earlier download return at 0 without touching the popup.
            popNumber = 0;
            waitingPop.IsOpen = false;
            // Clearing the selection lets the same app be tapped again after coming back from
            // DetailSoft.
            boutiqueList.SelectedIndex = -1;
            isTomstoning = false;
            if (isNewPage)
            {
                IDictionary<string, string> para = NavigationContext.QueryString;
                if (para.ContainsKey("classifyId"))
                {
                    _classifyId = para["classifyId"];
                    CreateTime();
                }
                if (para.ContainsKey("classifyName"))
                {
                    _classifyName = para["classifyName"];
                    pivotItemHeaderClaassify.Text = _classifyName;
                }
                if (para.ContainsKey("classifyImage"))
                {
                    _classifyImageurl = para["classifyImage"];
                    // new Uri(string) accepts only an absolute address, so classifyImage must be a
                    // full URL.
                    headImage.SetValue(LowProfileImageLoader.UriSourceProperty, new Uri(_classifyImageurl));
                }
            }
            else
            {
                // On a return the existing data is kept. The scroll view is shown again 200 ms
                // later, on the UI thread, because RunWorkerCompleted runs on the thread that
                // started the worker.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (s, args) =>
                {
                    Thread.Sleep(200);
                };
                worker.RunWorkerCompleted += (s, args) =>
                {
                    scroollMain.Visibility = Visibility.Visible;
                };
                worker.RunWorkerAsync();
            }          
        }      
        /// <summary>
        /// Callback given to NetWrokRequest for the first page. A negative Result swaps the list
        /// for the boutiqueResult panel on the UI thread, and every call releases one popup count.
        /// </summary>
        void HandleException(ReturenStorage resultobj)
        {
            int result = resultobj.Result;
            if (result < 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    // 显示无网络界面
                    boutiqueList.Visibility = Visibility.Collapsed;
                    boutiqueResult.Visibility = Visibility.Visible;

                });
            }
            shutPop();
        }
        /// <summary>
        /// 创建新的item
        /// </summary>
        void CreateTime()
        {
            // The list is bound to the new source before page 1 is requested with type 1.
            boutiqueBase = new DetailBoutiqueClassify();
            boutiqueBase.BoutiqueId = _classifyId;
            this.boutiqueList.DataContext = boutiqueBase;
            localStartDownload(boutiqueBase, 1, new Performace.HandleException(HandleException), 1);
        }

        /// <summary>
        /// Takes one popup count at once, then waits two seconds on a worker thread before calling
        /// StartDowload from RunWorkerCompleted. The result goes to reultDelegete, which on this
        /// page is HandleException and releases that count.
        /// </summary>
        void localStartDownload(Performance.ElvatecBase<Performance.ElvatecBaseItem> ring, int type, Performace.HandleException reultDelegete, int p, object storage = null)
        {
            openPop();
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, args) =>
            {
                Thread.Sleep(2000);
            };
            worker.RunWorkerCompleted += (s, args) =>
            {
                NetWrokRequest.StartDowload(ring, type, reultDelegete, p, null);
            };
            worker.RunWorkerAsync();
        }


        //处理下拉刷新
        private void list_Loaded(object sender, RoutedEventArgs e)
        {
            // Each vertical ScrollBar found in the list's visual tree gets Scorll_ValueChanged, so
            // scrolling drives next-page loading.
            List<System.Windows.Controls.Primitives.ScrollBar> scrollBars = MicroGrid.GlobalService.GlobalSeviece.GetVisualChildCollection<System.Windows.Controls.Primitives.ScrollBar>(sender);
            foreach (System.Windows.Controls.Primitives.ScrollBar sc in scrollBars)
            {
                if (sc.Orientation == System.Windows.Controls.Orientation.Vertical)
                {
                    sc.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Scorll_ValueChanged);
                }
            }
        }
        private void list_RefreshRequested(object sender, EventArgs e)
        {
            NetWrokRequest.RefreshPanel_RefreshRequested(sender);
        }
        //下载下一页
        void Scorll_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Next-page results go to NetWrokRequest.addNextPageResult, not to this page's
            // HandleException.
            NetWrokRequest.VerticalScrollBar_ValueChanged(sender, new Performace.HandleException(NetWrokRequest.addNextPageResult));
        }
        //处理程序的生命周期函数
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Only New navigations trigger a fresh download in Loaded; back and forward returns
            // keep the current list.
            if (e.NavigationMode == NavigationMode.New)
            {
                isNewPage = true;
            }
            else
            {
                isNewPage = false;
            }
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (e.NavigationMode == NavigationMode.New)
            {
                // A button that opened a task leaves the page by a new navigation, which clears
                // the marketplace flag; until then the two buttons ignore taps.
                isMarketplaceShow = false;
                isNewPage = true;
            }
            else
            {
                isNewPage = false;
            }
        }


        private void openPop()
        {
            if (isTomstoning)
            {
                return;
            }
            // Example: two downloads take the count 0 → 1, which shows the popup, then 1 → 2. The
            // first shutPop brings it to 1 and the popup stays; the second brings it to 0 and the
            // popup closes.
            if (popNumber == 0)
            {
                waitingPop.IsOpen = true;
                popNumber++;
            }
            else
            {
                popNumber++;
            }

        }
        private void shutPop()
        {
            // Queued to the UI thread, where openPop and Loaded also change popNumber, so the
            // count is only changed on one thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (isTomstoning)
                {
                    return;
                }
                if (popNumber == 0)
                {
                    return;
                }
                else
                {
                    popNumber--;
                }
                if (popNumber == 0)
                {
                    if (waitingPop.IsOpen)
                    {
                        waitingPop.IsOpen = false;
                    }
                }
            });
        }

        private void AppbarPlay(object sender, EventArgs e)
        {

            string nextPagePram = "/Page/SpacialClassify.xaml";
            nextPagePram += "?defualtItem=3";
            this.NavigationService.Navigate(new Uri(nextPagePram, UriKind.Relative));
        }

        private void Button_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (isMarketplaceShow)
            {
                return;
            }
            // The flag is set before the Tag is checked; it is cleared in OnNavigatedFrom, or at
            // once when nothing is opened.
            isMarketplaceShow = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                // The Tag must hold an absolute address, since the Uri is built with
                // UriKind.Absolute.
                string localUrl = btn.Tag as string;
                if (localUrl != null && localUrl.Length != 0)
                {
                    WebBrowserTask webBrowser = new WebBrowserTask { Uri = new Uri(localUrl, UriKind.Absolute) };
                    webBrowser.Show();
                    return;
                }
            }
            isMarketplaceShow = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (isMarketplaceShow)
            {
                return;
            }
            isMarketplaceShow = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                string zuneUri = btn.Tag as string;
                // Only a Tag of exactly 36 characters whose ninth character is a hyphen is passed
                // on as the marketplace content id. Anything else resets the flag and shows an
                // error box.
                if (zuneUri != null && zuneUri.Length != 0 && zuneUri.Length == 36 && zuneUri.Substring(8, 1) == "-")
                {
                    MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask { ContentIdentifier = zuneUri, ContentType = MarketplaceContentType.Applications };
                    marketplaceDetailTask.Show();
                    return;
                }
            }
            isMarketplaceShow = false;
            MessageBox.Show("zuneID有错误！");
        }

        private void boutiqueList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (isTomstoning)
            {
                return;
            }
            if ((sender as ListBox) == null)
            {
                return;
            }
            // A null selection, such as the one caused by the reset in Loaded, is ignored; a
            // dayRecommentItem navigates to DetailSoft with its AppID.
            MicroGrid.BaseItem.dayRecommentItem selectedItem = (sender as ListBox).SelectedItem as MicroGrid.BaseItem.dayRecommentItem;
            if (selectedItem == null)
            {
                return;
            }
            string appClassifyParam = "/Page/DetailSoft.xaml?appid=" + selectedItem.AppID;
            this.NavigationService.Navigate(new Uri(appClassifyParam, UriKind.Relative));
        }
    }
}
