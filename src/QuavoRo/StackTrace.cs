/*
 * One stack-frame entry of the report. The constructor ignores the exception it receives and sets
 * fixed names, with line and column 0, so no real frame data is carried.
 */
using System;

namespace QuavoRo
{
    public class StackTrace
    {
        public Int32 lineNumber { get; set; }
        public string className { get; set; }
        public Int32 columnNumber { get; set; }
        public string fileName { get; set; }
        public string methodName { get; set; }
        public StackTrace(Exception ex)
        {
            this.lineNumber = 0;
            this.className = "Roaster Screen Code";
            this.columnNumber = 0;
            this.fileName = "roasterhmicode";
            this.methodName = "brokenmethod";
        }
    }
}
