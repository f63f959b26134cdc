/*
 * Drives the app through the simulated phone with text commands and checks the rendered screen
 * text for each page that the main pivot reaches: special topics, search, app categories, boutique
 * collections, app details, screenshots and comments. Every test starts with Launch or
 * OpenDetails, on the fresh storage and backend that PhoneTest sets up. Do fails the test on any
 * printed "error:" or crash. Shows polls the screen until its text appears, so lists that load
 * asynchronously settle before the next command. Rows are read as "index: field | field" lines.
 */
using System.Net.Http;
using MicroGrid.Themes;
using PhoneStandIn;
using Xunit;

namespace MicroGrid.Tests
{
    /// <summary>The pages that MainPage opens, from App in the stand-in phone.</summary>
    public class PageTests : PhoneTest
    {
        /// <summary>Opens the details of the n-th app of the daily list.</summary>
        static void OpenDetails(int row)
        {
            // Daily recommendations sit on main pivot index 1. The 11 rows match a full page of
            // ten (the pagesize the lists request) plus the tail row that the parsers append when
            // more remain. The third-party download button only appears once the details page has
            // loaded.
            Launch();
            Do("select MainPivot 1");
            Shows("list dayRecommendList (11 rows)");
            Do("tap dayRecommendList " + row);
            Shows("button: 第三方下载");
        }

        /// <summary>
        /// Topic tabs load only when selected, so playList is awaited after switching to tab 1. The
        /// same row is opened twice to check that a row still opens after coming back to the list.
        /// </summary>
        [Fact]
        public void SpacialClassifyLoadsEachTabWhenShownAndItsRowsAndAppBarWork()
        {
            Launch();
            Shows("button: 专题一");
            Do("tap 专题一");
            Shows("0: 晴雨天气");
            Do("select SpacialClassifyPivot 1");
            Shows("list playList (2 rows)");
            Do("tap playList 1");
            Shows("page /Page/DetailSoft.xaml?appid=1020");
            Do("back");
            Shows("list playList (2 rows)");
            Do("tap playList 1");
            Shows("page /Page/DetailSoft.xaml?appid=1020");
            Do("back");
            Do("bar 关于");
            Shows("page /Page/About.xaml");
            Do("back");
            Do("bar 搜索");
            Shows("[搜索]");
            Do("bar 换肤");
            // The theme check runs through Device.Run so it reads the theme on the device's
            // thread, where the skin button changed it.
            Assert.Equal(1, Device.Run(() => Theme.IsCurrent));
        }

        /// <summary>
        /// Typing a keyword runs a search, and the keyword box stays disabled while the results
        /// load. A second keyword must replace the earlier results rather than add to them.
        /// </summary>
        [Fact]
        public void SearchListsMatchesReplacesThemAndRejectsEmptyKeywords()
        {
            Launch();
            Do("bar 玩");
            Shows("[搜索]");
            Do("type searchKeyWord 天气");
            Assert.Contains("textbox searchKeyWord: \"天气\" (disabled)", Device.Screen());
            Shows("list searchList (1 rows):");
            Shows("0: 晴雨天气");
            Do("type searchKeyWord pocket");
            string screen = Shows("0: 口袋词典 PocketDict");
            Assert.DoesNotContain("晴雨天气", screen);
            Assert.Contains("message: 关键字不能为空", Do("type searchKeyWord"));
            Assert.Contains("message: 输入的数据不能只包含空格", Do("type searchKeyWord    "));
            // The whitespace-only text stays in the box, and the line must end right after its
            // closing quote, so it no longer shows "(disabled)". Stripping "\r" evens out line
            // ends, and the appended "\n" lets the match work even when this is the last screen
            // line.
            Assert.Contains("textbox searchKeyWord: \"   \"\n", Device.Screen().Replace("\r", "") + "\n");
        }

        /// <summary>
        /// Categories sit on main pivot index 3. The category list opens a page whose pivot header
        /// is the tapped category. Scrolling to the end loads the next page, so row 10, which was
        /// the tail, becomes an app.
        /// </summary>
        [Fact]
        public void AppsClassifyShowsTheCategoryLoadsTheNextPageAndARowOpensDetails()
        {
            Launch();
            Do("select MainPivot 3");
            Shows("0: 实用工具");
            Do("tap appClassifyList 0");
            Shows("pivot appsClassifyPivot: [实用工具]");
            Shows("list appsList (11 rows)");
            Do("scroll appsList");
            Shows("10: 计算器Pro");
            Do("tap appsList 3");
            Shows("page /Page/DetailSoft.xaml?appid=1004");
        }

        /// <summary>
        /// Boutique collections sit on main pivot index 2. The "bar 玩" and back round trip checks
        /// that the page rebuilds its rows and their two buttons without leaving the busy popup up.
        /// In "tap boutiqueList r b", r is the row and b is the button in that row: button 0 opens
        /// the download address in the browser, button 1 opens the marketplace, and row 1 has a
        /// zune id that the app rejects.
        /// </summary>
        [Fact]
        public void BoutiqueClaasifyShowsTheCollectionAndItsRowButtonsOpenTheirPages()
        {
            Launch();
            Do("select MainPivot 2");
            Shows("list BoutiqueList (3 rows)");
            Do("tap BoutiqueList 0");
            Do("bar 玩");
            Shows("[精品推荐]");
            Do("back");
            string screen = Shows("1: 快递查询 | [Button] | [Button]");
            Assert.DoesNotContain("popup: busy", screen);
            Assert.Contains("pivot boutiqueClassifyPivot: [装机必备]", screen);
            Assert.Contains("image boutique1.jpg", screen);
            Assert.Contains("3: 水果忍者 Fruit", screen);
            Assert.Contains("browser: http://localhost:8086/download/1001.xap", Do("tap boutiqueList 0 0"));
            Assert.Contains("marketplace: Applications 5d1a9f3e-1c2b-4e6f-9a0b-7c8d9e0f1a2b", Do("tap boutiqueList 0 1"));
            Assert.Contains("message: zuneID有错误！", Do("tap boutiqueList 1 1"));
            Do("bar 玩");
            Shows("[精品推荐]");
            Do("back");
            Shows("2: 汇率换算");
            Do("tap boutiqueList 2");
            Shows("page /Page/DetailSoft.xaml?appid=1008");
        }

        /// <summary>
        /// The first daily app's details show its name, its size formatted to MB, and its
        /// description with real line breaks. The zune button and the free button open the
        /// marketplace and the browser download, in that order. The second app, appid 1008, has no
        /// third-party address, so its free button only prints a message. Coming back from its
        /// comment page must reload the fields without leaving the busy popup up.
        /// </summary>
        [Fact]
        public void DetailsShowTheAppsFieldsAndItsDownloadButtonsOpenTheirPages()
        {
            OpenDetails(0);
            string screen = Device.Screen();
            Assert.Contains("text: 晴雨天气", screen);
            Assert.Contains("text: 2.34 MB", screen);
            Assert.Contains("text: 精准的七日天气预报\n支持动态磁贴与空气质量指数", screen);
            Assert.Contains("marketplace: Applications 5d1a9f3e-1c2b-4e6f-9a0b-7c8d9e0f1a2b", Do("tap zuneButton"));
            Assert.Contains("browser: http://localhost:8086/download/1001.xap", Do("tap freeButton"));
            Do("back");
            Shows("7: 汇率换算");
            Do("tap dayRecommendList 7");
            Shows("page /Page/DetailSoft.xaml?appid=1008");
            Do("wait 700");
            Do("bar 评论");
            Shows("page /Page/Comment.xaml?appid=1008");
            Do("back");
            Shows("text: 汇率换算");
            Assert.DoesNotContain("popup: busy", Shows("button: 第三方下载"));
            Assert.Contains("message: 无第三方下载地址！", Do("tap freeButton"));
        }

        /// <summary>
        /// Screenshot rows count from 0, so tapping row 2 passes defualtItem=2, which opens the
        /// third image and lights the third dot.
        /// </summary>
        [Fact]
        public void ScreenshotsListAndATapShowsThatPictureWithItsDots()
        {
            OpenDetails(0);
            Do("select pivot 1");
            Shows("list screenshotList (3 rows)");
            Do("tap screenshotList 2");
            string screen = Shows("page /Page/PictrueShow.xaml?defualtItem=2");
            Assert.Contains("pivot adsPitvot: · | · | [·]", screen);
            Assert.Contains("image shot1001_3.png", screen);
            Assert.Contains("2: image local_pivot_select.png", screen);
        }

        /// <summary>
        /// Each pass posts a comment straight to the backend with query type 10, then pulls the
        /// list. The newest comment must come first, under the guest nick. After two posts, the old
        /// first comment sits at row 2 and the list is still 11 rows long, because a pull reloads
        /// the first page in place rather than growing the list. Scrolling then loads page two,
        /// which reaches row 13.
        /// </summary>
        [Fact]
        public void CommentsRefreshOnEachPullAndLoadTheNextPageAtTheEnd()
        {
            OpenDetails(0);
            Do("select pivot 2");
            Shows("list commentList (11 rows)");
            foreach (string text in new[] { "新", "二" })
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Send(new HttpRequestMessage(HttpMethod.Get, "http://localhost:" + Service.Port + "/service?v=1&type=10&appid=1001&rlycontent=" + text));
                }
                Do("pull commentList");
                Shows("0: 游客 | ");
                Shows(" | " + text + "\n");
            }
            string screen = Shows("2: 小雨 | 2012-06-24 16:55 | 推荐给朋友了");
            Assert.Contains("list commentList (11 rows)", screen);
            Do("scroll commentList");
            Shows("13: 小雨 | 2012-06-18 09:12 | 很准，每天出门前都看一下");
        }

        /// <summary>
        /// Sending empty text prints a message and keeps the comment page open. The text with
        /// "&amp;" must survive the request intact and come back as the newest row once the app
        /// returns to the details page.
        /// </summary>
        [Fact]
        public void CommentPageSendsTheTextAndDetailSoftListsItOnReturn()
        {
            OpenDetails(0);
            Do("select pivot 2");
            Shows("list commentList (11 rows)");
            Do("bar 评论");
            Shows("page /Page/Comment.xaml?appid=1001");
            Do("tap 发送");
            Printed("message: 评论内容不能为空");
            Assert.StartsWith("page /Page/Comment.xaml", Device.Screen());
            Do("type commentText 好用 & 推荐");
            Do("tap 发送");
            Printed("message: 评论成功");
            string screen = Shows("0: 游客");
            Assert.StartsWith("page /Page/DetailSoft.xaml?appid=1001", screen);
            Assert.Contains("| 好用 & 推荐", screen);
        }
    }
}
