// Stand-in for Mindscape.Raygun4Net's RaygunClient, which NuGet does not serve here: only the
// members that QuavoRo calls. It posts each exception as JSON to Raygun's entries address, the
// same one RARayGunLogging uses, so the Raygun stand-in server receives it in tests and the example.
using System.Net;
using System.Text;
using System.Text.Json;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        private const string EntriesAddress = "https://api.raygun.com/entries";

        private readonly string _apiKey;

        public RaygunClient(string apiKey)
        {
            _apiKey = apiKey;
        }

        /// <summary>
        /// Posts the exception on a background task; a failure is swallowed and never reaches the
        /// caller.
        /// </summary>
        public Task SendInBackground(Exception exception)
        {
            return Task.Run(() =>
            {
                try
                {
                    Send(exception);
                }
                catch (Exception)
                {
                }
            });
        }

        private void Send(Exception exception)
        {
            var body = JsonSerializer.Serialize(new
            {
                occurredOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                details = new
                {
                    error = new
                    {
                        className = exception.GetType().FullName,
                        message = exception.Message,
                        stackTrace = exception.StackTrace
                    }
                }
            });
            var bytes = Encoding.UTF8.GetBytes(body);

#pragma warning disable SYSLIB0014 // WebRequest, as RARayGunLogging uses it.
            WebRequest req = WebRequest.Create(EntriesAddress);
#pragma warning restore SYSLIB0014
            req.Method = "POST";
            req.ContentType = "application/json";
            req.Headers.Add("X-ApiKey", _apiKey);
            req.ContentLength = bytes.Length;
            using (var stream = req.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            using (req.GetResponse())
            {
            }
        }
    }
}
