using System;

namespace QuavoRo
{
   
    /// <summary>
    /// Order runs from Verbose up to Fatal. Both mappings depend on these member names.
    /// </summary>
    public enum LSRLevel
    {
        //
        // Summary:
        //     Verbose Log level
        Verbose,
        //
        // Summary:
        //     Debug Log level
        Debug,
        //
        // Summary:
        //     Information Log level
        Information,
        //
        // Summary:
        //     Warning Log level
        Warning,
        //
        // Summary:
        //     Error Log level
        Error,
        //
        // Summary:
        //     Fatal Log level
        Fatal
    }

    /// <summary>
    /// Rolling intervals for configuration; LLog.Init rolls by size and does not use these.
    /// </summary>
    public enum LSRRollingInterval
    {
        //
        // Summary:
        //     Rolls an infinite rolling log file for all the time.
        Infinite,
        //
        // Summary:
        //     Rolls every year.
        Year,
        //
        // Summary:
        //     Rolls every month.
        Month,
        //
        // Summary:
        //     Rolls every day.
        Day,
        //
        // Summary:
        //     Rolls every hour.
        Hour,
        //
        // Summary:
        //     Rolls every minute.
        Minute
    }

    /// <summary>
    /// Every overload that takes an exception is expected to log and report it.
    /// </summary>
    public interface IRalrinorLogger
    {

        System.IO.DirectoryInfo GetLogDirectory();

        void Debug(object message);
        void Debug(object message, Exception exception);
        void Info(object message);
        void Info(object message, Exception exception);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void Error(object message);
        void Error(object message, Exception exception);
        void Fatal(object message);
        void Fatal(object message, Exception exception);
    }
}
