// Stand-in for Raygun's server, which is never reached: a HttpListener on a loopback port that
// takes POST /entries. Starting it routes Raygun's address (https://api.raygun.com/) in this
// process to the newest started server, so neither QuavoRo's code nor its fixed address changes.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Stubs
{
    public record RaygunEntry(string? ApiKey, string Body, int StatusCode);

    public sealed class RaygunStandInServer : IDisposable
    {
        private const string RaygunPrefix = "https://api.raygun.com/";

        private static Uri? s_current;

        private readonly string _apiKey;
        private readonly HttpListener _listener = new();
        private readonly List<RaygunEntry> _entries = new();

        /// <summary>
        /// Starts a server that accepts entries posted with this API key.
        /// </summary>
        public RaygunStandInServer(string apiKey)
        {
            _apiKey = apiKey;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(BaseAddress.ToString());
            _listener.Start();
            _ = Task.Run(ServeAsync);

            s_current = BaseAddress;
#pragma warning disable SYSLIB0014 // WebRequest, as the code under test uses it.
            // A prefix can be registered once per process; later servers are reached via s_current.
            WebRequest.RegisterPrefix(RaygunPrefix, new Redirect());
#pragma warning restore SYSLIB0014
        }

        public Uri BaseAddress { get; }

        public IReadOnlyList<RaygunEntry> Entries
        {
            get
            {
                lock (_entries)
                {
                    return _entries.ToList();
                }
            }
        }

        /// <summary>
        /// Waits until at least count entries arrived or the timeout ran out.
        /// </summary>
        public bool WaitForEntries(int count, int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (Entries.Count < count && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
            return Entries.Count >= count;
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.HttpMethod != "POST" || request.Url?.AbsolutePath != "/entries")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var apiKey = request.Headers["X-ApiKey"];
            var status = apiKey != _apiKey ? 403 : IsJson(body) ? 202 : 400;
            lock (_entries)
            {
                _entries.Add(new RaygunEntry(apiKey, body, status));
            }
            context.Response.StatusCode = status;
            context.Response.Close();
        }

        private static bool IsJson(string body)
        {
            try
            {
                using (JsonDocument.Parse(body))
                {
                    return true;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private sealed class Redirect : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
#pragma warning disable SYSLIB0014
                return WebRequest.Create(new Uri(s_current!, uri.PathAndQuery));
#pragma warning restore SYSLIB0014
            }
        }
    }
}
