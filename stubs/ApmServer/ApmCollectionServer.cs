// A stand-in for the APM collection server: it takes the records that ApmDataReporter posts,
// checks them, prints and keeps them, and answers as ApmDataResponse reads it.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace ApmServer
{
    public class ApmCollectionServer : IDisposable
    {
        private const string ReportPath = "/grail/api/report/raw";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataId;

        public ApmCollectionServer(int port, string dataId = "YOUR_DATA_ID")
        {
            _dataId = dataId;
            _listener.Prefixes.Add(string.Format("http://+:{0}/", port));
        }

        public BlockingCollection<JObject> Records { get; } = new BlockingCollection<JObject>();

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                var (code, message) = Receive(context.Request);
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { code, message }));
                context.Response.StatusCode = code == 0 ? 200 : 400;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private (int, string) Receive(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath != ReportPath)
            {
                return (404, "no such api: " + request.HttpMethod + " " + request.Url.AbsolutePath);
            }

            if (request.Headers["X-Data-Id"] != _dataId)
            {
                return (401, "unknown X-Data-Id: " + request.Headers["X-Data-Id"]);
            }

            JArray records;
            try
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    records = JArray.Parse(reader.ReadToEnd());
                }
            }
            catch (JsonException e)
            {
                return (400, "the body is no JSON array of records: " + e.Message);
            }

            if (records.Any(r => string.IsNullOrEmpty((r as JObject)?["appkey"]?.ToString()) || string.IsNullOrEmpty(r["class"]?.ToString())))
            {
                return (422, "a record has no appkey or class");
            }

            foreach (JObject record in records)
            {
                Console.WriteLine("{0} category3={1} category5={2} priority={3} appkey={4} value={5} digest={6}",
                    record["class"], record["category3"], record["category5"], record["priority"], record["appkey"], record["value"], record["stacktrace_digest"]);
                Records.Add(record);
            }

            return (0, "ok");
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (var server = new ApmCollectionServer(port))
            {
                server.Start();
                Console.WriteLine("APM collection server stand-in on port {0}", port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
