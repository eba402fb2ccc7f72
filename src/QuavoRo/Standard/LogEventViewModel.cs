/*
 * Turns Serilog events into display entries and keeps the newest of them in an observable
 * collection. AddLogEvent wraps each event in LSRLogEvent, which renders the message and maps the
 * level, then appends it and drops the oldest entry once the cap is reached.
 */
using RaltaTia;
using Serilog.Events;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace QuavoRo.Standard
{
    [DebuggerDisplay(@"{GetDebuggerDisplay(),nq}")]
    public class LSRLogEvent
    {
        public DateTimeOffset Timestamp { get; set; }
        public string Message { get; set; }
        public QuavoRo.LSRLevel Level { get; set; }
        public Exception Exception { get; set; }

        public LSRLogEvent(LogEvent le)
        {
            Timestamp = le.Timestamp;
            // Renders the template, so placeholders such as {Name} show the logged values.
            Message = le.RenderMessage();
            // Converts the Serilog level to the QuavoRo level, whose display name ToString prints.
            Level = le.Level.ToRalrinor();
            Exception = le.Exception;
        }
        public override string ToString()
        {
            var level = Level.GetEnumDisplayName();
            // When an exception is present, its text follows the message on the same line after a
            // space.
            return Exception != null
                ? $"[{Timestamp:yyyy-MM-dd HH:mm:ss.fff} {level}] {Message} {Exception}"
                : $"[{Timestamp:yyyy-MM-dd HH:mm:ss.fff} {level}] {Message}";
        }
        private string GetDebuggerDisplay()
        {
            return this.ToString();
        }
    }

    public class LogEventViewModel
    {
        private const int MaxLogEntries = 10000;
        public void AddLogEvent(LogEvent logEvent)
        {
            var entry = new LSRLogEvent(logEvent);
            // At 10000 entries the first, oldest item is removed before the append, so the count
            // stays at the cap.
            if (LogEvents.Count >= MaxLogEntries)
            {
                LogEvents.RemoveAt(0);
            }
            LogEvents.Add(entry);
        }

        public ObservableCollection<LSRLogEvent> LogEvents { get; } = new ObservableCollection<LSRLogEvent>();
    }
}
