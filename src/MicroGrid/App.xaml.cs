/*
 * Sets up the phone application. The constructor hooks the unhandled-exception handler, builds the
 * root frame, and in debug sessions shows the frame-rate counter and disables idle detection. It
 * then creates a DriverInfo and starts a login request through NetWrokRequest with the shared
 * static LoginBase. On launch it makes sure the local database exists, seeds one skin row if the
 * skin table is empty, reads the first row back, and applies its SkinStyle through
 * Theme.ChangeSkin, falling back to skin 0. The skin helpers work through the lazily created
 * ManagerDB context.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MicroGrid.sqlce;
using MicroGrid.Themes;
using MicroGrid.NetWrorkRequest;
using Performace;
using Performance;
using WelriTix.ElvatecBase;
using System.Windows.Navigation;

namespace MicroGrid
{
    public partial class App : Application
    {

        /// <summary>
        /// Holds the skin row loaded in Application_Launching. It is null until then, and stays
        /// null if the table yields no rows.
        /// </summary>
        public static Skinable skinStyle;

        /// <summary>
        /// 应用级访问到全局基类,方便全局访问
        /// </summary>
        static LoginBase loginBase = new LoginBase();
        private static ManagerDataContext _myManagerDB = null;
        /// <summary>
        /// Assigned once in the constructor, before the login request starts.
        /// </summary>
        public static DriverInfo driverInfo { get; private set; }
        /// <summary>
        /// Creates the data context on first access and hands the same instance to every later
        /// caller. The context in Application_Launching is separate and short-lived.
        /// </summary>
        public static ManagerDataContext ManagerDB
        {
            get
            {
                if (_myManagerDB == null)
                {
                    _myManagerDB = new ManagerDataContext(ManagerDataContext.DBConnectionString);
                }
                return _myManagerDB;
            }
        }
        /// <summary>
        /// XAML中重定向页面时，创建的窗口容器
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>,
        /// 构造函数
        /// </summary>
        public App()
        {

            // 未捕获异常的全局处理程序处理程序。
            UnhandledException += Application_UnhandledException;

            // 标准 Silverlight 初始化
            InitializeComponent();


            // Phone-specific initialization
            InitializePhoneApplication();

            // Applies only when a debugger is attached, so released runs keep the default counter
            // and idle behaviour.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 显示当前帧速率计数器。
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 防止应用程序进入空闲状态电源saving时。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            driverInfo = new DriverInfo();

            //登陆后台，获取plat和uid
            NetWrokRequest.StartDowload(loginBase, 1, LoginHandleException, 1, null);

        }
        /// <summary>
        /// Callback passed to StartDowload for the login request. Every value of Result falls
        /// through to the default branch.
        /// </summary>
        private void LoginHandleException(ReturenStorage resultobj)
        {
            switch (resultobj.Result)
            {
                default:
                    break;
            }
        }

        // 启动应用程序时(例如，从“开始”)运行代码
        // 此代码在重新激活应用程序时不会执行
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            //初始化数据库
            using (ManagerDataContext db = new ManagerDataContext(ManagerDataContext.DBConnectionString))
            {
                // Uses its own context, disposed by the using block, so the database and its
                // tables exist before writeSoftwareSittingForDB queries them through ManagerDB.
                if (!db.DatabaseExists())
                {
                    db.CreateDatabase();
                }
            }

            // Seeding comes before loading, so LoadSoftwareSittingForDB normally finds at least
            // the seeded row with SkinStyle 0.
            writeSoftwareSittingForDB();
            skinStyle = LoadSoftwareSittingForDB();
            // With no stored row the default skin 0 is applied and the method returns early.
            if (skinStyle == null)
            {
                Theme.ChangeSkin(0);
                return;
            }
            Theme.ChangeSkin(skinStyle.SkinStyle);

        }
        /// <summary>
        /// 写入皮肤数据
        /// </summary>
        private void writeSoftwareSittingForDB()
        {
            // The foreach returns on the first row it sees, so the insert runs only when the table
            // is empty. Repeated launches therefore add no further rows.
            var query = from sking in ManagerDB.skinTable
                        select sking;

            foreach (Skinable sit in query)
            {
                return;
            }
            Skinable siting = new Skinable()
            {
                SkinStyle = 0,
            };
            ManagerDB.skinTable.InsertOnSubmit(siting);
            ManagerDB.SubmitChanges();
        }
        /// <summary>
        /// 读取皮肤的数据
        /// </summary>
        /// <returns></returns>
        private Skinable LoadSoftwareSittingForDB()
        {
            // Returns whichever row the query enumerates first, or null when the table is empty.
            var querys = from siting in ManagerDB.skinTable
                         select siting;
            foreach (Skinable st in querys)
            {
                return st;
            }
            return null;
        }


        // 激活应用程序(置于前台)时执行的代码
        // 此代码在首次启动应用程序时不执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 停用应用程序(发送到后台)时执行的代码
        // 此代码在应用程序关闭时不执行
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 应用程序关闭(例如，用户点击“后退”)时执行的代码
        // 此代码在停用应用程序时不执行
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 导航到失败时执行的代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // Outside a debugger the failed navigation is left unhandled here.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 导航已失败；中断到调试器
                System.Diagnostics.Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 出现未处理的异常；强制进入调试器
                System.Diagnostics.Debugger.Break();
            }
        }

        #region Phone application initialization

        // 避免双重初始化
        private bool phoneApplicationInitialized = false;

        // 请勿向此方法中添加任何其他代码
        private void InitializePhoneApplication()
        {
            // Keeps the frame and its handlers from being created and subscribed a second time.
            if (phoneApplicationInitialized)
                return;

            // 创建框架，但先不将它设置为 RootVisual；这允许初始
            // 屏幕保持活动状态，直到准备呈现应用程序。           
            RootFrame = new PhoneApplicationFrame();
            // The frame becomes RootVisual on its first Navigated event, so the start-up screen
            // stays visible until the first page is ready.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航故障
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保我们不会再次初始化
            phoneApplicationInitialized = true;
        }

        // 请勿向此方法中添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置根视觉效果，以允许显示应用程序
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 删除此处理程序，因为它不再是必需的
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
