/*
 * Tests RalrinorLogger as a host gets it: a QuavoRoConfig section passed to AddRalrinorLogger,
 * with each output (file, observable view model, in-memory sink, test log, Raygun) switched on by
 * its own key. It also checks that the NorviTor default logger reaches both console and debug
 * output. Disposing a logger flushes and closes Serilog's process-wide logger, so each test
 * disposes before reading files, the view model or the sink. The collection attribute keeps these
 * tests from running alongside the log4net tests.
 */
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuavoRo;
using QuavoRo.Standard;
using Serilog.Events;
using Serilog.Parsing;
using Serilog.Sinks.InMemory;
using Stubs;
using Xunit;

namespace QuavoRo.Tests
{
    [Collection("Process-wide loggers")]
    public class SerilogLoggerTests
    {
        /// <summary>
        /// Most paths are given with a trailing separator; one case below leaves it off.
        /// </summary>
        private static readonly char Sep = Path.DirectorySeparatorChar;

        /// <summary>
        /// A logger as a host builds it: a QuavoRoConfig section registered with AddRalrinorLogger.
        /// </summary>
        private static RalrinorLogger Build(Dictionary<string, string?> section)
        {
            // Prefixing keys maps { "Level": "Warning" } to "QuavoRoConfig:Level", the section
            // that AddRalrinorLogger reads.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(section.ToDictionary(s => "QuavoRoConfig:" + s.Key, s => s.Value))
                .Build();
            var services = new ServiceCollection();
            services.AddRalrinorLogger(configuration);
            // The cast reaches ViewModel, Dispose and ChangeTestLogFileName.
            return (RalrinorLogger)services.BuildServiceProvider().GetRequiredService<IRalrinorLogger>();
        }

        [Fact]
        public void DefaultLoggerWritesDebugToConsoleAndDebugOutput()
        {
            var console = new StringWriter();
            var debug = new StringWriter();
            // Debug output passes through the shared Trace.Listeners collection, so a
            // TextWriterTraceListener captures it.
            var listener = new TextWriterTraceListener(debug);
            var stdout = Console.Out;
            Console.SetOut(console);
            Trace.Listeners.Add(listener);
            try
            {
                NorviTor.LLog.AppLog.Debug("default debug line");
            }
            finally
            {
                // Restored in finally so later tests write to the real console even if logging
                // throws.
                Console.SetOut(stdout);
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("default debug line", console.ToString());
            Assert.Contains("default debug line", debug.ToString());
        }

        [Fact]
        public void RegistrationBindsTheSectionAndLevelDropsWhatLiesBelow()
        {
            var logger = Build(new() { ["EnableObservable"] = "true", ["Level"] = "Warning" });
            logger.Info("below the level");
            logger.Warn("at the level");
            logger.Dispose();

            // Exactly one event is expected: the Information entry that heads the view model in
            // the observable test is dropped too.
            var logged = Assert.Single(logger.ViewModel.LogEvents);
            Assert.Equal("at the level", logged.Message);
        }

        [Fact]
        public void FileGoesIntoTheConfiguredFolderOrFallsBackToTheWorkingFolder()
        {
            var folder = Directory.CreateTempSubdirectory("quavoro-").FullName;
            var logger = Build(new() { ["EnableFile"] = "true", ["LogFilePath"] = folder + Sep });
            logger.Info("into the file");
            Assert.Equal(folder, logger.GetLogDirectory().FullName);
            logger.Dispose();
            // Dispose flushed and closed the process-wide logger.
            Assert.False(Serilog.Log.Logger.IsEnabled(LogEventLevel.Fatal));
            // The file sink shows the level in three-letter form, as "[INF]".
            Assert.Contains("[INF] into the file", File.ReadAllText(Path.Combine(folder, "LSRLogFile.log")));

            // The folder is resolved even without EnableFile, and even without a trailing
            // separator.
            var noSeparator = Build(new() { ["LogFilePath"] = folder });
            Assert.Equal(folder, noSeparator.GetLogDirectory().FullName);
            noSeparator.Dispose();

            // A folder that does not exist falls back to the working directory.
            var missing = Build(new() { ["LogFilePath"] = Path.Combine(folder, "missing") + Sep });
            Assert.Equal(Environment.CurrentDirectory, missing.GetLogDirectory().FullName);
            missing.Dispose();
        }

        [Fact]
        public void FileSizeLimitAndRollingIntervalReachTheFileSink()
        {
            var folder = Directory.CreateTempSubdirectory("quavoro-").FullName;
            var logger = Build(new()
            {
                ["EnableFile"] = "true",
                ["LogFilePath"] = folder + Sep,
                ["RollingInterval"] = "Day",
                ["FileSizeByteLimit"] = "400",
            });
            for (var i = 0; i < 50; i++)
            {
                logger.Info($"line {i}");
            }
            logger.Dispose();

            // A single file shows the size limit stops writing rather than starting a new file;
            // the Day interval adds an eight-digit date to the name.
            var file = new FileInfo(Assert.Single(Directory.GetFiles(folder)));
            Assert.Matches(@"^LSRLogFile\d{8}\.log$", file.Name);
            // Without the limit the 50 lines would take about 3000 bytes.
            Assert.InRange(file.Length, 1, 500);
        }

        [Fact]
        public void ObservableFillsTheViewModelAndKeepsTheNewest10000()
        {
            var logger = Build(new() { ["EnableObservable"] = "true", ["Level"] = "Debug" });
            var error = new InvalidOperationException("burner out");
            logger.Debug("watching");
            logger.Error("failed", error);
            // Serilog's static Log writes through the same global pipeline, so this event reaches
            // the view model, its {Batch} property rendered as 7.
            Serilog.Log.Information("charged batch {Batch}", 7);
            logger.Dispose();

            var events = logger.ViewModel.LogEvents;
            // The leading Information entry is logged before any call here.
            Assert.Equal(new[] { LSRLevel.Information, LSRLevel.Debug, LSRLevel.Error, LSRLevel.Information }, events.Select(e => e.Level));
            Assert.Equal("charged batch 7", events[3].Message);
            Assert.Equal($"[{events[1].Timestamp:yyyy-MM-dd HH:mm:ss.fff} Debug] watching", events[1].ToString());
            // An exception is appended after the message, separated by a space.
            Assert.Equal($"[{events[2].Timestamp:yyyy-MM-dd HH:mm:ss.fff} Error] failed {error}", events[2].ToString());

            var viewModel = new LogEventViewModel();
            var parser = new MessageTemplateParser();
            // 0 through 10000 is 10001 events; the cap of 10000 drops the oldest, so "entry 1"
            // comes first.
            for (var i = 0; i <= 10000; i++)
            {
                viewModel.AddLogEvent(new LogEvent(DateTimeOffset.Now, LogEventLevel.Information, null, parser.Parse($"entry {i}"), []));
            }
            Assert.Equal(10000, viewModel.LogEvents.Count);
            Assert.Equal("entry 1", viewModel.LogEvents[0].Message);
        }

        [Fact]
        public void MemorySendsEventsToTheInMemorySink()
        {
            var logger = Build(new() { ["EnableMemory"] = "true" });
            logger.Warn("kept in memory");
            logger.Dispose();

            // InMemorySink.Instance is shared by the whole process and may hold earlier tests'
            // events, hence Contains, not Single.
            Assert.Contains(InMemorySink.Instance.LogEvents,
                e => e.MessageTemplate.Text == "kept in memory" && e.Level == LogEventLevel.Warning);
        }

        [Fact]
        public void TestLogWritesHeaderAndLevelLinesAndMovesToTheNewFile()
        {
            var folder = Directory.CreateTempSubdirectory("quavoro-").FullName;
            var logger = Build(new() { ["EnableTestLog"] = "true", ["TestLogPath"] = folder + Sep });
            logger.Warn("first file");
            // A full file path is used as given.
            logger.ChangeTestLogFileName(Path.Combine(folder, "second.log"));
            logger.Info("second file");
            var third = Directory.CreateTempSubdirectory("quavoro-").FullName;
            // A folder gets LSRTestLog.log inside it.
            logger.ChangeTestLogFileName(third);
            logger.Info("third file");
            logger.Dispose();

            var first = File.ReadAllLines(Path.Combine(folder, "LSRTestLog.log"));
            Assert.Equal(3, first.Length);
            Assert.StartsWith("New log started...", first[0]);
            Assert.EndsWith(" [Information] Logger Started", first[1]);
            Assert.EndsWith(" [Warning] first file", first[2]);
            var second = File.ReadAllLines(Path.Combine(folder, "second.log"));
            Assert.StartsWith("New log started...", second[0]);
            // The new file opens with a header, but "Logger Started" is not repeated.
            Assert.EndsWith(" [Information] second file", Assert.Single(second.Skip(1)));
            Assert.EndsWith(" [Information] third file", File.ReadAllLines(Path.Combine(third, "LSRTestLog.log"))[1]);
        }

        [Fact]
        public void RaygunGetsErrorAndFatalOnlyWhenAKeyIsSet()
        {
            using var server = new RaygunStandInServer("serilog-key");
            var logger = Build(new() { ["EnableRaygun"] = "true", ["RaygunApiKey"] = "serilog-key" });
            var noKey = Build(new() { ["EnableRaygun"] = "true" });
            var error = new InvalidOperationException("with exception");
            logger.Debug("debug", error);
            logger.Info("info", error);
            logger.Warn("warn", error);
            // A logger without RaygunApiKey is expected to post nothing; the check below, that
            // every entry is 202 with serilog-key, confirms it.
            noKey.Error("no key", error);
            logger.Error("error text");
            logger.Error("error", error);
            logger.Fatal("fatal text");
            logger.Fatal("fatal", error);
            // Posts run on background tasks; after four arrive, the pause leaves time for any
            // unexpected fifth before the checks.
            Assert.True(server.WaitForEntries(4));
            Thread.Sleep(300);
            logger.Dispose();

            Assert.All(server.Entries, e => Assert.Equal((202, "serilog-key"), (e.StatusCode, e.ApiKey)));
            var messages = server.Entries.Select(e => (string)JObject.Parse(e.Body)["details"]!["error"]!["message"]!);
            // Only Error and Fatal are posted, and a call without an exception still is, with its
            // text as the error message; Order is needed because arrival order varies.
            Assert.Equal(new[] { "error text", "fatal text", "with exception", "with exception" }, messages.Order());
        }
    }
}
