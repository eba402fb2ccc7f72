// Stand-in for Serilog.Sinks.InMemory, which NuGet does not serve here: a sink that keeps every
// event it gets, and the WriteTo.InMemory() extension that RalrinorLogger calls.
using System.Collections.Concurrent;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog.Sinks.InMemory
{
    public class InMemorySink : ILogEventSink
    {
        private readonly ConcurrentQueue<LogEvent> _logEvents = new();

        /// <summary>
        /// The one sink that WriteTo.InMemory() writes to.
        /// </summary>
        public static InMemorySink Instance { get; } = new();

        public IEnumerable<LogEvent> LogEvents => _logEvents;

        public void Emit(LogEvent logEvent)
        {
            _logEvents.Enqueue(logEvent);
        }
    }

    public static class InMemorySinkExtensions
    {
        public static LoggerConfiguration InMemory(this LoggerSinkConfiguration sinkConfiguration)
        {
            return sinkConfiguration.Sink(InMemorySink.Instance);
        }
    }
}
