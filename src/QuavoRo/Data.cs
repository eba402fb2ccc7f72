/*
 * Data block of the error payload; Error leaves example at 0.
 */
using Newtonsoft.Json;

namespace QuavoRo
{
    public class Data
    {
        public int example { get; set; }
    }
}
