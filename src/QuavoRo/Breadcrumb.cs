/*
 * Holds one breadcrumb entry of a crash report; Details fills a single one per exception, with a
 * seconds-since-1970 timestamp, the exception's message and its stack text.
 */
using System;

namespace QuavoRo
{
    public class Breadcrumb
    {
        public Int64 timeStamp { get; set; }
        public string level { get; set; }
        public string type { get; set; }

        public string category { get; set; }
        public string message { get; set; }
        public string className { get; set; }
        public string methodName { get; set; }
        public Int32 lineNumber { get; set; }
        public CustomData customData { get; set; }
    }
}
