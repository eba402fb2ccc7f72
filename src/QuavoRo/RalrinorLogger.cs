/*
 * Configures the process-wide Serilog logger from a QuavoRoConfig and exposes level-named methods
 * that forward text messages to it. The constructor resolves the file and test-log paths first,
 * which also updates the path fields that GetLogDirectory reads. It then adds each enabled output
 * and replaces the static Log.Logger. Error and Fatal calls also send an exception to Raygun when
 * a client was created. ChangeTestLogFileName later redirects the test sink, and Dispose flushes
 * and closes the static logger.
 */
using System.Diagnostics.CodeAnalysis;

using QuavoRo.Standard;

using RaltaTia;

using Microsoft.Extensions.Options;

using Mindscape.Raygun4Net;

using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Exceptions;
using Serilog.Sinks.InMemory;
using Serilog.Sinks.SystemConsole.Themes;

namespace QuavoRo
{
    /// <summary>
    /// Builds the process-wide Serilog logger from QuavoRoConfig. Each output is added only when
    /// its Enable flag is set.
    /// </summary>
    public class RalrinorLogger : IRalrinorLogger
    {
        /// <summary>
        /// Fallback directory and file names used until the constructor resolves configured paths;
        /// the default file log path combines to ./LSRLogFile.log.
        /// </summary>
        private const string STR_DEF_DIR = ".";
        private const string STR_DEFAULT_LOG = "LSRLogFile.log";
        private const string STR_DEFAULT_TEST_LOG = "LSRTestLog.log";

        /// <summary>
        /// Stays null when the constructor got no options, which turns every logging method below
        /// into a no-op through the null-conditional calls.
        /// </summary>
        private readonly ILogger _ser_logger;

        private bool disposedValue;
        private readonly QuavoRoConfig _config;
        /// <summary>
        /// Stays null unless EnableRaygun is set and RaygunApiKey is non-empty, so Error and Fatal
        /// send nothing to Raygun otherwise.
        /// </summary>
        private RaygunClient _raygunClient;

        private TestLogSink _testLogSink;
        public LogEventViewModel ViewModel 
        { 
            get 
            { 
                return _viewModel; 
            } 
        }

        /// <summary>
        /// Reads LogFileDirectory as updated by VerifyLoggerPathIfApplicable, and falls back to the
        /// current directory when it is empty or does not exist on disk.
        /// </summary>
        public DirectoryInfo GetLogDirectory()
        {
            DirectoryInfo log_dir = new DirectoryInfo(LogFileDirectory);

            if (!string.IsNullOrEmpty(LogFileDirectory) && log_dir.Exists)
            {
                return log_dir;
            }
            else
            {
                return new DirectoryInfo(STR_DEF_DIR);
            }
        }

        string LogFileName = STR_DEFAULT_LOG;
        string LogFileDirectory = STR_DEF_DIR;
        string TestLogFileName = STR_DEFAULT_TEST_LOG;
        string TestLogFileDirectory = STR_DEF_DIR;
        private readonly LogEventViewModel _viewModel = new();

        public RalrinorLogger(IOptions<QuavoRoConfig>? config)
        {
            // Without options nothing is configured: the static Log.Logger is left as it was and
            // _config stays null.
            if (config == null)
            {
                return;
            }

            _config = config.Value;

            if (_config.EnableRaygun && !string.IsNullOrEmpty(_config.RaygunApiKey))
            {
                _raygunClient = new RaygunClient(_config.RaygunApiKey);
            }

            // Runs whether or not EnableFile is set, and updates LogFileName and LogFileDirectory
            // as a side effect.
            string full_log_path = VerifyLoggerPathIfApplicable(GetLogFilePath());

            var levelSwitch = new LoggingLevelSwitch(_config.Level.ToSerilog());

            // A null RollingInterval becomes the enum's default value before conversion.
            var rollingInterval = _config.RollingInterval.GetValueOrDefault().ToSerilog();

            var loggerConfig = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(levelSwitch)
                .Enrich.WithExceptionDetails();

            if (_config.EnableDebug)
            {
                // Each filtered sub-logger uses a predicate that ignores the event and returns the
                // flag, which is true inside these branches, so every event at or above the
                // minimum level passes.
                loggerConfig.WriteTo.Logger(lc =>
                    lc.Filter.ByIncludingOnly(GetFilterPredicate(_config.EnableDebug))
                        .WriteTo.Debug());
            }

            if (_config.EnableConsole)
            {
                loggerConfig.WriteTo.Logger(lc =>
                    lc.Filter.ByIncludingOnly(GetFilterPredicate(_config.EnableConsole))
                        .WriteTo.Console(theme: AnsiConsoleTheme.Code));
            }

            // shared: true lets several processes write the same file; the size limit and rolling
            // interval come from config.
            if (_config.EnableFile)
            {
                // File Log Loger Configuration
                loggerConfig.WriteTo.Logger(lc =>
                    lc.Filter.ByIncludingOnly(GetFilterPredicate(_config.EnableFile))
                        .WriteTo.File(full_log_path,
                            fileSizeLimitBytes: _config.FileSizeByteLimit,
                            shared: true,
                            rollingInterval: rollingInterval));
            }

            if (_config.EnableObservable)
            {
                // Added directly, without the sub-logger filter the other outputs use.
                loggerConfig.WriteTo.Sink(new ObservableCollectionSink(_viewModel));
            }

            if (_config.EnableMemory)
            {
                loggerConfig.WriteTo.Logger(mem =>
                    mem.Filter.ByIncludingOnly(GetFilterPredicate(_config.EnableMemory))
                        .WriteTo.InMemory());
            }

            if (_config.EnableTestLog)
            {
                // The configured TestLogPath can fall back to ./LSRTestLog.log when it is empty.
                var test_path = VerifyTestLoggerPathIfApplicable(_config.TestLogPath);

                _testLogSink = new TestLogSink(test_path);

                loggerConfig.WriteTo.Sink(_testLogSink);
            }

            // Replaces the global logger, so static Log calls elsewhere also reach these outputs,
            // and a later instance replaces this one.
            Log.Logger = loggerConfig.CreateLogger();

            _ser_logger = Log.Logger;

            _ser_logger.Information("Logger Started");
        }

        internal string GetLogFilePath()
        {
            return _config.LogFilePath; 
        }

        internal string VerifyLoggerPathIfApplicable(string logFilePath)
        {
            if (!string.IsNullOrEmpty(logFilePath))
            {
                // An existing file such as logs/app.log sets the name to app.log and the directory
                // to logs. An existing directory keeps the default name, giving
                // logs/LSRLogFile.log. Any other path leaves both fields unchanged.
                if (File.Exists(logFilePath))
                {
                    LogFileName = Path.GetFileName(logFilePath);
                    LogFileDirectory = Path.GetDirectoryName(logFilePath);
                }
                else
                {
                    // Does Direcotry Already Exists?
                    if (Directory.Exists(logFilePath))
                    {
                        LogFileDirectory = Path.TrimEndingDirectorySeparator(logFilePath);
                    }
                }
            }

            return Path.Combine(LogFileDirectory, LogFileName);
        }

        internal string VerifyTestLoggerPathIfApplicable(string logFilePath)
        {
            if (!string.IsNullOrEmpty(logFilePath))
            {
                if (File.Exists(logFilePath))
                {
                    TestLogFileName = Path.GetFileName(logFilePath);
                    TestLogFileDirectory = Path.GetDirectoryName(logFilePath);
                }
                else
                {
                    // A path that is neither an existing file nor a directory keeps only its
                    // file-name part. For example, out/run1.log becomes run1.log in the current
                    // TestLogFileDirectory, by default ./run1.log. An empty file-name part, as
                    // with a trailing separator, selects LSRTestLog.log.
                    var tempFileName = Path.GetFileName(logFilePath);

                    if (string.IsNullOrEmpty(tempFileName))
                    {
                        TestLogFileName = STR_DEFAULT_TEST_LOG;
                    }
                    else
                    {
                        TestLogFileName = tempFileName;
                    }

                    // Does the Directory exists?
                    if (Directory.Exists(logFilePath))
                    {
                        TestLogFileName = STR_DEFAULT_TEST_LOG;
                        TestLogFileDirectory = Path.TrimEndingDirectorySeparator(logFilePath);
                    }
                }
            }

            return Path.Combine(TestLogFileDirectory, TestLogFileName);
        }

        public static Func<LogEvent, bool> GetFilterPredicate(bool enabled)
        {
            return e => enabled;
        }


        public void Debug(object message)
        {
            _ser_logger?.Debug($"{message}");
        }

        public void Debug(object message, Exception exception)
        {
            _ser_logger?.Debug(exception, $"{message}");
        }

        public void Info(object message)
        {
            _ser_logger?.Information($"{message}");
        }

        public void Info(object message, Exception exception)
        {
            _ser_logger?.Information(exception, $"{message}");
        }

        public void Warn(object message)
        {
            _ser_logger?.Warning($"{message}");
        }

        public void Warn(object message, Exception exception)
        {
            _ser_logger?.Warning(exception, $"{message}");
        }

        public void Error(object message)
        {
            _ser_logger?.Error($"{message}");
            // A plain message carries no exception, so one is built from the text for Raygun; it
            // has no stack trace because it was never thrown.
            _raygunClient?.SendInBackground(new Exception($"{message}"));
        }

        public void Error(object message, Exception exception)
        {
            _ser_logger?.Error(exception, $"{message}");
            _raygunClient?.SendInBackground(exception);
        }

        public void Fatal(object message)
        {
            _ser_logger?.Fatal($"{message}");
            _raygunClient?.SendInBackground(new Exception($"{message}"));
        }

        public void Fatal(object message, Exception? exception)
        {
            _ser_logger?.Fatal(exception, $"{message}");
            _raygunClient?.SendInBackground(exception);
        }

        /// <summary>
        /// Resolves the path against the current TestLogFileDirectory and TestLogFileName fields,
        /// then points the existing sink at the result. It needs EnableTestLog to have been set at
        /// construction.
        /// </summary>
        public void ChangeTestLogFileName(string newFilePath)
        {
            var full_test_log_path = VerifyTestLoggerPathIfApplicable(newFilePath);

            _testLogSink.ChangeFilePath(full_test_log_path);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Closes and flushes the static Log.Logger, whichever instance assigned it
                    // last; disposedValue turns repeated calls into no-ops.
                    Log.CloseAndFlush();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
