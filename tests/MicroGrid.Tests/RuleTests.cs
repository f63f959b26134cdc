/*
 * Exercises the non-visual pieces that the pages depend on. These are the value converter, the
 * template selector, the pivot dot model, each ElvatecBase parser, the NetWrokRequest merges and
 * downloads, and the query each list builds. Reply builds the server's XML envelope from a result
 * code, a total, a page number and topic elements, and App fills a topic with every field, so each
 * test removes one field to see whether a parser skips that topic or rejects the whole page. The
 * parser tests pin down what a failed page does: ParseXml returns null, Result becomes 1,
 * CurrentPage and TotalPage keep their last good values, and LastPage drops by one. UI objects are
 * built inside Device.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using MicroGrid.BaseItem;
using MicroGrid.ElvatecBase;
using MicroGrid.ElvatecBase.Classify;
using MicroGrid.ElvatecBase.Comment;
using MicroGrid.ElvatecBase.DetailBoutiqueClassify;
using MicroGrid.ElvatecBase.DetailSoftBase;
using MicroGrid.ElvatecBase.SubjectClassify;
using MicroGrid.NetWrorkRequest;
using MicroGrid.TemplateSelector;
using Microsoft.Phone.Controls;
using Performace;
using Performance;
using PhoneInfo;
using PhoneStandIn;
using PullDwonReflesh;
using WelriTix.ElvatecBase;
using Xunit;

namespace MicroGrid.Tests
{
    /// <summary>
    /// The calls with no screen behind them and the rules that the pages rest on: the
    /// parsers, the list merges, the download errors and the addresses. The parsers wait on the
    /// dispatcher, so it runs and they are called from the test's thread.
    /// </summary>
    public class RuleTests : PhoneTest
    {
        /// <summary>
        /// resultmsg is "msg" plus the result code, so a test can tell which reply last set
        /// Resultmsg: Reply(0, …) gives "msg0". isgotologin is always 0.
        /// </summary>
        static XDocument Reply(int result, int total, int p, params XElement[] topics)
        {
            return new XDocument(new XElement("elvatec",
                new XElement("resultinfo", new XAttribute("result", result), new XAttribute("resultmsg", "msg" + result), new XAttribute("isgotologin", 0)),
                new XElement("page", new XAttribute("total", total), new XAttribute("p", p)),
                topics));
        }

        /// <summary>A topic with every field the app parsers read; the named fields are left out.</summary>
        static XElement App(string name, params string[] without)
        {
            // Each field's text is the field name, a dash and the app name. For example, App("a")
            // gives <iconurl>iconurl-a</iconurl>. The app name itself is the appname text, and
            // grade is "4.5" so that numeric parsing succeeds. Names in without are left out
            // before the elements are built.
            string[] fields = { "iconurl", "appname", "languege", "paymodel", "time", "vertion", "grade", "detail", "appid", "zuneid", "localurl", "boutiqueid", "bigicon", "classid", "classifycount" };
            return new XElement("topic", fields.Except(without).Select(f => new XElement(f, f == "appname" ? name : f == "grade" ? "4.5" : f + "-" + name)));
        }

        static List<string> Names(List<object> items)
        {
            // Uses an installItem's AppName, falling back to Type when AppName is null, as it is
            // on tail rows. Other items give their Type. So a parsed page reads like { "a", "b",
            // "Tail" }.
            return items.Select(i => i is installItem ? ((installItem)i).AppName ?? ((ElvatecBaseItem)i).Type : ((ElvatecBaseItem)i).Type).ToList();
        }

        /// <summary>
        /// A plain number is negated. A Thickness target puts the negated value only on the side
        /// the parameter names. "middle", which names no side, negates all four sides, so 5 gives
        /// Thickness(-5). A string passes through unchanged, and ConvertBack is not supported.
        /// </summary>
        [Fact]
        public void NegativeValueConverterNegatesIntoTheSideThatTheParameterNames()
        {
            NegativeValueConverter converter = new NegativeValueConverter();
            Assert.Equal(-40.0, converter.Convert(40, typeof(double), null, null));
            Assert.Equal(new Thickness(0, -40, 0, 0), converter.Convert(40, typeof(Thickness), "Top", null));
            Assert.Equal(new Thickness(0, 0, -3, 0), converter.Convert(3, typeof(Thickness), "Right", null));
            Assert.Equal(new Thickness(-5), converter.Convert(5, typeof(Thickness), "middle", null));
            Assert.Equal("7", converter.Convert("7", typeof(string), null, null));
            Assert.Throws<NotImplementedException>(() => converter.ConvertBack(-1.0, typeof(double), null, null));
        }

        /// <summary>
        /// The selector reads the property named by PropertyToType on its content. It picks
        /// MainTemplate when the value equals PropertyValueMain and TailTemplate otherwise. Content
        /// without that property gets no template at all.
        /// </summary>
        [Fact]
        public void TemplateSelectorPicksMainOrTailByTheNamedProperty()
        {
            Device.StartDispatcher();
            Device.Run(() =>
            {
                DataTemplate main = new DataTemplate(), tail = new DataTemplate();
                MainListboxitemTemplateSelector selector = new MainListboxitemTemplateSelector { MainTemplate = main, TailTemplate = tail, PropertyToType = "Type", PropertyValueMain = "Main" };
                selector.Content = new dayRecommentItem { Type = "Main" };
                Assert.Same(main, selector.ContentTemplate);
                selector.Content = new dayRecommentItem { Type = "Tail" };
                Assert.Same(tail, selector.ContentTemplate);
                selector.Content = "not an item";
                Assert.Null(selector.ContentTemplate);
            });
        }

        /// <summary>
        /// The model makes one dot per pivot item and follows SelectedIndex. Only the selected dot
        /// is lit, and an unlit dot switches to the unselect image.
        /// </summary>
        [Fact]
        public void PivotLocationViewModelLightsTheSelectedItemOnly()
        {
            Device.StartDispatcher();
            Device.Run(() =>
            {
                Pivot pivot = new Pivot();
                for (int i = 0; i < 3; i++)
                {
                    pivot.Items.Add(new PivotItem());
                }
                PivotLocationViewModel model = new PivotLocationViewModel(pivot);
                Assert.Equal(new[] { true, false, false }, model.PivotItems.Select(p => p.IsSelected));
                Assert.Equal("/Controls/PivotTail/local_pivot_select.png", model.PivotItems[0].ImagePath);
                pivot.SelectedIndex = 2;
                Assert.Equal(new[] { false, false, true }, model.PivotItems.Select(p => p.IsSelected));
                Assert.Equal("/Controls/PivotTail/locl_pivot_unselect.png", model.PivotItems[0].ImagePath);
            });
        }

        /// <summary>
        /// Adding the same ring element a second time puts a copy in the reply, so two ring rows
        /// are parsed. With total 25 at page 2, rows remain beyond 2 × 10, and a tail row follows.
        /// </summary>
        [Fact]
        public void SubjectClassifyParsesRingsWithATailAndMarksFailures()
        {
            Device.StartDispatcher();
            SubjectClassyfyElvatecBase rings = new SubjectClassyfyElvatecBase();
            XElement ring = new XElement("ring", new[] { "infoid", "title", "filesize", "totaldown", "datname", "downurl" }.Select(f => new XElement(f, f + "1")));
            XDocument reply = Reply(1, 25, 2, ring);
            reply.Root.Add(ring);
            List<object> list = rings.ParseXml(reply);
            Assert.Equal(new[] { "Main", "Main", "Tail" }, list.Select(i => ((ElvatecBaseItem)i).Type));
            Performance.BaseItem.RingItem first = (Performance.BaseItem.RingItem)list[0];
            Assert.Equal(new[] { "infoid1", "title1", "filesize1", "totaldown1", "datname1", "downurl1" }, new[] { first.Infoid, first.Title, first.Filesize, first.Totaldown, first.Datname, first.Downurl });
            Assert.Equal(2, rings.CurrentPage);
            Assert.Equal(25, rings.TotalPage);

            // A result code of 0 yields null and sets Result to 1. Result is set back to 0 so the
            // next check shows that a ring missing downurl also sets it, dropping the whole page.
            Assert.Null(rings.ParseXml(Reply(0, 0, 1)));
            Assert.Equal(1, rings.Result);
            rings.Result = 0;
            ring.Element("downurl").Remove();
            Assert.Null(rings.ParseXml(Reply(1, 1, 1, ring)));
            Assert.Equal(1, rings.Result);
        }

        /// <summary>
        /// Once the daily list has loaded, its first page is kept. A fresh DayRecommend restored
        /// from the cache shows all 11 rows with Result 0. dayRecommendPlay has nothing kept, so it
        /// stays empty.
        /// </summary>
        [Fact]
        public void LoadLoaclCacheShowsTheKeptFirstPage()
        {
            Launch();
            Do("select MainPivot 1");
            Shows("list dayRecommendList (11 rows)");
            DayRecommend cached = new DayRecommend();
            NetWrokRequest.LoadLoaclCache(cached);
            Assert.Equal(11, cached.Items.Count);
            Assert.Equal("晴雨天气", ((dayRecommentItem)cached.Items[0]).AppName);
            Assert.Equal(0, cached.Result);

            DayRecommend nothingKept = new dayRecommendPlay();
            NetWrokRequest.LoadLoaclCache(nothingKept);
            Assert.Empty(nothingKept.Items);
        }

        /// <summary>
        /// Infoid takes the app name, and grade parses to a float. Total 2 on page 1 fits in one
        /// page, so no tail row is added.
        /// </summary>
        [Fact]
        public void DayRecommendParsesAppsWithATailAndRestoresItsCountersOnFailure()
        {
            Device.StartDispatcher();
            DayRecommend apps = new DayRecommend();
            List<object> list = apps.ParseXml(Reply(1, 25, 1, App("a"), App("b")));
            Assert.Equal(new[] { "a", "b", "Tail" }, Names(list));
            dayRecommentItem a = (dayRecommentItem)list[0];
            Assert.Equal(new object[] { "a", "Main", "iconurl-a", "languege-a", "paymodel-a", "time-a", "vertion-a", 4.5f, "detail-a", "appid-a" },
                new object[] { a.Infoid, a.Type, a.IconUrl, a.Languege, a.PayModel, a.Time, a.Vertion, a.Grade, a.Detail, a.AppID });
            Assert.Equal(new[] { "a", "b" }, Names(apps.ParseXml(Reply(1, 2, 1, App("a"), App("b")))));

            // Page 1 sets CurrentPage 1 and TotalPage 25. LastPage 2 stands for a pending request
            // for page 2. A topic without detail fails that page, so the counters keep 1 and 25
            // and LastPage drops to 1. A result code of 0 then sets Result to 1 and drops LastPage
            // again, to 0.
            apps.ParseXml(Reply(1, 25, 1, App("a")));
            apps.LastPage = 2;
            Assert.Null(apps.ParseXml(Reply(1, 30, 2, App("c", "detail"))));
            Assert.Equal(new[] { 1, 25, 1 }, new[] { apps.CurrentPage, apps.TotalPage, apps.LastPage });
            Assert.Null(apps.ParseXml(Reply(0, 30, 2, App("c"))));
            Assert.Equal(new[] { 1, 0 }, new[] { apps.Result, apps.LastPage });
        }

        /// <summary>
        /// Languege, paymodel and detail may be missing here, but appid may not. Each failure
        /// lowers LastPage by one: 3 to 2 after the missing appid, then 2 to 1 after a total of
        /// "x", which cannot be parsed.
        /// </summary>
        [Fact]
        public void InstallElvatecBaseNeedsOnlyTheListFields()
        {
            Device.StartDispatcher();
            installElvatecBase apps = new installElvatecBase();
            Assert.Equal(new[] { "a", "Tail" }, Names(apps.ParseXml(Reply(1, 11, 1, App("a", "languege", "paymodel", "detail")))));
            apps.LastPage = 3;
            Assert.Null(apps.ParseXml(Reply(1, 30, 2, App("c", "appid"))));
            Assert.Equal(new[] { 1, 11, 2 }, new[] { apps.CurrentPage, apps.TotalPage, apps.LastPage });
            Assert.Null(apps.ParseXml(XDocument.Parse("<elvatec><page total='x' p='1'/></elvatec>")));
            Assert.Equal(1, apps.LastPage);
            Assert.Null(apps.ParseXml(Reply(0, 1, 1, App("a"))));
            Assert.Equal(1, apps.Result);
        }

        /// <summary>
        /// Unlike the other app parsers, this one skips a topic that lacks zuneid and keeps the
        /// rest. Total 12 still adds a tail row.
        /// </summary>
        [Fact]
        public void DetailAppsClassifySkipsABadTopicAndReadsTheButtonsFields()
        {
            Device.StartDispatcher();
            DetailBoutiqueClassify apps = new DetailBoutiqueClassify();
            List<object> list = apps.ParseXml(Reply(1, 12, 1, App("a"), App("bad", "zuneid"), App("c")));
            Assert.Equal(new[] { "a", "c", "Tail" }, Names(list));
            Assert.Equal("zuneid-a", ((dayRecommentItem)list[0]).zuneid);
            Assert.Equal("localurl-c", ((dayRecommentItem)list[1]).localurl);
            Assert.Null(apps.ParseXml(Reply(0, 1, 1)));
            Assert.Equal(1, apps.Result);
        }

        /// <summary>
        /// A category copies appname into both Infoid and AppName, and lacking classid rejects it.
        /// The boutique reply has total 25 yet yields exactly two rows, with no tail. A failed page
        /// 2 keeps 1 and 25 and drops LastPage from 2 to 1.
        /// </summary>
        [Fact]
        public void AppClassifyAndBoutiqueClassifyParseCategoriesAndCollections()
        {
            Device.StartDispatcher();
            AppClassify categories = new AppClassifyPlay();
            AppClassifyItem category = (AppClassifyItem)categories.ParseXml(Reply(1, 1, 1, App("c"))).Single();
            Assert.Equal(new[] { "c", "c", "detail-c", "classid-c", "classifycount-c", "iconurl-c", "Main" },
                new[] { category.Infoid, category.AppName, category.Detail, category.ClassifyId, category.classifycount, category.IconUrl, category.Type });
            Assert.Null(categories.ParseXml(Reply(1, 1, 1, App("c", "classid"))));
            Assert.Null(categories.ParseXml(Reply(0, 1, 1)));
            Assert.Equal(new object[] { 1, "msg0" }, new object[] { categories.Result, categories.Resultmsg });

            BoutiqueClassify boutiques = new BoutiqueClassify();
            List<object> list = boutiques.ParseXml(Reply(1, 25, 1, App("b1"), App("b2")));
            Assert.Equal(2, list.Count);
            AppClassifyItem boutique = (AppClassifyItem)list[1];
            Assert.Equal(new[] { "b2", "boutiqueid-b2", "bigicon-b2" }, new[] { boutique.AppName, boutique.Boutiqueid, boutique.bigicon });
            boutiques.LastPage = 2;
            Assert.Null(boutiques.ParseXml(Reply(1, 30, 2, App("b3", "bigicon"))));
            Assert.Equal(new[] { 1, 25, 1 }, new[] { boutiques.CurrentPage, boutiques.TotalPage, boutiques.LastPage });
        }

        /// <summary>
        /// Infoid takes the comment's content. A comment without nick fails the page, so LastPage
        /// goes from 1 to 0.
        /// </summary>
        [Fact]
        public void CommentsParseWithATailAndDropTheWholePageOnABadTopic()
        {
            Device.StartDispatcher();
            Comments comments = new Comments { AppId = "1" };
            XElement comment = new XElement("topic", new XElement("floor", "3"), new XElement("content", "好"), new XElement("time", "t"), new XElement("nick", "n"));
            List<object> list = comments.ParseXml(Reply(1, 11, 1, comment));
            Assert.Equal(new[] { "Main", "Tail" }, list.Select(i => ((ElvatecBaseItem)i).Type));
            CommentItem item = (CommentItem)list[0];
            Assert.Equal(new[] { "3", "好", "好", "t", "n" }, new[] { item.Floor, item.Content, item.Infoid, item.Time, item.Nick });
            comment.Element("nick").Remove();
            comments.LastPage = 1;
            Assert.Null(comments.ParseXml(Reply(1, 30, 2, comment)));
            Assert.Equal(new[] { 1, 11, 0 }, new[] { comments.CurrentPage, comments.TotalPage, comments.LastPage });
        }

        /// <summary>
        /// softsize is a byte count. 2621440 is 2.5 × 1024 × 1024, which gives "2.5 MB"; 1536 is
        /// 1.5 × 1024, which gives "1.5 kB"; 512 stays "512 B". The non-numeric "big" topic is
        /// dropped, leaving three rows. "///" in detail becomes a line break.
        /// </summary>
        [Fact]
        public void DetailSoftBaseFormatsTheSizeAndTheLineBreaks()
        {
            Device.StartDispatcher();
            DetailSoftBase details = new DetailSoftBase { AppId = "1" };
            Func<string, XElement> detail = size => new XElement("topic",
                new[] { "iconurl", "appname", "languege", "paymodel", "time", "softsecurity", "vertion", "softclassify", "localurl", "zuneid" }.Select(f => new XElement(f, f)),
                new XElement("grade", "4.5"), new XElement("softsize", size), new XElement("detail", "一///二"));
            List<object> list = details.ParseXml(Reply(1, 1, 1, detail("2621440"), detail("1536"), detail("512"), detail("big")));
            Assert.Equal(new[] { "2.5 MB", "1.5 kB", "512 B" }, list.Select(i => ((DetailSoftItem)i).SoftSize));
            DetailSoftItem first = (DetailSoftItem)list[0];
            Assert.Equal(new[] { "一\n二", "localurl", "zuneid", "softclassify", "softsecurity" }, new[] { first.SoftAbstruct, first.LocalUrl, first.ZuneID, first.SoftClassify, first.SoftSecurity });
            Assert.Null(details.ParseXml(Reply(0, 1, 1)));
        }

        /// <summary>
        /// Only an element named exactly IconUrl is read, so a lowercase iconurl fails page 2 and
        /// CurrentPage stays 1. The tail row here is an installItem with a null IconUrl.
        /// </summary>
        [Fact]
        public void ScreenshotReadsIconUrlAndDropsThePageWithoutIt()
        {
            Device.StartDispatcher();
            Screenshot shots = new Screenshot { AppId = "1" };
            List<object> list = shots.ParseXml(Reply(1, 25, 1, new XElement("topic", new XElement("IconUrl", "s1")), new XElement("topic", new XElement("IconUrl", "s2"))));
            Assert.Equal(new[] { "s1", "s2", null }, list.Select(i => ((installItem)i).IconUrl));
            Assert.Null(shots.ParseXml(Reply(1, 3, 2, new XElement("topic", new XElement("iconurl", "s1")))));
            Assert.Equal(1, shots.CurrentPage);
        }

        /// <summary>
        /// These parsers return null and report only through Result. For CommentResult, code 1
        /// keeps 1, code 0 becomes -1, and a result that is not numeric becomes -2. For LoginBase,
        /// 1 becomes 0 and 0 becomes -1. A reply without isgotologin and page gives -2 along with
        /// the parse-error message.
        /// </summary>
        [Fact]
        public void CommentResultAndLoginBaseCarryTheOutcomeInResult()
        {
            CommentResult comment = new CommentResult();
            Assert.Null(comment.ParseXml(Reply(1, 0, 1)));
            Assert.Equal(new object[] { 1, "msg1" }, new object[] { comment.Result, comment.Resultmsg });
            comment.ParseXml(Reply(0, 0, 1));
            Assert.Equal(new object[] { -1, "msg0" }, new object[] { comment.Result, comment.Resultmsg });
            comment.ParseXml(XDocument.Parse("<elvatec><resultinfo result='x'/></elvatec>"));
            Assert.Equal(-2, comment.Result);

            LoginBase login = new LoginBase();
            login.ParseXml(Reply(1, 0, 1));
            Assert.Equal(0, login.Result);
            login.ParseXml(Reply(0, 0, 1));
            Assert.Equal(-1, login.Result);
            login.ParseXml(XDocument.Parse("<elvatec><resultinfo result='1' resultmsg='m'/></elvatec>"));
            Assert.Equal(new object[] { -2, "解析xml异常" }, new object[] { login.Result, login.Resultmsg });
        }

        /// <summary>
        /// The first parse sets the page counters, and rows are added on the dispatcher thread,
        /// which owns the collection. A refresh compares rows by position: A and C keep their
        /// original objects, B is replaced by X, D is dropped because the new page has only three
        /// rows, and LastPage becomes -1.
        /// </summary>
        [Fact]
        public void AReloadKeepsReplacesAppendsAndRemovesRowsByPosition()
        {
            Device.StartDispatcher();
            DayRecommend apps = new DayRecommend();
            apps.ParseXml(Reply(1, 4, 1));
            ElvatecBaseItem[] old = new[] { "A", "B", "C", "D" }.Select(n => (ElvatecBaseItem)new dayRecommentItem { Infoid = n, AppName = n }).ToArray();
            Device.Run(() => { foreach (ElvatecBaseItem item in old) apps.Items.Add(item); });
            apps.LastPage = 1;
            Assert.Equal(0, NetWrokRequest.RefershPageParseXml(apps, Reply(1, 3, 1, App("A"), App("X"), App("C"))));
            Assert.Equal(new[] { "A", "X", "C" }, apps.Items.Select(i => i.Infoid));
            Assert.Same(old[0], apps.Items[0]);
            Assert.Same(old[2], apps.Items[2]);
            Assert.Equal(-1, apps.LastPage);

            // The next page merges into the list as A, X, C, E. A page with no topics returns
            // PARSE_XML_ERROR and leaves all four rows in place.
            Assert.Equal(0, NetWrokRequest.NetWorkPageParseXml(apps, Reply(1, 5, 1, App("A"), App("X"), App("C"), App("E"))));
            Assert.Equal(new[] { "A", "X", "C", "E" }, apps.Items.Select(i => i.Infoid));
            Assert.Equal((int)NetConst.PARSE_XML_ERROR, NetWrokRequest.NetWorkPageParseXml(apps, Reply(1, 0, 1)));
            Assert.Equal(4, apps.Items.Count);
        }

        /// <summary>
        /// The listener on the next port answers once with a body that is not XML. Callbacks may
        /// arrive off the test thread, so results is locked. Stopping the backend makes the third
        /// download fail with NET_ERROR. The codes are compared in the order they were added.
        /// </summary>
        [Fact]
        public void ADownloadThatFailsOrIsNotXmlReportsItsErrorCode()
        {
            Launch();
            HttpListener notXml = new HttpListener();
            string address = "http://localhost:" + (Service.Port + 1) + "/";
            notXml.Prefixes.Add(address);
            notXml.Start();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                HttpListenerContext context = notXml.GetContext();
                byte[] body = System.Text.Encoding.UTF8.GetBytes("<html");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            List<int> results = new List<int>();
            HandleException done = r => { lock (results) results.Add(r.Result); };
            Device.Run(() => NetWrokRequest.StartDowload(new DetailSoftBase { AppId = "1" }, 1, done, 1));
            Device.Run(() => Delay.LowProfileXmlLoader.AddDownloadItem(new Director { ElvatecBase = new DayRecommend(), DirectorParseXml = NetWrokRequest.NetWorkPageParseXml, DirectorHandleException = done }, new Uri(address), null));
            Assert.True(Device.Until(() => { lock (results) return results.Count == 2; }));
            Service.Stop();
            Device.Run(() => NetWrokRequest.StartDowload(new DayRecommend(), 1, done, 1));
            Assert.True(Device.Until(() => { lock (results) return results.Count == 3; }));
            notXml.Stop();
            Assert.Equal(new[] { (int)NetConst.PARSE_XML_ERROR, (int)NetConst.FILE_ERROR, (int)NetConst.NET_ERROR }, results);
        }

        /// <summary>
        /// GetDownUrl adds the list's query to main_url, and the base is cut off here. Lists that
        /// share a type number differ in bigtype, istop, showtype or order. Keywords are
        /// URL-encoded, so "a &amp;b" becomes "a%20%26b". Categories, comment posts, details and
        /// screenshots send no paging fields.
        /// </summary>
        [Fact]
        public void EachListAsksForItsQueryType()
        {
            Device.StartDispatcher();
            Application app = new Application();
            app.Resources["main_url"] = "http://service/s?v=1";
            Func<ElvatecBase<ElvatecBaseItem>, string> url = b => b.GetDownUrl(2, "").Substring("http://service/s?v=1".Length);
            Assert.Equal("&type=1&bigtype=1&p=2&pagesize=10&total=0", url(new DayRecommend()));
            Assert.Equal("&type=1&bigtype=2&p=2&pagesize=10&total=0", url(new dayRecommendPlay()));
            Assert.Equal("&type=2&bigtype=1&istop=-1&p=2&pagesize=10&total=0", url(new installElvatecBase()));
            Assert.Equal("&type=2&bigtype=2&p=2&pagesize=10&total=0&showtype=1&istop=1", url(new PlayBase()));
            Assert.Equal("&type=3&bigtype=0&p=2&pagesize=10&total=0&order=1", url(new freeElvatecBase()));
            Assert.Equal("&type=3&bigtype=0&p=2&pagesize=10&total=0&order=3", url(new wellcomeElvatecBase()));
            Assert.Equal("&type=4&bigtype=0&order=0&p=2&pagesize=10&total=0", url(new BoutiqueClassify()));
            Assert.Equal("&type=5&bigtype=0&sid=7&p=2&pagesize=10&total=0", url(new DetailBoutiqueClassify { BoutiqueId = "7" }));
            Assert.Equal("&type=6&keywords=a%20%26b&p=2&pagesize=10&total=0", url(new searchElvatecBase { Keywords = "a &b" }));
            Assert.Equal("&type=7&bigtype=1", url(new AppClassify()));
            Assert.Equal("&type=7&bigtype=2", url(new AppClassifyPlay()));
            Assert.Equal("&type=8&bigtype=0&classid=3&p=2&pagesize=10&total=0", url(new DetailAppsClassify { AppClassifyID = "3" }));
            Assert.Equal("&type=9&appid=5&p=2&pagesize=10&total=0", url(new Comments { AppId = "5" }));
            Assert.Equal("&type=10&appid=5&rlycontent=hi", url(new CommentResult { AppId = "5", RplContent = "hi" }));
            Assert.Equal("&type=11&appid=5", url(new DetailSoftBase { AppId = "5" }));
            Assert.Equal("&type=12&appid=5", url(new Screenshot { AppId = "5" }));
        }
    }
}
