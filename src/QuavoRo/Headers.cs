/*
 * Request headers of the report, set to a fixed referer and host.
 */
namespace QuavoRo
{
    public class Headers
    {
        public string Referer { get; set; }
        public string Host { get; set; }
        public Headers()
        {
            this.Referer = "www.roastery.example";
            this.Host = "roastery.example";
        }

    }
}
