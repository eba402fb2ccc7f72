/*
 * Describes the exception for the report: its message, an empty inner error and data block, a
 * fixed class name, and a stack-trace list with one entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection.Emit;

namespace QuavoRo
{
    public class Error
    {
        public InnerError innerError { get; set; }
        public Data data { get; set; }
        public string className { get; set; }
        public string message { get; set; }
        public List<StackTrace> stackTrace { get; set; }

        public Error(Exception ex)
        {
            this.innerError = new InnerError();
            this.data = new Data();
            this.className = "HMI Class";
            this.message = ex.Message;
            this.stackTrace = new List<StackTrace>();
            // Resolves to QuavoRo.StackTrace, not the System.Diagnostics type, because a type in
            // the enclosing namespace wins over a using directive. Its frame values are fixed and
            // not read from ex.
            StackTrace st = new StackTrace(ex);
            this.stackTrace.Add(st);
        }
    }
}
