/*
 * Builds the body of a crash report from one exception. It creates the client, error, environment,
 * request, response and user parts, adds one fixed tag and a single error-level breadcrumb.
 * Optional window bounds go to the environment, and optional user data is stored as given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuavoRo
{
    public class Details
    {
        public string machineName { get; set; }
        public string groupingKey { get; set; }
        public string version { get; set; }
        public Client client { get; set; }
        public Error error { get; set; }
        public MyEnvironment environment { get; set; }
        public List<string> tags { get; set; }
        public UserCustomData userCustomData { get; set; }
        public Request request { get; set; }
        public Response response { get; set; }
        public User user { get; set; }
        public List<Breadcrumb> breadcrumbs { get; set; }

        /// <summary>
        /// ex must not be null, because Error, CustomData and the breadcrumb all read its Message.
        /// RaygunRestBody passes only the exception, so screen and user_data stay null there.
        /// </summary>
        public Details(Exception ex, Rectangle? screen = null, UserCustomData user_data = null)
        {
            this.client = new Client();
            this.error = new Error(ex);
            this.environment = new MyEnvironment(screen);
            this.tags = new List<string>();
            this.tags.Add("RoasterHMI");
            this.userCustomData = user_data;
            // Request runs DNS lookups for this host each time a report is built, and those
            // lookups can throw.
            this.request = new Request();
            this.response = new Response();
            this.user = new User();
            this.breadcrumbs = new List<Breadcrumb>();
            Breadcrumb bcrumb = new Breadcrumb();
            // Seconds since 1970 from ticks. The parsed 1970 date depends on the current culture's
            // date order, though both readings give the same day here.
            bcrumb.timeStamp = (DateTime.UtcNow.Ticks - DateTime.Parse("01/01/1970 00:00:00").Ticks) / TimeSpan.TicksPerSecond;
            bcrumb.level = "error";
            bcrumb.type = "console";
            bcrumb.category = "exception";
            bcrumb.message = ex.Message;
            bcrumb.className = "HMI Code";
            bcrumb.methodName = "HMI Code";
            bcrumb.lineNumber = 0;
            bcrumb.customData = new CustomData(ex);
            // After this the list holds exactly one breadcrumb.
            this.breadcrumbs.Add(bcrumb);
        }
    }
}
