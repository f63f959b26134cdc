/*
 * A Windows Phone page hosts a Pivot of five lists (install, play, free, wellcome, search), and
 * each list fetches its data through NetWrokRequest only the first time its pivot item is shown.
 * Loading and pivot changes go through CreateFirstTimer, then CreateTimer, then
 * localStartDownload, and each list's HandleException callback ends the chain. A shared waiting
 * popup is reference-counted by popNumber through openPop and shutPop. The isTomstoning,
 * pageLoaded and isNewPage flags are set by the load, unload and navigation events, and they
 * decide whether popups open, whether selections navigate and whether the grids are hidden or
 * shown again. Selecting a list row opens DetailSoft.xaml with that item's AppID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MicroGrid.ElvatecBase;
using Performace;
using MicroGrid.BaseItem;
using Performance;
using MicroGrid.ElvatecBase.SubjectClassify;
using PullDwonReflesh.Themes;
using MicroGrid.GlobalService;
using MicroGrid.NetWrorkRequest;
using System.ComponentModel;
using System.Threading;
using MicroGrid.ElvatecBase.Classify;

//专题、分类包含页
namespace MicroGrid.Page {
    public partial class SpacialClassify : PhoneApplicationPage {
        /// <summary>
        /// Pivot index to show on a new navigation. It stays 0 (the first item) unless the
        /// defualtItem query value replaces it.
        /// </summary>
        int panaramaIntex = 0;
        installElvatecBase installBase;//分类的基类
        PlayBase playBase;
        wellcomeElvatecBase wellcomeBase;
        freeElvatecBase freeBase;
        searchElvatecBase searchBase;
        /// <summary>
        /// Number of openPop calls not yet matched by shutPop. The popup is open while this is
        /// above zero, and Unloaded resets it to 0.
        /// </summary>
        int popNumber = 0;

        /// <summary>
        /// Set true only at the end of SpacialClassify_Loaded, so pivot selection changes made
        /// during loading do not start a second load.
        /// </summary>
        bool pageLoaded = false;
        /// <summary>
        /// Starts true and is true whenever the page is not loaded. While it is true, openPop and
        /// shutPop do nothing and the list SelectionChanged handlers return without navigating.
        /// </summary>
        bool isTomstoning = true;

        /// <summary>
        /// Set from the NavigationMode in OnNavigatedTo and OnNavigatedFrom. It is true for a New
        /// navigation and false otherwise, such as Back.
        /// </summary>
        bool isNewPage = false;//判断是否是新页面
        #region 页面构造函数
        /// <summary>
        /// The Loaded and Unloaded handlers are attached here rather than in XAML, so they run each
        /// time the page enters or leaves the visual tree, including on return from another page.
        /// </summary>
        public SpacialClassify() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SpacialClassify_Loaded);
            this.Unloaded += SpacialClassify_Unloaded;
        }
        #endregion

        /// <summary>
        /// Marks the page as unloaded. When the page is left by a New navigation, all five grids
        /// are hidden, and SpacialClassify_Loaded shows them again on return.
        /// </summary>
        void SpacialClassify_Unloaded(object sender, RoutedEventArgs e) {
            isTomstoning = true;
            popNumber = 0;
            pageLoaded = false;
            if (isNewPage) {
                installGrid.Visibility = Visibility.Collapsed;
                playGrid.Visibility = Visibility.Collapsed;
                zuneFreeGrid.Visibility = Visibility.Collapsed;
                wellcomeGrid.Visibility = Visibility.Collapsed;
                searchGrid.Visibility = Visibility.Collapsed;
            }
        }

        #region 加载滑动时的委托
        //列表加载的时候执行事件
        private void list_Loaded(object sender, RoutedEventArgs e) {
            // Attaches Scorll_ValueChanged to every vertical ScrollBar found inside the list's
            // visual tree. This runs each time the list raises Loaded.
            var rs = GlobalSeviece.GetVisualChildCollection<ScrollBar>(sender);
            foreach (var item in rs) {
                if (item.Orientation == Orientation.Vertical) {
                    item.ValueChanged += Scorll_ValueChanged;
                }
            }
        }

        //刷新的委托
        private void list_RefreshRequested(object sender, EventArgs e) {
            // Passes the refresh panel that raised the event straight to NetWrokRequest.
            NetWrokRequest.RefreshPanel_RefreshRequested(sender);
        }

        //垂直滑动条滑动时的委托
        void Scorll_ValueChanged(object sender, RoutedEventArgs e) {
            // Forwards the scrollbar and NetWrokRequest.addNextPageResult to
            // NetWrokRequest.VerticalScrollBar_ValueChanged.
            NetWrokRequest.VerticalScrollBar_ValueChanged(sender, NetWrokRequest.addNextPageResult);
        }
        #endregion

        #region 异常处理返回
        //处理分类返回结果
        private void installHandleException(ReturenStorage resultobj) {
            // A negative Result hides the install list and shows installResult in its place. The
            // UI change goes through the Dispatcher so it runs on the UI thread.
            if (resultobj.Result < 0) {
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    installList.Visibility = Visibility.Collapsed;
                    installResult.Visibility = Visibility.Visible;
                });
            }else{
                Deployment.Current.Dispatcher.BeginInvoke(()=>{});
            }
            // Balances the openPop made in localStartDownload. This is called for both failing and
            // succeeding results.
            shutPop();
        }

        //处理专题返回结果
        private void playHandleException(ReturenStorage resultobj) {
            // Same pattern as installHandleException, applied to playList and playResult.
            if (resultobj.Result < 0) {
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    playList.Visibility = Visibility.Collapsed;
                    playResult.Visibility = Visibility.Visible;
                });
            } else {
                Deployment.Current.Dispatcher.BeginInvoke(() => { });
            }
            shutPop();
        }

        //处理精品推荐的返回结果
        private void wellcomeHandleException(ReturenStorage resultobj) {
            // Same pattern, applied to wellcomeList and wellcomeResult.
            if (resultobj.Result < 0) {
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    wellcomeList.Visibility = Visibility.Collapsed;
                    wellcomeResult.Visibility = Visibility.Visible;
                });
            } else {
                Deployment.Current.Dispatcher.BeginInvoke(() => { });
            }
            shutPop();
        }

        //处理免费软件返回结果
        private void zuneFreeeHandleException(ReturenStorage resultobj) {
            // Same pattern, applied to zuneFreeList and zuneFreeResult.
            if (resultobj.Result < 0) {
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    zuneFreeList.Visibility = Visibility.Collapsed;
                    zuneFreeResult.Visibility = Visibility.Visible;
                });
            } else {
                Deployment.Current.Dispatcher.BeginInvoke(() =>{ });
            }
            shutPop();
        }

        //处理搜索服务器返回的结果
        private void searchHandleException(ReturenStorage resultobj) {
            if (resultobj.Result < 0) {
                Deployment.Current.Dispatcher.BeginInvoke(() => {
                    // The controls are null-checked here, unlike in the other handlers. The search
                    // box was disabled by searchKeyWord_TextInput and is enabled again on this
                    // failure path.
                    if (this.searchList != null && this.searchResult != null) {
                        this.searchList.Visibility = Visibility.Collapsed;
                        this.searchResult.Visibility = Visibility.Visible;
                        if (this.searchKeyWord != null) {
                            if (!this.searchKeyWord.IsEnabled) {
                                this.searchKeyWord.IsEnabled = true;
                            }
                        }
                    }
                });
            } else {
                // On a non-negative Result, only the search box is enabled again, so another
                // search can be typed.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (this.searchKeyWord != null) {
                        if (!this.searchKeyWord.IsEnabled) {
                            this.searchKeyWord.IsEnabled = true;
                        }
                    }
                });
            }
            shutPop();
        }
        #endregion

        #region 创建请求
        //创建计时器
        private void CreateTimer(int index) {
            // Maps pivot index to list: 0 is install, 1 is play, 2 is free and 3 is wellcome.
            // Index 4 (search) has no case, so showing it starts no download. Each base object is
            // created once, and its DataContext is set before the download starts. Returning to an
            // already-loaded pivot item matches no null check and does nothing.
            switch (index) {
                case 0:
                    if (installBase == null) {
                        installBase = new installElvatecBase();
                        installGrid.DataContext = installBase;
                        localStartDownload(installBase, 1, installHandleException, 1);
                    }
                    break;
                case 1:
                    if (playBase == null) {
                        playBase = new PlayBase();
                        playList.DataContext = playBase;
                        localStartDownload(playBase, 1, playHandleException, 1);
                    }
                    break;
                case 2:
                    if (freeBase == null) {
                        freeBase = new freeElvatecBase();
                        zuneFreeGrid.DataContext = freeBase;
                        localStartDownload(freeBase, 1, zuneFreeeHandleException, 1);
                    }
                    break;
                case 3:
                    if (wellcomeBase == null) {
                        wellcomeBase = new wellcomeElvatecBase();
                        wellcomeGrid.DataContext = wellcomeBase;
                        localStartDownload(wellcomeBase, 1, wellcomeHandleException, 1);
                    }
                    break;
            }
        }

        //第一次加载
        private void CreateFirstTimer(int index) {
            // The popup count goes up here and comes down again in RunWorkerCompleted. For a
            // list's first load the count moves 0 to 1 (popup opens), then to 2 in
            // localStartDownload, then to 1 via this shutPop, and finally to 0 in the list's
            // HandleException, which closes the popup.
            openPop();
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s,args)=>{
                Thread.Sleep(200);
            };
            bw.RunWorkerCompleted += (s,args)=>{
                // RunWorkerCompleted of a BackgroundWorker started on the UI thread runs back on
                // the UI thread, so CreateTimer can touch controls here after the 200 ms delay.
                CreateTimer(index);
                shutPop();
            };
            bw.RunWorkerAsync();
        }

        //发送下载请求
        private void localStartDownload(ElvatecBase<ElvatecBaseItem> ring, int type,HandleException reultDelegete,int p, object storage = null) {
            // Opens, or adds to, the waiting popup. The matching shutPop is made by the
            // HandleException delegate passed on to StartDowload.
            openPop();
            BackgroundWorker localStartBw = new BackgroundWorker();
            localStartBw.DoWork += (s, args) => {
                Thread.Sleep(1000);
            };
            localStartBw.RunWorkerCompleted += (s, args) => {
                // Runs about one second after the call, on the completion side of the worker. The
                // storage argument is not forwarded; null is passed instead.
                NetWrokRequest.StartDowload(ring, type, reultDelegete, p, null);
            };
            localStartBw.RunWorkerAsync();
        }
        #endregion

        #region 菜单栏点击事件
        //搜索菜单点击事件
        private void AppbarSearch(object sender, EventArgs e) {
            // Despite the handler's name, this opens About.xaml.
            string url = "/Page/About.xaml?";
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //专辑菜单点击事件
        private void AppbarPlay(object sender, EventArgs e) {
            if (this.SpacialClassifyPivot != null) {
                // Switches to pivot item 4, which holds the search grid. This raises
                // SpacialClassifyPivot_SelectionChanged.
                this.SpacialClassifyPivot.SelectedIndex = 4;
            }
        }

        //换肤菜单点击时间
        private void AppbarChange(object sender, EventArgs e) {
            // Delegates skin switching to GlobalSeviece.
            GlobalSeviece.ChangeSkin();
        }
        #endregion

        #region 输入关键字搜索的事件
        //搜索按钮被敲击是发生
        private void searchKeyWord_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            // Only a TextBox sender is handled; any other sender is ignored.
            var obj = sender as TextBox;
            if (obj == null) {
                return;
            }
            string keyword = obj.Text;
            // The text is checked for emptiness before trimming, and checked again after. For
            // example, "  " passes this check, disables the box, trims to length 0, and then
            // re-enables the box with the second message.
            if (keyword == null || keyword.Length == 0) {
                MessageBox.Show("关键字不能为空");
                return;
            }
            // The box stays disabled until searchHandleException runs for this request.
            obj.IsEnabled = false;
            keyword = keyword.Trim();
            if (keyword.Length == 0) {
                obj.IsEnabled = true;
                MessageBox.Show("输入的数据不能只包含空格");
                return;
            }
            // Restores the list in case an earlier failed search had swapped it for searchResult.
            searchList.Visibility = Visibility.Visible;
            searchResult.Visibility = Visibility.Collapsed;
            // The first search creates searchBase, binds it and sends type 1. Later searches reuse
            // the same bound object with a new Keywords value and send type 3.
            if (searchBase == null) {
                searchBase = new searchElvatecBase();
                searchBase.Keywords = keyword;
                searchGrid.DataContext = searchBase;
                localStartDownload(searchBase, 1, searchHandleException, 1);
            } else {
                searchBase.Keywords = keyword;
                localStartDownload(searchBase, 3, searchHandleException, 1);
            }
        }       
        #endregion

        #region 数据项事件
        //精品分类中单个的点击事件
        void MainListboxitemTemplateSelector_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            // The three Tap handlers open DetailSoft.xaml with no appid. The SelectionChanged
            // handlers below open it with the selected item's AppID.
            string url = @"/Page/DetailSoft.xaml";
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //精品推荐单个点击事件
        void wellcomeList_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            string url = @"/Page/DetailSoft.xaml";
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //搜索的单个点击事件
        void searchList_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            string url = @"/Page/DetailSoft.xaml";
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }
        #endregion

        //加载的时候回调
        void LayoutRoot_Loaded(object sender, RoutedEventArgs e) {
        }

        //页面加载：新页面时转到defualtItem指定的页并加载它；返回时显示Unloaded隐藏的页
        void SpacialClassify_Loaded(object sender, RoutedEventArgs e) {
            // Cleared while isTomstoning is still true, so the same row can be opened again.
            installList.SelectedIndex = -1;
            playList.SelectedIndex = -1;
            zuneFreeList.SelectedIndex = -1;
            wellcomeList.SelectedIndex = -1;
            searchList.SelectedIndex = -1;
            // Selection handling is enabled only after the SelectedIndex resets above, so those
            // resets cannot trigger navigation.
            isTomstoning = false;
            if (isNewPage) {
                // int.Parse throws if defualtItem is present but not an integer.
                IDictionary<string, string> dic = NavigationContext.QueryString;
                if (dic.ContainsKey("defualtItem")) {
                    panaramaIntex = int.Parse(dic["defualtItem"]);
                }
                // pageLoaded is still false here, so the SelectionChanged raised by this line
                // returns early, and the load is started once by the next line. For example,
                // defualtItem=2 selects pivot item 2 and creates freeBase.
                SpacialClassifyPivot.SelectedIndex = panaramaIntex;
                CreateFirstTimer(panaramaIntex);
            } else {
                // On a Back navigation the bound data objects are kept, and the grids hidden in
                // Unloaded are simply shown again.
                installGrid.Visibility = Visibility.Visible;
                playGrid.Visibility = Visibility.Visible;
                zuneFreeGrid.Visibility = Visibility.Visible;
                wellcomeGrid.Visibility = Visibility.Visible;
                searchGrid.Visibility = Visibility.Visible;
            }
            pageLoaded = true;
        }

        //切换到的页在页面加载后才加载
        private void SpacialClassifyPivot_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Ignores selection changes made before or during SpacialClassify_Loaded, as well as
            // after Unloaded.
            if (!pageLoaded) {
                return;
            }
            CreateFirstTimer(SpacialClassifyPivot.SelectedIndex);
        }
        #region 页面的导航事件
        protected override void OnNavigatedTo(NavigationEventArgs e) {
            base.OnNavigatedTo(e);
            // Runs before Loaded, so SpacialClassify_Loaded sees the right isNewPage value.
            if (e.NavigationMode == NavigationMode.New) {
                isNewPage = true;
            } else {
                isNewPage = false;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e) {
            // Runs before Unloaded. A forward navigation sets isNewPage, which makes Unloaded hide
            // the grids, and the search text is kept in the page State.
            if (e.NavigationMode == NavigationMode.New) {
                isNewPage = true;
                this.State["searchKey"] = this.searchKeyWord.Text;
            } else {
                isNewPage = false;
            }
            base.OnNavigatedFrom(e);
        }
        #endregion


        //打开弹出窗口
        private void openPop() {
            // Only the 0 to 1 transition opens the popup. Every other call just adds to the count.
            if (isTomstoning) {
                return;
            }
            if (popNumber == 0) {
                this.waitingPop.IsOpen = true;
                popNumber++;
            } else {
                popNumber++;
            }
        }

        //关闭弹出窗口
        private void shutPop() {
            // The check and decrement are queued on the UI thread, so they run after any openPop
            // already executing there. A call with the count at 0 or while the page is unloaded
            // changes nothing.
            Deployment.Current.Dispatcher.BeginInvoke(() => {
                if (isTomstoning) {
                    return;
                }
                if (popNumber == 0) {
                    return;
                }
                popNumber--;
                // The popup closes only when the last outstanding openPop has been balanced.
                if (popNumber == 0 && this.waitingPop.IsOpen) {
                    this.waitingPop.IsOpen = false;
                }
            });
        }

        //分类的单个选择事件
        private void installList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Selections are ignored while isTomstoning is true. A SelectedIndex below 0 means
            // nothing is selected.
            if (isTomstoning) {
                return;
            }
            if (installList.SelectedIndex < 0) {
                return;
            }
            // SelectedIndex indexes installBase.Items, which is the collection the list is bound to
            // through the DataContext set in CreateTimer.
            dayRecommentItem selectedItem = installBase.Items[installList.SelectedIndex] as dayRecommentItem;
            string url = @"/Page/DetailSoft.xaml?appid=" + selectedItem.AppID.ToString();
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //专题的单个选择事件
        private void playList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (isTomstoning) {
                return;
            }
            if (playList.SelectedIndex < 0) {
                return;
            }
            // Same pattern as installList_SelectionChanged, applied to playBase.Items.
            dayRecommentItem selectedItem = playBase.Items[playList.SelectedIndex] as dayRecommentItem;
            string url = @"/Page/DetailSoft.xaml?appid=" + selectedItem.AppID.ToString();
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //限免的单个选择事件
        private void zuneFreeList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (isTomstoning) {
                return;
            }
            if (zuneFreeList.SelectedIndex < 0) {
                return;
            }
            // Same pattern, applied to freeBase.Items.
            dayRecommentItem selectedItem = freeBase.Items[zuneFreeList.SelectedIndex] as dayRecommentItem;
            string url = @"/Page/DetailSoft.xaml?appid=" + selectedItem.AppID.ToString();
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //精品推荐的单个选择事件
        private void wellcomeList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (isTomstoning) {
                return;
            }
            if (wellcomeList.SelectedIndex < 0) {
                return;
            }
            // Same pattern, applied to wellcomeBase.Items.
            dayRecommentItem selectedItem = wellcomeBase.Items[wellcomeList.SelectedIndex] as dayRecommentItem;
            string url = @"/Page/DetailSoft.xaml?appid=" + selectedItem.AppID.ToString();
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        //搜索的单个选择事件
        private void searchList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (isTomstoning) {
                return;
            }
            // Reads SelectedItem instead of indexing searchBase.Items. The null check covers both
            // a cleared selection and an item that is not a dayRecommentItem.
            dayRecommentItem selectedItem = searchList.SelectedItem as dayRecommentItem;
            if (selectedItem == null) {
                return;
            }
            string url = @"/Page/DetailSoft.xaml?appid=" + selectedItem.AppID.ToString();
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }
    }
}
