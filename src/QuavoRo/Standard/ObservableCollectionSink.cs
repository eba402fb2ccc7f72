/*
 * Serilog sink that passes every event it receives to the LogEventViewModel supplied at
 * construction.
 */
using Serilog.Core;

namespace QuavoRo.Standard
{
    public class ObservableCollectionSink : ILogEventSink
    {
        private readonly LogEventViewModel _viewModel;
        public ObservableCollectionSink(LogEventViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Emit(Serilog.Events.LogEvent logEvent)
        {
            _viewModel.AddLogEvent(logEvent);
        }
    }
}
