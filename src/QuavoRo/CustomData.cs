/*
 * Carries an exception's message and stack-trace text for a breadcrumb. The parameterless form
 * leaves both empty, and the exception form needs a non-null argument.
 */
using System;

namespace QuavoRo
{
    public class CustomData
    {
        public string StackTrace { get; set; }
        public string Message { get; set; }
        public CustomData()
        {
            StackTrace = string.Empty;
            Message = string.Empty;
        }
        public CustomData(Exception ex)
        {
            StackTrace = ex.StackTrace;
            Message = ex.Message;
        }

    }

}
