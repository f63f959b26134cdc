using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Performace;

namespace Delay
{
    /// <summary>
    /// Downloads the queued XML requests one at a time on its own worker thread, never the UI thread
    /// (the parse methods wait on the dispatcher). Each reply is kept in isolated storage under a
    /// name made from its URL, loaded as XDocument and handed to the request's Director.
    /// </summary>
    public static class LowProfileXmlLoader
    {
        private const string CacheFolder = "XmlCache";
        private static readonly Queue<PendingRequest> _pendingRequests = new Queue<PendingRequest>();
        private static readonly HttpClient _client = new HttpClient();
        private static Thread _thread;
        private static bool _isEnabled = true;

        private class PendingRequest
        {
            public Director Director;
            public Uri Uri;
            public object Storage;
        }

        /// <summary>
        /// While false, queued requests wait.
        /// </summary>
        public static bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                lock (_pendingRequests)
                {
                    _isEnabled = value;
                    Monitor.PulseAll(_pendingRequests);
                }
            }
        }

        public static void AddDownloadItem(Director director, Uri uri, object storage)
        {
            lock (_pendingRequests)
            {
                _pendingRequests.Enqueue(new PendingRequest { Director = director, Uri = uri, Storage = storage });
                if (_thread == null)
                {
                    _thread = new Thread(WorkerThreadProc) { IsBackground = true };
                    _thread.Start();
                }
                Monitor.PulseAll(_pendingRequests);
            }
        }

        /// <summary>
        /// The kept reply for this URL, or null when none was kept.
        /// </summary>
        public static Stream LoadCachedImage(Uri uri)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                string name = CacheName(uri);
                if (!store.FileExists(name))
                {
                    return null;
                }
                using (Stream stream = store.OpenFile(name, FileMode.Open, FileAccess.Read))
                {
                    MemoryStream copy = new MemoryStream();
                    stream.CopyTo(copy);
                    copy.Position = 0;
                    return copy;
                }
            }
        }

        private static string CacheName(Uri uri)
        {
            return CacheFolder + "/" + Performance.MD5.GetMd5String(uri.AbsoluteUri) + ".xml";
        }

        /// <summary>
        /// A failed download gives NET_ERROR and a reply that is not XML FILE_ERROR; otherwise Result
        /// is what DirectorParseXml returns.
        /// </summary>
        private static void WorkerThreadProc()
        {
            while (true)
            {
                PendingRequest request;
                lock (_pendingRequests)
                {
                    while (_pendingRequests.Count == 0 || !_isEnabled)
                    {
                        Monitor.Wait(_pendingRequests);
                    }
                    request = _pendingRequests.Dequeue();
                }

                ReturenStorage result = new ReturenStorage { Storage = request.Storage };
                byte[] reply = null;
                try
                {
                    reply = _client.GetByteArrayAsync(request.Uri).Result;
                }
                catch (Exception)
                {
                    result.Result = (int)NetConst.NET_ERROR;
                }
                if (reply != null)
                {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        store.CreateDirectory(CacheFolder);
                        using (Stream stream = store.OpenFile(CacheName(request.Uri), FileMode.Create, FileAccess.Write))
                        {
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                    try
                    {
                        XDocument xdoc = XDocument.Load(new MemoryStream(reply));
                        result.Result = request.Director.DirectorParseXml(request.Director.ElvatecBase, xdoc);
                    }
                    catch (XmlException)
                    {
                        result.Result = (int)NetConst.FILE_ERROR;
                    }
                }
                request.Director.DirectorHandleException(result);
            }
        }
    }
}
