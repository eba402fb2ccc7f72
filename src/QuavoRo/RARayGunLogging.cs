/*
 * Sends an exception to Raygun's entries endpoint as JSON and writes the outcome to LLog.AppLog.
 * The body comes from RaygunRestBody, and the API key header is a fixed string. The HTTP call runs
 * synchronously on the caller's thread. Failures in building the body, sending or reading the
 * response are caught inside and logged rather than thrown.
 */
using QuavoRo;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;


namespace QuavoRo
{
    public static class RARayGunLogging
    {

        /// <summary>
        /// An ExceptionObject that is not an Exception becomes null. Details then fails when it
        /// reads Message, and the outer catch logs that failure.
        /// </summary>
        public static  void PostErrors(UnhandledExceptionEventArgs e)
        {
            PostErrors(e.ExceptionObject as Exception);
        }

        public static void PostErrors(Exception e)
        {

            try
            {
                var data = JsonConvert.SerializeObject(new RaygunRestBody(e));
                WebRequest req = WebRequest.Create(@"https://api.raygun.com/entries");
                req.Method = "POST";
                req.Headers.Add("X-ApiKey", "YOUR_RAYGUN_API_KEY");
                // ContentLength is the character count; ASCII gives one byte per character, so the
                // two counts agree, and non-ASCII characters go out as '?'.
                req.ContentLength = data.Length;
                using (var stream = req.GetRequestStream())
                    stream.Write(Encoding.ASCII.GetBytes(data), 0, data.Length);

                try
                {
                    using (var response = (HttpWebResponse)req.GetResponse())
                    {
                        // Each outcome, including Accepted, is logged at Error level with the
                        // exception's message appended.
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.Accepted:
                                LLog.AppLog.Error("Raygun Accepted Post:" + e.Message);
                                break;
                            case HttpStatusCode.BadRequest:
                                LLog.AppLog.Error("Raygun BadRequest-Could not parse the provided JSON:" + e.Message);
                            break;
                            case HttpStatusCode.Forbidden:
                                LLog.AppLog.Error("Raygun Invalid API Key" + e.Message);
                                break;
                            case HttpStatusCode.RequestEntityTooLarge:
                                LLog.AppLog.Error("Raygun RequestEntityTooLarge-Request entity too large - The maximum size of a JSON payload is 128KB" + e.Message);
                                break;
                            default:
                                LLog.AppLog.Error("Other-Request entity too large - The maximum size of a JSON payload is 128KB" + e.Message);
                                break;
                        }
                        }
                }
                catch (WebException wex)
                {
                    // Failures raised while getting or reading the response land here.
                    LLog.AppLog.Error("Raygun Web" + wex.Message);
                    LLog.AppLog.Error("Raygun Web" + wex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                // Failures in building the body, creating the request or writing the stream land
                // here.
                LLog.AppLog.Error("Raygun " + ex.Message);
                LLog.AppLog.Error("Raygun " + ex.StackTrace);
            }
        }

    }
}
