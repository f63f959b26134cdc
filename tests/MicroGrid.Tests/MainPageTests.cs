using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MicroGrid.sqlce;
using MicroGrid.Themes;
using Microsoft.Phone.Info;
using PhoneStandIn;
using Xunit;

namespace MicroGrid.Tests
{
    /// <summary>The main page, from App in the stand-in phone.</summary>
    public class MainPageTests : PhoneTest
    {
        /// <summary>
        /// Opens its own data context on each call; Single throws unless the skin table holds
        /// exactly one row, so every call also checks that no second skin row was stored.
        /// </summary>
        static int SavedSkin()
        {
            using (ManagerDataContext db = new ManagerDataContext(ManagerDataContext.DBConnectionString))
            {
                return db.skinTable.Single().SkinStyle;
            }
        }

        /// <summary>The selected index in a pivot's header line, such as "pivot adsPitvot: · | [·] | ·".</summary>
        static int Selected(string screen, string pivot)
        {
            // First throws when no screen line names the pivot.
            string line = screen.Split('\n').First(l => l.Contains("pivot " + pivot + ":"));
            // For "pivot adsPitvot: · | [·] | ·" the text after the first colon splits on '|' into
            // " · ", " [·] " and " ·", so FindIndex gives 1; it gives -1 when no entry is
            // bracketed.
            return line.Substring(line.IndexOf(':') + 1).Split('|').ToList().FindIndex(h => h.Contains("["));
        }

        [Fact]
        public void LaunchMakesTheDatabaseLogsInAndShowsTheCategoriesAfterHalfASecond()
        {
            Launch();
            string first = Device.Screen();
            Assert.StartsWith("page /MainPage.xaml", first);
            Assert.Contains("pivot MainPivot: [分类] | 每日推荐 | 精品 | 应用分类", first);
            Assert.Contains("app bar: 游戏, 玩 | menu: 换肤, 关于", first);
            // The topic buttons must not be on the first screen; they are checked only on the
            // screen returned once the 游戏 button shows.
            Assert.DoesNotContain("专题一", first);
            string screen = Shows("button: 游戏");
            Assert.All(new[] { "专题一", "专题二", "专题三", "专题四" }, b => Assert.Contains("button: " + b, screen));
            Assert.Equal(0, SavedSkin());
            Assert.Equal(0, Theme.IsCurrent);

            // Reads Logins under its lock and polls until exactly one login is recorded; if Until
            // returns false, the test fails here.
            Assert.True(Device.Until(() => { lock (Service.Logins) return Service.Logins.Count == 1; }));
            Dictionary<string, string> login = Service.Logins[0];
            object id;
            Assert.True(DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out id));
            // The 20-byte id becomes dash-joined uppercase hex pairs through BitConverter.ToString
            // (bytes 0x0A, 0xFF give "0A-FF"); the UTF-8 of that text is MD5-hashed and written as
            // 32 lowercase hex digits.
            string imei = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(BitConverter.ToString((byte[])id)))).ToLowerInvariant();
            Assert.Equal(Environment.MachineName, login["phonename"]);
            Assert.Equal("WindowsPhone", login["phonevs"]);
            Assert.Equal(Environment.OSVersion.Version.ToString(), login["phonevsno"]);
            Assert.Equal(imei, login["imei"]);
            Assert.Equal("1.0", login["softvs"]);
            Assert.Equal("microgrid", login["keyvalue"]);
            Assert.Equal("wp7", login["channelkey"]);
            Assert.Equal("1", login["downclassid"]);
        }

        [Fact]
        public void CategoryButtonsAndPlayOpenSpacialClassifyOnTheirTab()
        {
            Launch();
            Shows("button: 专题三");
            // 专题三 is the third topic button and opens the pivot on its third tab, 限免, while 玩
            // opens it on the last tab, 搜索.
            Do("tap 专题三");
            Shows("pivot SpacialClassifyPivot: 分类 | 专题 | [限免] | 精品推荐 | 搜索");
            Do("back");
            Shows("button: 专题三");
            Do("bar 玩");
            Shows("pivot SpacialClassifyPivot: 分类 | 专题 | 限免 | 精品推荐 | [搜索]");
        }

        [Fact]
        public void DailyListSwitchesBetweenAppsAndGamesAndAGameRowOpensThatGame()
        {
            Launch();
            Do("select MainPivot 1");
            Do("bar 玩");
            Shows("[搜索]");
            Do("back");
            // Once the first row shows, no busy popup may remain on that screen.
            Assert.DoesNotContain("popup: busy", Shows("0: 晴雨天气"));
            Do("bar 游戏");
            Shows("1: 消除星星");
            Assert.Contains("app bar: 软件, 玩", Device.Screen());
            // Leaving the tab and coming back must keep the games list and the 软件 bar label, so
            // the chosen mode outlives the tab switch.
            Do("select MainPivot 2");
            Do("select MainPivot 1");
            Assert.Contains("1: 消除星星", Shows("app bar: 软件, 玩"));
            Do("tap dayRecommendList 1");
            Shows("page /Page/DetailSoft.xaml?appid=1018");
            Do("back");
            Do("bar 软件");
            Shows("1: 随手记账");
        }

        [Fact]
        public void ScrollingToTheEndAppendsTheNextPageInPlaceOfTheTail()
        {
            Launch();
            Do("select MainPivot 1");
            Shows("list dayRecommendList (11 rows)");
            Do("scroll dayRecommendList");
            // Row 10, the tail of the first 11 rows, now holds 计算器Pro, and the list grows to 16
            // rows ending at row 15.
            string screen = Shows("list dayRecommendList (16 rows)");
            Assert.Contains("10: 计算器Pro", screen);
            Assert.Contains("15: 极速影音", screen);
        }

        [Fact]
        public void WithTheServiceDownARefreshToastsAndAnUnloadedTabShowsTheFailure()
        {
            Launch();
            Do("select MainPivot 1");
            Shows("0: 晴雨天气");
            Service.Stop();
            Do("pull dayRecommendList");
            string screen = Shows("popup: 网络错误");
            // A failed refresh keeps the rows already loaded under the toast, and the toast must
            // be gone within 6000 ms.
            Assert.Contains("0: 晴雨天气", screen);
            Assert.True(Device.Until(() => !Device.Screen().Contains("网络错误"), 6000), "the toast never closed");
            // Tab 3 was never loaded before the service stopped, so its first load fails and shows
            // the failure text in place of a list.
            Do("select MainPivot 3");
            Shows("text: 很抱歉，数据加载失败");
        }

        [Fact]
        public void BoutiqueBannerTurnsWithItsDotsStopsOnASwipeAndARowOpensItsCollection()
        {
            Launch();
            Do("select MainPivot 2");
            string screen = Shows("pivot adsPitvot: [·] | · | ·");
            // The dot list marks the current banner with local_pivot_select.png, first on row 0
            // and, after the banner turns, on row 1.
            Assert.Contains("0: image local_pivot_select.png", screen);
            Assert.Contains("1: image boutique2.jpg | 效率办公", screen);
            screen = Shows("pivot adsPitvot: · | [·] | ·", 6000);
            Assert.Contains("1: image local_pivot_select.png", screen);

            Do("swipe adsPitvot");
            Assert.Equal(2, Selected(Device.Screen(), "adsPitvot"));
            // For 4000 ms after the swipe the banner must stay on index 2; then it turns again and
            // wraps from the last dot back to the first within 8000 ms.
            Thread.Sleep(4000);
            Assert.Equal(2, Selected(Device.Screen(), "adsPitvot"));
            Shows("pivot adsPitvot: [·] | · | ·", 8000);

            Do("tap BoutiqueList 1");
            screen = Shows("pivot boutiqueClassifyPivot: [效率办公]");
            Assert.Contains("image boutique2.jpg", screen);
        }

        [Fact]
        public void CategoriesSwitchToGamesAndARowOpensItsApps()
        {
            Launch();
            Do("select MainPivot 3");
            Shows("0: 实用工具");
            Do("bar 游戏");
            Shows("0: 休闲益智");
            Do("select MainPivot 1");
            Do("select MainPivot 3");
            Assert.Contains("0: 休闲益智", Shows("app bar: 软件, 玩"));
            Do("tap appClassifyList 0");
            Shows("pivot appsClassifyPivot: [休闲益智]");
        }

        [Fact]
        public void ChangedSkinIsSavedBackAfterARestartAndColoursDetailSoftsHeaders()
        {
            Launch();
            // Two taps move the skin from 0 to 2, and the value is written to the database at
            // once.
            Do("bar 换肤");
            Do("bar 换肤");
            Assert.Equal(2, Theme.IsCurrent);
            Assert.Equal(2, SavedSkin());

            Device.Stop();
            // Resets the in-memory skin to 0 before relaunching, so a value of 2 afterwards can
            // only come from the database.
            Theme.ChangeSkin(0);
            Launch();
            Assert.Equal(2, Device.Run(() => Theme.IsCurrent));
            Do("select MainPivot 1");
            Shows("0: 晴雨天气");
            Do("tap dayRecommendList 0");
            Shows("pivot pivot: [详情 [#FFD5D5D5]] | 截图 [#FFD5D5D5] | 评论 [#FFD5D5D5]");

            Do("back");
            Do("bar 换肤");
            Do("bar 换肤");
            // Two taps reached skin 2 and three more return to 0, a cycle of five skins, 0 to 4,
            // with each tap advancing one.
            Do("bar 换肤");
            Assert.Equal(0, SavedSkin());
        }

        [Fact]
        public void AboutsLinkOpensTheBrowser()
        {
            Launch();
            Do("bar 关于");
            Shows("page /Page/About.xaml");
            // The output of the tap holds the browser line that WebBrowserTask.Show prints before
            // the app leaves and comes back.
            Assert.Contains("browser: http://www.wpapps.example/", Do("tap HyperlinkButton"));
            Do("back");
            Shows("page /MainPage.xaml");
        }

        [Fact]
        public void BackOnMainPageAsksAndCancelStaysWhileOkEndsTheApp()
        {
            Launch();
            // Cancel is given before back, so the exit question is dismissed and the app stays on
            // MainPage; the second back, with no cancel, ends the app.
            Do("cancel");
            Assert.Contains("message: 是否退出微格应用汇", Do("back"));
            Assert.False(Device.Ended);
            Assert.StartsWith("page /MainPage.xaml", Device.Screen());
            string printed = Device.Do("back");
            Assert.Contains("message: 是否退出微格应用汇", printed);
            Assert.Contains("app closed", printed);
            Assert.True(Device.Ended);
        }
    }
}
