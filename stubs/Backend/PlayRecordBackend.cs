// Stand-in for the game's play-record backend (Cloud posts each play record to url + "progress"):
// a local HTTP server that keeps every posted JSON body in arrival order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Backend
{
    public class PlayRecordBackend : IDisposable
    {
        readonly List<string> records = new List<string>();
        HttpListener listener;
        Task loop;

        public string Url { get; private set; }

        public IReadOnlyList<string> Records
        {
            get { lock (records) return records.ToArray(); }
        }

        public void Start()
        {
            if (listener != null) throw new InvalidOperationException("PlayRecordBackend already started");
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                string url = "http://127.0.0.1:" + port + "/";
                var l = new HttpListener();
                l.Prefixes.Add(url);
                try { l.Start(); }
                catch (HttpListenerException) when (attempt < 5) { l.Close(); continue; } // port taken meanwhile
                listener = l;
                Url = url;
                break;
            }
            loop = Task.Run(AcceptLoop);
        }

        async Task AcceptLoop()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync().ConfigureAwait(false); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { break; }
                try { Handle(ctx); }
                catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException) { }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            int status = 404;
            string answer = "not found";
            if (req.HttpMethod == "POST" && req.Url.AbsolutePath == "/progress")
            {
                string body;
                using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
                    body = reader.ReadToEnd();
                int count;
                lock (records) { records.Add(body); count = records.Count; }
                status = 200;
                answer = count.ToString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            res.StatusCode = status;
            res.ContentType = "text/plain; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }

        public void Dispose()
        {
            var l = listener;
            if (l == null) return;
            try { l.Stop(); } catch (ObjectDisposedException) { }
            try { loop?.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
            l.Close();
            listener = null;
            loop = null;
        }
    }
}
