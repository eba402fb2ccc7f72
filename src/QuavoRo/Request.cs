/*
 * Fills the request section of a report from the local machine. It records the host name and the
 * host's IPv4 addresses, joined by commas. The URL, query string, form and raw data are empty, and
 * the method is fixed to POST.
 */
using System.Net.Sockets;
using System.Net;

namespace QuavoRo
{
    public class Request
    {
        public string hostName { get; set; }
        public string url { get; set; }
        public string httpMethod { get; set; }
        public string iPAddress { get; set; }
        public QueryString queryString { get; set; }
        public RGForm form { get; set; }
        public Headers headers { get; set; }
        public string rawData { get; set; }

        public Request()
        {
            var strHostName = Dns.GetHostName();
            var ipEntry = Dns.GetHostEntry(strHostName);
            string ipAddresses = string.Empty;
            // IPv6 entries are skipped. Two IPv4 addresses A and B give "A,B", and a host with no
            // IPv4 address leaves the string empty.
            foreach (var addr in ipEntry.AddressList)
            {
                if (addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (!string.IsNullOrEmpty(ipAddresses))
                        ipAddresses += "," + addr.ToString();
                    else
                        ipAddresses = addr.ToString();
                }
            }
            this.hostName = strHostName;
            this.url = "";
            this.httpMethod = "POST";
            this.iPAddress = ipAddresses;
            this.queryString = new QueryString();
            this.form = new RGForm();
            this.headers = new Headers();
            this.rawData = string.Empty;
        }
    }
}
