// Stand-in for MicroGrid's web service: serves /login and /service?v=1&type=N from data.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Backend
{
    public class Server
    {
        // Element names the app's list parsers read, in this order.
        static readonly string[] ListFields = { "iconurl", "appname", "languege", "paymodel", "time", "vertion", "grade", "detail", "appid" };
        static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        readonly HttpListener listener = new HttpListener();
        readonly object sync = new object();
        List<XElement> apps, categories, boutiques;
        List<Comment> comments;

        public int Port { get; private set; }

        /// <summary>Decoded query of every login request, in order. Lock on the list to read it.</summary>
        public List<Dictionary<string, string>> Logins { get; } = new List<Dictionary<string, string>>();

        class Comment
        {
            public string AppId, Time, Nick, Content;
        }

        /// <summary>Loads data.xml, starts listening on http://localhost:{port}/ and returns at once.</summary>
        public static Server Start(int port)
        {
            var server = new Server { Port = port };
            server.Load(Path.Combine(AppContext.BaseDirectory, "data.xml"));
            server.listener.Prefixes.Add("http://localhost:" + port + "/");
            server.listener.Start();
            var thread = new Thread(server.Loop) { IsBackground = true, Name = "Backend" };
            thread.Start();
            return server;
        }

        public void Stop()
        {
            try { listener.Close(); } catch (Exception) { }
        }

        void Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            apps = root.Element("apps").Elements("app").ToList();
            categories = root.Element("categories").Elements("category").ToList();
            boutiques = root.Element("boutiques").Elements("boutique").ToList();
            comments = root.Element("comments").Elements("comment").Select(c => new Comment
            {
                AppId = (string)c.Attribute("appid"),
                Time = (string)c.Attribute("time"),
                Nick = (string)c.Attribute("nick"),
                Content = (string)c.Attribute("content")
            }).ToList();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; } // listener stopped
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int qm = raw.IndexOf('?');
                string path = qm < 0 ? raw : raw.Substring(0, qm);
                string query = qm < 0 ? "" : raw.Substring(qm + 1);
                Console.WriteLine(ctx.Request.HttpMethod + " " + Uri.UnescapeDataString(raw));

                XElement answer = null;
                if (path == "/login")
                {
                    var q = ParseQuery(query);
                    lock (Logins) Logins.Add(q);
                    answer = Answer(1, "登录成功");
                }
                else if (path == "/service")
                {
                    answer = Service(ParseQuery(query));
                }

                if (answer == null)
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    return;
                }
                byte[] body = Utf8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                try { ctx.Response.Abort(); } catch (Exception) { }
            }
        }

        /// <summary>Splits on '&amp;' and '=' and decodes with UnescapeDataString ('+' stays '+'). The first occurrence of a key wins.</summary>
        static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (string part in query.Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
                if (!result.ContainsKey(key)) result[key] = value;
            }
            return result;
        }

        static int Num(Dictionary<string, string> q, string key, int fallback)
        {
            string s;
            int n;
            return q.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
        }

        static string Str(Dictionary<string, string> q, string key)
        {
            string s;
            return q.TryGetValue(key, out s) ? s : "";
        }

        static XElement Answer(int result, string msg)
        {
            return new XElement("elvatec", new XElement("resultinfo",
                new XAttribute("result", result), new XAttribute("resultmsg", msg), new XAttribute("isgotologin", 0)));
        }

        /// <summary>A result 1 answer holding page (p, pagesize) of the items, with total = number of items.</summary>
        static XElement Paged(Dictionary<string, string> q, IEnumerable<XElement> items)
        {
            var all = items.ToList();
            int p = Math.Max(1, Num(q, "p", 1));
            int size = Num(q, "pagesize", 0);
            var page = size > 0 ? all.Skip((p - 1) * size).Take(size) : all;
            XElement answer = Answer(1, "成功");
            answer.Add(new XElement("page", new XAttribute("total", all.Count), new XAttribute("p", p)));
            answer.Add(page);
            return answer;
        }

        static XElement Topic(XElement source, IEnumerable<string> fields)
        {
            return new XElement("topic", fields.Select(f => new XElement(f, Field(source, f))));
        }

        // Data attributes use the element names, except an app's and a collection's names.
        static string Field(XElement source, string name)
        {
            if (name == "appname") name = "name";
            return (string)source.Attribute(name) ?? "";
        }

        // bigtype 1 or 2 selects apps or games; anything else selects both.
        static IEnumerable<XElement> OfBigType(IEnumerable<XElement> items, int bigtype)
        {
            return bigtype == 1 || bigtype == 2 ? items.Where(a => (string)a.Attribute("bigtype") == bigtype.ToString()) : items;
        }

        XElement FindApp(Dictionary<string, string> q)
        {
            return apps.FirstOrDefault(a => (string)a.Attribute("appid") == Num(q, "appid", 0).ToString());
        }

        static double Grade(XElement app)
        {
            return double.Parse((string)app.Attribute("grade"), CultureInfo.InvariantCulture);
        }

        XElement Service(Dictionary<string, string> q)
        {
            int bigtype = Num(q, "bigtype", 0);
            var withLinks = ListFields.Concat(new[] { "zuneid", "localurl" }).ToArray();
            switch (Num(q, "type", 0))
            {
                case 1: // daily list
                    return Paged(q, OfBigType(apps, bigtype).Select(a => Topic(a, ListFields)));
                case 2: // istop=1: only the top ones
                    {
                        var list = OfBigType(apps, bigtype);
                        if (Num(q, "istop", 0) == 1) list = list.Where(a => (string)a.Attribute("top") == "1");
                        return Paged(q, list.Select(a => Topic(a, ListFields)));
                    }
                case 3: // order=1: free only; order=3: best grade first
                    {
                        var list = OfBigType(apps, bigtype);
                        int order = Num(q, "order", 0);
                        if (order == 1) list = list.Where(a => (string)a.Attribute("paymodel") == "免费");
                        if (order == 3) list = list.OrderByDescending(Grade).ThenBy(a => int.Parse((string)a.Attribute("appid")));
                        return Paged(q, list.Select(a => Topic(a, ListFields)));
                    }
                case 4: // boutique collections
                    return Paged(q, boutiques.Select(b => Topic(b, new[] { "iconurl", "appname", "detail", "boutiqueid", "bigicon" })));
                case 5: // apps of a collection, in the collection's order
                    {
                        var b = boutiques.FirstOrDefault(x => (string)x.Attribute("boutiqueid") == Num(q, "sid", 0).ToString());
                        var ids = b == null ? new string[0] : ((string)b.Attribute("apps")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        var list = ids.Select(id => apps.FirstOrDefault(a => (string)a.Attribute("appid") == id)).Where(a => a != null);
                        return Paged(q, list.Select(a => Topic(a, withLinks)));
                    }
                case 6: // search in names and details
                    {
                        string key = Str(q, "keywords");
                        var list = key.Length == 0 ? Enumerable.Empty<XElement>() : apps.Where(a =>
                            Field(a, "appname").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            Field(a, "detail").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
                        return Paged(q, list.Select(a => Topic(a, ListFields)));
                    }
                case 7: // categories with their computed app count; no paging
                    {
                        var list = OfBigType(categories, bigtype).Select(c =>
                        {
                            string id = (string)c.Attribute("classid");
                            var t = Topic(c, new[] { "iconurl", "appname", "detail", "classid" });
                            t.Add(new XElement("classifycount", apps.Count(a => (string)a.Attribute("classid") == id)));
                            return t;
                        });
                        return Paged(new Dictionary<string, string>(), list);
                    }
                case 8: // apps of a category
                    {
                        string id = Num(q, "classid", 0).ToString();
                        return Paged(q, apps.Where(a => (string)a.Attribute("classid") == id).Select(a => Topic(a, withLinks)));
                    }
                case 9: // comments, newest first; floor 1 is the first one posted
                    {
                        string id = Num(q, "appid", 0).ToString();
                        var topics = new List<XElement>();
                        lock (sync)
                        {
                            var list = comments.Where(c => c.AppId == id).ToList();
                            for (int i = list.Count - 1; i >= 0; i--)
                                topics.Add(new XElement("topic", new XElement("floor", i + 1), new XElement("content", list[i].Content),
                                    new XElement("time", list[i].Time), new XElement("nick", list[i].Nick)));
                        }
                        return Paged(q, topics);
                    }
                case 10: // post a comment
                    {
                        XElement app = FindApp(q);
                        if (app == null) return Answer(0, "应用不存在");
                        string content = Str(q, "rlycontent");
                        if (content.Trim().Length == 0) return Answer(0, "评论内容不能为空");
                        var c = new Comment { AppId = (string)app.Attribute("appid"), Content = content, Nick = "游客",
                            Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) };
                        lock (sync) comments.Add(c);
                        return Answer(1, "评论成功");
                    }
                case 11: // one app's details
                    {
                        XElement app = FindApp(q);
                        if (app == null) return Answer(0, "应用不存在");
                        var cat = categories.FirstOrDefault(c => (string)c.Attribute("classid") == (string)app.Attribute("classid"));
                        var t = new XElement("topic");
                        foreach (string f in new[] { "iconurl", "appname", "languege", "paymodel", "time", "softsecurity", "vertion", "grade" })
                            t.Add(new XElement(f, Field(app, f)));
                        t.Add(new XElement("softclassify", cat == null ? "" : (string)cat.Attribute("name")));
                        foreach (string f in new[] { "softsize", "detail", "localurl", "zuneid" })
                            t.Add(new XElement(f, Field(app, f)));
                        return Paged(new Dictionary<string, string>(), new[] { t });
                    }
                case 12: // screenshots, one IconUrl per topic
                    {
                        XElement app = FindApp(q);
                        if (app == null) return Answer(0, "应用不存在");
                        var shots = Field(app, "shots").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        return Paged(q, shots.Select(s => new XElement("topic", new XElement("IconUrl", s))));
                    }
                default:
                    return Answer(0, "未知请求");
            }
        }
    }
}
