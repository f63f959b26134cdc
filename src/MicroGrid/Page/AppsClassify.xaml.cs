using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using MicroGrid.ElvatecBase.DetailBoutiqueClassify;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Navigation;
using PullDwonReflesh.Themes;
using Performace;
using MicroGrid.GlobalService;
using MicroGrid.BaseItem;
using MicroGrid.NetWrorkRequest;
using Performance;

namespace MicroGrid.Page
{
    public partial class AppsClassify : PhoneApplicationPage
    {
        /// <summary>
        /// 有数据传送过来的 时候，如果当前的 页面已经被实例化，那么直接返回。
        /// </summary>
        bool isNewPage = false;
        string _classifyName;
        string _classifyId;
        int popNumber = 0;
        bool isShown = false;
        private DetailAppsClassify classifyBase;
        public AppsClassify()
        {
            InitializeComponent();

            Loaded += AppsClassify_Loaded;
            Unloaded += new RoutedEventHandler(AppsClassify_Unloaded);
        }
        /// <summary>
        /// 该页面被卸载以后 将popup标识符置为0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AppsClassify_Unloaded(object sender, RoutedEventArgs e)
        {
            isShown = false;
            popNumber = 0;
            scroollMain.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 这个页面被加载以后  ，弹出popup。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void AppsClassify_Loaded(object sender, RoutedEventArgs e)
        {
            appsList.SelectedIndex = -1;
            waitingPop.IsOpen = false;
            isShown = true;
            if (isNewPage)
            {
                /*这个标识符 在数组传送过来的时候才是true，如果此时的页面已经被初始化，那么就直接过了；防止重复初始化*/
                IDictionary<string, string> dic = this.NavigationContext.QueryString;
                if (dic.ContainsKey("classifyId"))
                {
                    _classifyId = dic["classifyId"];
                    CreateTime();
                }
                if (dic.ContainsKey("classifyName"))
                {
                    _classifyName = dic["classifyName"];
                    pivotItemHeaderClaassify.Text = this._classifyName;
                }
            }

            else
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler((s, args) =>
                {
                    Thread.Sleep(200);
                });
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, args) =>
                {
                    scroollMain.Visibility = Visibility.Visible;
                });
                worker.RunWorkerAsync();
            }
        }

        private void HandleException(ReturenStorage resultobj)
        {
            int ress = resultobj.Result;

            if (ress < 0)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    appsList.Visibility=Visibility.Collapsed;
                    appsResult.Visibility = Visibility.Visible;
                });
            }
            shutPop();
        }
        /// <summary>
        /// 判断该页是否被初始化
        /// </summary>
        /// <param name="e"></param>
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

        #region/*popup 标识符，用来当在出现有数据传送过来的时候，如果当前的 页面已经被初始化，那么直接返回。
        private void openPop()
        {
            if (!isShown)
            {
                return;
            }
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

        /// <summary>
        /// 防止同时一块创建popup
        /// </summary>
        private void shutPop()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (!isShown)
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
                if (popNumber == 0 && waitingPop.IsOpen)
                {
                    waitingPop.IsOpen = false;
                }

            });

        }
        #endregion

        #region//convenient heet navigation
        private void list_Loaded(object sender, RoutedEventArgs e)
        {
            List<ScrollBar> scroblls = GlobalSeviece.GetVisualChildCollection<ScrollBar>(sender);

            //  这个循环为ScoorBar设置ValueChanged事件
            foreach (var scorll in scroblls)
            {
                if (scorll.Orientation == Orientation.Vertical)
                {
                    scorll.ValueChanged += Scorll_ValueChanged;
                }
            }
        }
        #endregion

        void list_RefreshRequested(object sender, EventArgs e)
        {
            NetWrokRequest.RefreshPanel_RefreshRequested(sender);
        }
        /// <summary>
        /// 为scorllBar添加ValueChanged事件；这个主要用来指定，listbox中的哪些scroll才是符合事件的
        /// ;这样绑定了listbox他会一致触发;为了防止这种情况，必须指定Grid的类型，一次判断触发源。
        /// 此处用来继续访问下一页数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Scorll_ValueChanged(object sender, RoutedEventArgs e)
        {
            NetWrokRequest.VerticalScrollBar_ValueChanged(sender, NetWrokRequest.addNextPageResult);
        }

        private void CreateTime()
        {

            classifyBase = new DetailAppsClassify();
            classifyBase.AppClassifyID = _classifyId;
            appsList.DataContext = classifyBase;

            localStartDownload(classifyBase, 1, HandleException, 1);



        }

        private void localStartDownload(ElvatecBase<ElvatecBaseItem> ring, int type, Performace.HandleException reultDelegete, int p, object storage = null)
        {
            openPop();
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler((s, args) =>
            {
                Thread.Sleep(1000);
            });
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, args) =>
            {
                NetWrokRequest.StartDowload(ring, type, reultDelegete, p, null);
            });
            backgroundWorker.RunWorkerAsync();
        }

        private void CustListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listbox = sender as ListBox;
            if (listbox == null)
                return;
            dayRecommentItem dayItem = listbox.SelectedItem as dayRecommentItem;
            if (dayItem == null)
                return;
            string navPage = "/Page/DetailSoft.xaml?appid=" + dayItem.AppID;
            base.NavigationService.Navigate(new Uri(navPage, UriKind.Relative));
        }
    }
}
