/*
 * Runs the app's main pivot page. It loads each pivot item's list on first use, rotates a banner
 * pivot of ads on timers, shows one shared waiting popup while requests are pending, and navigates
 * to detail and classify pages on taps. Pivot selection and the app-bar toggles call CreateTimer,
 * which creates each data source once and binds it; on that first use it goes through
 * localStartDownload, which opens the popup and starts a delayed request whose result handler
 * later closes it. openPop and shutPop share popNumber and isTomstoning, so each open must be
 * matched by one shutPop. isNewPage, set in OnNavigatedTo, decides in MainPage_Loaded whether to
 * build the page from scratch or only restart the ad timers and re-show the panels hidden on
 * unload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MicroGrid.ElvatecBase;
using MicroGrid.BaseItem;
using PhoneInfo;
using System.ComponentModel;
using System.Threading;
using Microsoft.Phone.Info;
using System.Data.Linq;
using MicroGrid.NetWrorkRequest;
using PullDwonReflesh.Themes;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using Performance;
using Performace;


namespace MicroGrid
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region 全局变量 

        /// <summary>
        /// Timestamp from NetWrokRequest.GetTimestamp taken when the user last started dragging the
        /// ad pivot. The touch timer compares it with currentouchTime to decide when rotation may
        /// resume. Both are reset to 0 when an existing page is shown again.
        /// </summary>
        private long lastTouchTime;
        private long currentouchTime;


        private BoutiqueClassify boutiqueBase;
        /// <summary>
        /// True while the day-recommend list shows dayRecommendBase (pivot index 1). False once the
        /// app-bar toggle has switched it to dayRecommendPlayBase (index 5).
        /// </summary>
        private bool isdayRcomment = true;
        private DayRecommend dayRecommendBase;

        private dayRecommendPlay dayRecommendPlayBase;
        /// <summary>
        /// Same toggle for the classify list: true selects appClassifyBase (index 3) and false
        /// selects appClassifyPlayBase (index 4).
        /// </summary>
        private bool isappClassify = true;
        private AppClassify appClassifyBase;


        /// <summary>
        /// Rotates adsPitvot; null means rotation is stopped. It is disposed and nulled when a drag
        /// starts and on unload.
        /// </summary>
        private System.Threading.Timer adsChangeTimer;
        /// <summary>
        /// Polls about once a second and restarts adsChangeTimer after the ad pivot has been left
        /// alone long enough.
        /// </summary>
        private System.Threading.Timer adsCheckTouchChangeTimer;


        private AppClassifyPlay appClassifyPlayBase;

        /// <summary>
        /// Set from the navigation mode in OnNavigatedTo; only a New navigation runs the full
        /// initialisation in MainPage_Loaded.
        /// </summary>
        private bool isNewPage;


        #endregion

        #region 页面构造函数 
        public MainPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
            this.Unloaded += new RoutedEventHandler(MainPage_Unloaded);
        }
        #endregion

        #region 页面释放事件处理函数
        private void MainPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Marking the page as gone makes openPop, shutPop and the list selection handlers do
            // nothing until Loaded clears the flag. popNumber restarts from 0, so a count left
            // open cannot keep the popup up later.
            isTomstoning = true;
            popNumber = 0;

            // Unhooks the application-wide touch handler that adsPitvot_Loaded attached.
            System.Windows.Input.Touch.FrameReported -= new TouchFrameEventHandler(Touch_FrameReported);


            // Both timers are stopped so their callbacks no longer post work for a page that is
            // not shown. Loaded recreates them when boutique data exists.
            if (adsChangeTimer != null)
            {
                adsChangeTimer.Dispose();
                adsChangeTimer = null;

            }

            if (adsCheckTouchChangeTimer != null)
            {
                adsCheckTouchChangeTimer.Dispose();
                adsCheckTouchChangeTimer = null;
            }

            // The panels stay collapsed until MainPage_Loaded shows them again after a short
            // delay.
            this.recommendMain.Visibility = System.Windows.Visibility.Collapsed;
            this.appName.Visibility = System.Windows.Visibility.Collapsed;
            this.claassifyMain.Visibility = System.Windows.Visibility.Collapsed;
            this.boutiqueMain.Visibility = System.Windows.Visibility.Collapsed;
            this.appName.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region 页面加载函数

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            


            // Done before isTomstoning is cleared, so any SelectionChanged raised by resetting the
            // selection hits the early return in the handlers and does not navigate. The same item
            // can then be picked again later.
            dayRecommendList.SelectedIndex = -1;
            BoutiqueList.SelectedIndex = -1;
            appClassifyList.SelectedIndex = -1;
            // From here on the popup counter and navigation on selection are active again.
            isTomstoning = false;
            popNumber = 0;
            // The popup is closed explicitly because popNumber was just reset to 0.
            waitingPop.IsOpen = false;

            if (isNewPage)
            {
                
                // TiltEffect tilts only the types listed in TiltableItems, so Grid and Button are
                // added whenever a new page is built.
                Delay.LowProfileXmlLoader.IsEnabled = true;
                TiltEffect.TiltableItems.Add(typeof(Grid));
                TiltEffect.TiltableItems.Add(typeof(Button));
                  
                // Opens one popup count, which InitLoaclData closes after its delay.
                openPop();
                InitLoaclData();
               
        
            }
            else
            {
                // The ad timers are restarted only if the boutique data, and with it the ad pivot
                // content, was created earlier. The touch timestamps start again from 0.
                if (boutiqueBase != null)
                {

                    lastTouchTime = currentouchTime = 0;
                    CreateAdsPiovtTimer();
                    CreateAdsPivotTouchTimer();
                }

                // The 200 ms background sleep delays re-showing the panels. RunWorkerCompleted
                // runs on the UI thread, so the visibility changes can be made directly there.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler((s, args) =>
                {

                    Thread.Sleep(200);

                });
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, args) =>
                {
                    this.recommendMain.Visibility = System.Windows.Visibility.Visible;
                    this.appName.Visibility = System.Windows.Visibility.Visible;
                    this.claassifyMain.Visibility = System.Windows.Visibility.Visible;
                    this.boutiqueMain.Visibility = System.Windows.Visibility.Visible;
                    this.appName.Visibility = System.Windows.Visibility.Visible;
                });
                bw.RunWorkerAsync();

            }






        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// The pivot hands CreateTimer the list that the flags say is shown: the games (5 or 4)
        /// while isdayRcomment or isappClassify is false, else the item itself; item 0 loads nothing.
        /// </summary>
        private void MainPivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Example: item 1 with isdayRcomment false passes 5, item 3 with isappClassify false
            // passes 4, and item 2 passes 2.
            int index = ((Pivot)sender).SelectedIndex;
            CreateTimer(index == 1 && !isdayRcomment ? 5 : index == 3 && !isappClassify ? 4 : index);
        }

        private void NewList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

           
        }
        #endregion

        #region 异常处理函数集合
        /// <summary>
        /// Result handler for both day-recommend sources. A negative Result swaps the list for the
        /// dayRecommendResult placeholder; any other value shows the list. Both changes are posted
        /// to the dispatcher.
        /// </summary>
        private void dayRecommendHandleException(ReturenStorage resultobj)
        {


            int resultcode = resultobj.Result;
            if (resultcode < 0)
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.dayRecommendList.Visibility = Visibility.Collapsed;
                    this.dayRecommendResult.Visibility = Visibility.Visible;
                });
            else

                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.dayRecommendList.Visibility = Visibility.Visible;
                    this.dayRecommendResult.Visibility = Visibility.Collapsed;
                });




            // Balances the openPop made by localStartDownload for this request, whatever the
            // result.
            shutPop();

        }
        /// <summary>
        /// On failure, the boutique list and the ad pivot both give way to their result
        /// placeholders. On success, the ad pivot is shown, linked to its location view, and its
        /// rotation timers are started.
        /// </summary>
        private void BoutiqueHandleException(ReturenStorage resultobj)
        {
            

            int resultcode = resultobj.Result;


            if (resultcode < 0)
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    BoutiqueList.Visibility = Visibility.Collapsed;
                    this.BoutiqueResult.Visibility = Visibility.Visible;
                    this.PivotResult.Visibility = Visibility.Visible;
                    this.adsPitvot.Visibility = Visibility.Collapsed;
                    this.PivotLocationView.Visibility = Visibility.Collapsed;
                  
                });
            else
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {

                    this.PivotResult.Visibility = Visibility.Collapsed;
                    this.adsPitvot.Visibility = Visibility.Visible;
                    this.PivotLocationView.Visibility = Visibility.Visible;
                    // The location view gets the ad pivot as its source only when both controls
                    // exist.
                    if (PivotLocationView != null && adsPitvot != null)
                        PivotLocationView.Source = adsPitvot;
                   

                    // Both Create methods return early when their timer already exists, so
                    // repeated results start no extra timers.
                    CreateAdsPiovtTimer();

                    CreateAdsPivotTouchTimer();
                    
                });

            shutPop();

        }

        /// <summary>
        /// Handles only the ad part, in the same way as BoutiqueHandleException, and leaves
        /// BoutiqueList untouched.
        /// </summary>
        private void BoutiqueHeadHandleException(ReturenStorage resultobj)
        {


            int resultcode = resultobj.Result;


            if (resultcode < 0)
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {

                    this.PivotResult.Visibility = Visibility.Visible;
                    this.adsPitvot.Visibility = Visibility.Collapsed;
                    this.PivotLocationView.Visibility = Visibility.Collapsed;
                });
            else
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {

                    this.PivotResult.Visibility = Visibility.Collapsed;
                    this.adsPitvot.Visibility = Visibility.Visible;
                    this.PivotLocationView.Visibility = Visibility.Visible;
                    if (PivotLocationView != null && adsPitvot != null)
                        PivotLocationView.Source = adsPitvot;

                    CreateAdsPiovtTimer();
                    CreateAdsPivotTouchTimer();

                });

            shutPop();

        }
        /// <summary>
        /// Only a negative Result changes visibility here: the classify list is collapsed and
        /// appClassifyResult is shown. A success leaves both as they are.
        /// </summary>
        private void AppClassifyHandleException(ReturenStorage resultobj)
        {

            int resultcode = resultobj.Result;

            if (resultcode < 0)
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.appClassifyList.Visibility = Visibility.Collapsed;
                    this.appClassifyResult.Visibility = Visibility.Visible;
                });
            shutPop();

        }
        /// <summary>
        /// Unlike AppClassifyHandleException, a success here also shows the list and hides the
        /// placeholder, so the shared classify list becomes visible again after an earlier failure.
        /// </summary>
        private void AppClassifyPlayHandleException(ReturenStorage resultobj)
        {

            int resultcode = resultobj.Result;


            if (resultcode < 0)
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.appClassifyList.Visibility = Visibility.Collapsed;
                    this.appClassifyResult.Visibility = Visibility.Visible;

                });
            else
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    this.appClassifyList.Visibility = Visibility.Visible;
                    this.appClassifyResult.Visibility = Visibility.Collapsed;
                });


            shutPop();

        }
        #endregion

        #region //实现数据列表进度更新和加载下一页数据函数
        /// <summary>
        /// Only vertical scroll bars found in the list's visual tree are hooked for next-page
        /// loading.
        /// </summary>
        private void list_Loaded(object sender, RoutedEventArgs e)
        {

            // Collects every ScrollBar below the list in the visual tree through GlobalService.
            List<System.Windows.Controls.Primitives.ScrollBar> ls = GlobalService.GlobalSeviece.GetVisualChildCollection<System.Windows.Controls.Primitives.ScrollBar>(sender);
            foreach (System.Windows.Controls.Primitives.ScrollBar bar in ls)
            {
                if (bar.Orientation == System.Windows.Controls.Orientation.Vertical)
                {
                    bar.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Scorll_ValueChanged);
                }
            }
        }

        private void list_RefreshRequested(object sender, EventArgs e)
        {
            // Pull-down refresh is handed entirely to NetWrokRequest, together with the panel that
            // raised it.
            NetWrokRequest.RefreshPanel_RefreshRequested(sender);

        }

        private void Scorll_ValueChanged(object sender, RoutedEventArgs e)
        {
            
            // Each change of the vertical scroll value is forwarded to NetWrokRequest together
            // with its addNextPageResult member.
            NetWrokRequest.VerticalScrollBar_ValueChanged(sender, NetWrokRequest.addNextPageResult);
        }
        #endregion

        #region 底部图标按钮响应函数
       
        /// <summary>
        /// Each bottom button opens SpacialClassify with the query value defualtItem set to the
        /// button's own number, 0 to 4.
        /// </summary>
        private void Button_Click0(object sender, RoutedEventArgs e)
        {
            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=0";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));

        }

        private void Button_Click1(object sender, RoutedEventArgs e)
        {
            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=1";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));
        }

        private void Button_Click2(object sender, RoutedEventArgs e)
        {
            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=2";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));
        }

        private void Button_Click3(object sender, RoutedEventArgs e)
        {
            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=3";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));
        }

        private void Button_Click4(object sender, RoutedEventArgs e)
        {
            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=4";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));
        }
        #endregion

        #region 应用栏按钮响应函数
        /// <summary>
        /// Opens the same page and item as Button_Click4.
        /// </summary>
        private void AppbarPlay(object sender, EventArgs e)
        {

            String uri = "/Page/SpacialClassify.xaml";
            uri += "?defualtItem=4";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));

          

        }

        private void AppbarSearch(object sender, EventArgs e)
        {

            // The sender is cast so the handler can change the button's own icon and label.
            ApplicationBarIconButton aButton = sender as ApplicationBarIconButton;


            // On pivot item 3 the classify list is toggled. On any other item, including 0 and 2,
            // the day-recommend list is toggled.
            if (MainPivot.SelectedIndex == 3)
            {

                if (isappClassify)
                {
                    // Switches to the play source: the icon and text now offer the way back, and
                    // CreateTimer(4) binds appClassifyPlayBase, loading it on first use.
                    isappClassify = false;
                    aButton.IconUri = new Uri("/icons/icon_play.png", UriKind.Relative);
                    aButton.Text = "软件";
                    CreateTimer(4);
                }
                else
                {
                    isappClassify = true;
                    aButton.IconUri = new Uri("/icons/icon_game.png", UriKind.Relative);
                    aButton.Text = "游戏";
                    CreateTimer(3);
                }



            }
            else
            {

                // Same toggle for the day-recommend list, between indexes 5 and 1.
                // MainPivot_SelectionChanged reads this flag later, so returning to item 1 keeps
                // the chosen source.
                if (isdayRcomment)
                {
                    isdayRcomment = false;
                    aButton.IconUri = new Uri("/icons/icon_play.png", UriKind.Relative);
                    aButton.Text = "软件";
                    CreateTimer(5);
                }
                else
                {
                    isdayRcomment = true;
                    aButton.IconUri = new Uri("/icons/icon_game.png", UriKind.Relative);
                    aButton.Text = "游戏";
                    CreateTimer(1);
                }


            }



        }

        private void AppbarChange(object sender, EventArgs e)
        {
            GlobalService.GlobalSeviece.ChangeSkin();
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// Hooked application-wide in adsPitvot_Loaded. When a finger lifts over the ad pivot, the
        /// outer pivot, disabled in adsPitvot_ManipulationStarted, accepts input again.
        /// </summary>
        private void Touch_FrameReported(object sender, TouchFrameEventArgs e)
        {
            // Any exception while reading the touch point is swallowed, and hit testing stays as
            // it was.
            try
            {
                if (adsPitvot != null && e.GetPrimaryTouchPoint(adsPitvot).Action == System.Windows.Input.TouchAction.Up)
                {
                    MainPivot.IsHitTestVisible = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// While the ads are dragged, the outer pivot ignores input, so the gesture moves only the
        /// banner. Rotation stops and the drag time is stored; CreateAdsPivotTouchTimer restarts
        /// rotation once enough time has passed.
        /// </summary>
        private void adsPitvot_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            MainPivot.IsHitTestVisible = false;
            if (adsChangeTimer != null)
            {
                adsChangeTimer.Dispose();
                adsChangeTimer = null;

            }
            lastTouchTime = NetWrokRequest.GetTimestamp();
        }


        private void adsPitvot_Loaded(object sender, RoutedEventArgs ev)
        {
            System.Windows.Input.Touch.FrameReported += new TouchFrameEventHandler(Touch_FrameReported);


        }
        /// <summary>
        /// Back navigation and every other non-New mode count as a return to an already built page.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            if (e.NavigationMode == NavigationMode.New)
            {
                isNewPage = true;
            }
            else
            {
                isNewPage = false;
            }
        }

        #endregion

        #region 定时器操作

        /// <summary>
        /// Starts rotation only when none runs: the first step comes after 3000 ms, then every 3000
        /// ms. The callback runs on a thread-pool thread, so the index change is posted to the
        /// dispatcher. Example with 3 ads: index 2 becomes (2+1)%3 = 0. The Count check avoids a
        /// modulo by zero on an empty pivot.
        /// </summary>
        private void CreateAdsPiovtTimer()
        {
            //广告位轮循
            if (adsChangeTimer == null)
                adsChangeTimer = new System.Threading.Timer((a) =>
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (adsPitvot.Items.Count > 0)
                            adsPitvot.SelectedIndex = (adsPitvot.SelectedIndex + 1) % adsPitvot.Items.Count;
                    });
                }, null, 3000, 3000);
        }
       
        /// <summary>
        /// Starts after 3000 ms and then checks every 1000 ms. If the gap since the last drag
        /// exceeds 500*10 = 5000 in GetTimestamp units and no rotation timer exists, it creates one
        /// that steps the ads every 2000 ms. Example: a drag at 10000 checked at 15500 gives 5500
        /// &gt; 5000 and restarts rotation; checked at 14000, the gap of 4000 waits for a later
        /// tick.
        /// </summary>
        private void CreateAdsPivotTouchTimer()
        {


            if (adsCheckTouchChangeTimer == null)
                adsCheckTouchChangeTimer = new System.Threading.Timer((a) =>
                {
                    currentouchTime = NetWrokRequest.GetTimestamp();
                    if ((currentouchTime - lastTouchTime) > (500*10) && adsChangeTimer == null)
                    {

                        adsChangeTimer = new System.Threading.Timer((o) =>
                        {
                            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
                            {
                                if (adsPitvot.Items.Count > 0)
                                    adsPitvot.SelectedIndex = (adsPitvot.SelectedIndex + 1) % adsPitvot.Items.Count;
                            });

                        }, null, 2000, 2000);
                    
                    }

                }, null, 3000, 1000);

        }
        #endregion

        #region 新页面初始化函数
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitLoaclData()
        {
            // Waits 500 ms in the background; then, on the UI thread, it closes the popup count
            // opened in MainPage_Loaded and shows the Classify element.
            BackgroundWorker bw = new BackgroundWorker();

            //替代线程的睡眠模式

            bw.DoWork += new DoWorkEventHandler((s, args) =>
            {

                Thread.Sleep(500);

            });
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, args) =>
            {
                shutPop();
                this.Classify.Visibility = Visibility.Visible;

            });
            // Kick off the asynchronous operation
            bw.RunWorkerAsync();

        }
        #endregion

        #region 页面刷新pop类
        /// <summary>
        /// Starts true, so nothing opens the popup or navigates on selection before the first
        /// Loaded.
        /// </summary>
        private bool isTomstoning = true;
        /// <summary>
        /// Number of pending waits; the popup is open while this is above zero.
        /// </summary>
        private int popNumber = 0;
        /// <summary>
        /// Called on the UI thread. The first pending wait opens the popup, and later ones only add
        /// to the count. Example: two requests give 2.
        /// </summary>
        private void openPop()
        {
            if (isTomstoning)
                return;
            if (popNumber == 0)
            {
                waitingPop.IsOpen = true;
                popNumber++;
            }
            else
                popNumber++;
        }

        /// <summary>
        /// Posts its work to the dispatcher, so it can be called from background callbacks. It
        /// decrements without going below zero and closes the popup when the count reaches zero.
        /// Example: from 2, the first call leaves 1 with the popup open and the second closes it.
        /// Nothing happens while the page is unloaded.
        /// </summary>
        private void shutPop()
        {
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (isTomstoning)
                    return;
                if (popNumber == 0)
                    return;
                else
                    popNumber--;
                if (popNumber == 0)
                {
                    if (waitingPop.IsOpen == true)
                        waitingPop.IsOpen = false;
                }
            });


        }

        #endregion

        #region 页面数据创建函数
        /// <summary>
        /// Binds the list for a pivot index, creating and downloading its source on first use and
        /// reusing it later. Indexes 1 and 5 share dayRecommendList, and 3 and 4 share
        /// appClassifyList, so the rebinding in the else branches is what shows the other set after
        /// a toggle. Negative indexes and 0 do nothing.
        /// </summary>
        private void CreateTimer(int pivotIndex)
        {

            if (pivotIndex < 0)
                return;


            switch (pivotIndex)
            {
                case 1:

                    if (dayRecommendBase == null)
                    {
                        dayRecommendBase = new DayRecommend();
                        this.dayRecommendList.DataContext = dayRecommendBase;
                        localStartDownload(dayRecommendBase, 1, dayRecommendHandleException, 1);
                    }
                    else
                    {
                        this.dayRecommendList.DataContext = dayRecommendBase;
                    }
                    break;

                case 2:
                    // Boutique data feeds both the list area and the ad pivot. Once created it
                    // stays bound, so this case has no rebinding branch.
                    if (boutiqueBase == null)
                    {
                        boutiqueBase = new BoutiqueClassify();

                        this.boutiqueMain.DataContext = boutiqueBase;
                        this.adsPitvot.DataContext = boutiqueBase;
                        localStartDownload(boutiqueBase, 1, BoutiqueHandleException, 1);
                    }

                    break;

                case 3:

                    if (appClassifyBase == null)
                    {
                        appClassifyBase = new AppClassify();

                        this.appClassifyList.DataContext = appClassifyBase;
                        localStartDownload(appClassifyBase, 1, AppClassifyHandleException, 1);
                    }
                    else
                    {
                        this.appClassifyList.DataContext = appClassifyBase;
                    }
                    break;
                case 4:

                    if (appClassifyPlayBase == null)
                    {
                        appClassifyPlayBase = new AppClassifyPlay();

                        this.appClassifyList.DataContext = appClassifyPlayBase;
                        localStartDownload(appClassifyPlayBase, 1, AppClassifyPlayHandleException, 1);
                    }
                    else
                    {
                        this.appClassifyList.DataContext = appClassifyPlayBase;
                    }

                    break;
                case 5:
                    if (dayRecommendPlayBase == null)
                    {
                        dayRecommendPlayBase = new dayRecommendPlay();
                        this.dayRecommendList.DataContext = dayRecommendPlayBase;
                        localStartDownload(dayRecommendPlayBase, 1, dayRecommendHandleException, 1);
                    }
                    else
                    {
                        this.dayRecommendList.DataContext = dayRecommendPlayBase;
                    }
                    break;

            }

        }


        #region broadgress 类型的一次数据请求首发封装
        /// <summary>
        /// Opens a popup count now, waits 2000 ms on a background thread, then calls
        /// NetWrokRequest.StartDowload on the UI thread with the given source, type, result handler
        /// and p. Each handler passed in from this file calls shutPop once, which closes that
        /// count.
        /// </summary>
        private void localStartDownload(Performance.ElvatecBase<Performance.ElvatecBaseItem> ring, int type, Performace.HandleException reultDelegete, int p, object storage = null)
        {
            openPop();

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler((s, args) =>
            {


                Thread.Sleep(2000);


            });
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, args) =>
            {
                NetWrokRequest.StartDowload(ring, type, reultDelegete, p);

            });
            // Kick off the asynchronous operation
            bw.RunWorkerAsync();

        }

        #endregion

        #endregion



        /// <summary>
        /// Ignored while the page is unloaded. The selected item's AppID becomes the appid query
        /// value for DetailSoft.
        /// </summary>
        private void dayRecommendList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isTomstoning)
                return;

            dayRecommentItem playItem = dayRecommendList.SelectedItem as dayRecommentItem;

            string parameter = "/Page/DetailSoft.xaml?appid="+playItem.AppID;
            NavigationService.Navigate(new System.Uri(parameter, System.UriKind.Relative));
        }



        /// <summary>
        /// The back key asks for confirmation. Cancel sets e.Cancel, so the app stays on this page;
        /// OK leaves the event uncancelled and passes it to the base handling.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            

            if (MessageBox.Show("是否退出微格应用汇", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                base.OnBackKeyPress(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Navigates only for a real AppClassifyItem selection. The name is escaped for the query
        /// string, while the id and the big icon are appended as they are.
        /// </summary>
        private void BoutiqueList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isTomstoning)
                return;

            ListBox aListbox = sender as ListBox;

            if (aListbox == null || aListbox.SelectedItem == null)
                return;
            AppClassifyItem selectItem = aListbox.SelectedItem as AppClassifyItem;

            if (selectItem == null)
                return;


            String targetUri = "/Page/BoutiqueClaasify.xaml?classifyId=" + selectItem.Boutiqueid;
            targetUri += "&classifyName=" + Uri.EscapeDataString(selectItem.AppName);
            targetUri += "&classifyImage=" + selectItem.bigicon;
            NavigationService.Navigate(new System.Uri(targetUri, System.UriKind.Relative));


        }

        /// <summary>
        /// Same checks as BoutiqueList_SelectionChanged, but it opens AppsClassify with ClassifyId
        /// and no image.
        /// </summary>
        private void appClassifyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isTomstoning)
                return;
            ListBox aListbox = sender as ListBox;

            if (aListbox == null || aListbox.SelectedItem == null)
                return;
            AppClassifyItem selectItem = aListbox.SelectedItem as AppClassifyItem;

            if (selectItem == null)
                return;
            String targetUri = "/Page/AppsClassify.xaml?classifyId=" + selectItem.ClassifyId;
            targetUri += "&classifyName=" + Uri.EscapeDataString(selectItem.AppName);
            NavigationService.Navigate(new System.Uri(targetUri, System.UriKind.Relative));
        }

        private void AppbarAbout(object sender, EventArgs e)
        {

            String uri = "/Page/About.xaml?";
            NavigationService.Navigate(new Uri(uri, UriKind.Relative));

        }

        /// <summary>
        /// A tap on the banner opens the boutique page for the ad currently shown. If building the
        /// link or navigating throws, a toast is shown instead of letting the exception escape.
        /// </summary>
        private void Grid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            AppClassifyItem selectItem = adsPitvot.SelectedItem as AppClassifyItem;

            if (selectItem == null)
                return;
            try
            {
                String targetUri = "/Page/BoutiqueClaasify.xaml?classifyId=" + selectItem.Boutiqueid;
                targetUri += "&classifyName=" + selectItem.AppName;
                targetUri += "&classifyImage=" + selectItem.bigicon;
                NavigationService.Navigate(new System.Uri(targetUri, System.UriKind.Relative));
            }
            catch (Exception)
            {

                ToastPrompt atoast = new ToastPrompt { Message = "很抱歉，发生了一点小错误，请您稍后再试!" };
                atoast.Show();

            }
        }
 

    }
}
