/*
 * Describes the reporting client. The name and version come from the assembly of the method that
 * calls this constructor, and Details is the caller that builds it; the client URL is a fixed
 * string.
 */
using System;
using System.Reflection;

namespace QuavoRo
{
    public class Client
    {
        public string name { get; set; }
        public string version { get; set; }
        public string clientUrl { get; set; }
        public Client()
        {
            Assembly assem = Assembly.GetCallingAssembly();
            name = assem.FullName;
            version = assem.GetName().Version.ToString();
            clientUrl = "LSRHMIObjects.Globals.Client";
        }
    }
}
