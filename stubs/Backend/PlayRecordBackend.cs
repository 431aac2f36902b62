// Replacement for the game's play-record backend, which can't be had here (Cloud posts each play record to
// url + "progress"): an HTTP listener on 127.0.0.1 that keeps each posted JSON body in arrival order and answers
// with the number kept.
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
        readonly HttpListener listener = new HttpListener();

        // The address to give Cloud, e.g. "http://127.0.0.1:40123/".
        public string Url { get; private set; }

        public IReadOnlyList<string> Records
        {
            get { lock (records) return records.ToArray(); }
        }

        public void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string answer = "not found";
                context.Response.StatusCode = 404;
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/progress")
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    lock (records)
                    {
                        records.Add(body);
                        answer = records.Count.ToString();
                    }
                    context.Response.StatusCode = 200;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
