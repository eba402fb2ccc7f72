/*
 * Tests the log4net side of QuavoRo: the static and instance LLog methods, XML configuration,
 * crash reports sent through RARayGunLogging, and the model MyEnvironment picks from a screen
 * width. The constructor resets the shared log4net repository before each test, because Init adds
 * appenders to the process-wide root on every call. Logged reads whatever the single root
 * MemoryAppender holds. Raygun posts go to a RaygunStandInServer, which routes Raygun's address in
 * this process to a loopback listener, so tests can inspect status codes, keys and JSON bodies.
 */
using System.Drawing;
using System.Net;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using QuavoRo;
using Stubs;
using Xunit;

namespace QuavoRo.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which both logger test classes need
    /// because they share the root logger, Serilog's global logger and the Raygun route.
    /// </summary>
    [Collection("Process-wide loggers")]
    public class Log4NetLoggerTests
    {
        /// <summary>
        /// The key that RARayGunLogging sends.
        /// </summary>
        private const string RaygunKey = "YOUR_RAYGUN_API_KEY";

        /// <summary>
        /// Cast to Hierarchy to reach Root and ResetConfiguration.
        /// </summary>
        private static readonly Hierarchy Repository = (Hierarchy)LogManager.GetRepository(typeof(LLog).Assembly);

        public Log4NetLoggerTests()
        {
            // Init adds appenders to the process-wide root on every call.
            Repository.ResetConfiguration();
        }

        /// <summary>
        /// Flattens events to "LEVEL message"; Single throws unless exactly one MemoryAppender sits
        /// on the root, so Init must have run once since the last reset.
        /// </summary>
        private static string[] Logged()
        {
            var memory = Repository.Root.Appenders.OfType<MemoryAppender>().Single();
            return memory.GetEvents().Select(e => $"{e.Level} {e.RenderedMessage}").ToArray();
        }

        [Fact]
        public void InitWritesThePatternFileAndMemoryFromTheLevelUp()
        {
            var folder = Directory.CreateTempSubdirectory("quavoro-").FullName;
            LLog.Init(folder, LSRLevel.Information);
            // Debug is below Information, so this line is expected in neither the memory appender
            // nor the file.
            LLog.Debug("below the level");
            LLog.Info("static info");
            LLog.Error("static error");

            Assert.Equal(new[] { "INFO static info", "ERROR static error" }, Logged());
            var lines = File.ReadAllLines(Path.Combine(folder, "LSRLOG.log"));
            Assert.Equal(2, lines.Length);
            // Checks the layout: date, time with milliseconds, a thread name in brackets, level,
            // logger name, message.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d,\d{3} \[\S+\] ERROR QuavoRo.LLog - static error$", lines[1]);
            Assert.Equal(folder, new LLog(LLog.AppLog).GetLogDirectory().FullName);
            // 2 earlier events plus 10000 make 10002, yet the test expects exactly 10000 with
            // "entry 0" first: the memory appender is expected to drop the two oldest.
            for (var i = 0; i < 10000; i++)
            {
                LLog.Info($"entry {i}");
            }
            Assert.Equal(10000, Logged().Length);
            Assert.Equal("INFO entry 0", Logged()[0]);

            Repository.ResetConfiguration();
            // An empty folder is expected to fall back to the working directory.
            LLog.Init("", LSRLevel.Information);
            Assert.Equal(Environment.CurrentDirectory, new LLog(LLog.AppLog).GetLogDirectory().FullName);
        }

        [Fact]
        public void InitConfigFileConfiguresFromXml()
        {
            var folder = Directory.CreateTempSubdirectory("quavoro-").FullName;
            var config = new FileInfo(Path.Combine(folder, "log4net.config"));
            File.WriteAllText(config.FullName, $"""
                <log4net>
                  <appender name="XmlFile" type="log4net.Appender.FileAppender">
                    <file value="{Path.Combine(folder, "xml.log")}" />
                    <layout type="log4net.Layout.PatternLayout"><conversionPattern value="%level %message%newline" /></layout>
                  </appender>
                  <root><level value="WARN" /><appender-ref ref="XmlFile" /></root>
                </log4net>
                """);
            LLog.InitConfigFile(config);
            // The XML root level is WARN, so only the Error call should reach xml.log.
            LLog.Info("dropped by the xml level");
            LLog.Error("from the xml config");
            // Resetting also keeps the XML appender from reaching later tests.
            Repository.ResetConfiguration();

            Assert.Equal(new[] { "ERROR from the xml config" }, File.ReadAllLines(Path.Combine(folder, "xml.log")));
        }

        [Fact]
        public void InstanceLoggerWritesThroughItsLoggerAndPostsEachException()
        {
            using var server = new RaygunStandInServer(RaygunKey);
            LLog.Init(Directory.CreateTempSubdirectory("quavoro-").FullName, LSRLevel.Debug);
            // A logger named "Instance" in the same repository; its events reach the root
            // MemoryAppender through the hierarchy, and the filter below separates them from the
            // rest.
            var log = new LLog(LogManager.GetLogger(typeof(LLog).Assembly, "Instance"));
            var error = new InvalidOperationException("instance failure");
            log.Debug("d");
            log.Debug("d", error);
            log.Info("i");
            log.Info("i", error);
            log.Warn("w");
            log.Warn("w", error);
            log.Error("e");
            log.Error("e", error);
            log.Fatal("f");
            log.Fatal("f", error);

            var instance = Repository.Root.Appenders.OfType<MemoryAppender>().Single().GetEvents()
                .Where(e => e.LoggerName == "Instance").Select(e => $"{e.Level} {e.RenderedMessage}");
            Assert.Equal(new[] { "DEBUG d", "DEBUG d", "INFO i", "INFO i", "WARN w", "WARN w", "ERROR e", "ERROR e", "FATAL f", "FATAL f" }, instance);
            // Ten calls, five of them with an exception: one accepted post is expected per
            // exception.
            Assert.Equal(5, server.Entries.Count(e => e.StatusCode == 202));

            // The parameterless constructor is expected to add a MemoryAppender named
            // AppConfigMemory to the root beside Init's, so the lookup selects by name.
            var fromAppConfig = new LLog();
            fromAppConfig.Warn("from the app config");
            var appConfigMemory = Repository.Root.Appenders.OfType<MemoryAppender>().Single(a => a.Name == "AppConfigMemory");
            Assert.Equal("from the app config", Assert.Single(appConfigMemory.GetEvents()).RenderedMessage);
        }

        [Fact]
        public void PostErrorsSendsTheReportAndLogsTheOutcome()
        {
            LLog.Init(Directory.CreateTempSubdirectory("quavoro-").FullName, LSRLevel.Debug);
            using (var server = new RaygunStandInServer(RaygunKey))
            {
                RARayGunLogging.PostErrors(new InvalidOperationException("roast failed"));
                RARayGunLogging.PostErrors(new UnhandledExceptionEventArgs(new IOException("unhandled"), true));

                // Both reports must be accepted with the configured key; bodies come back in call
                // order.
                Assert.All(server.Entries, e => Assert.Equal((202, RaygunKey), (e.StatusCode, e.ApiKey)));
                var bodies = server.Entries.Select(e => JObject.Parse(e.Body)).ToArray();
                Assert.Equal("unhandled", (string)bodies[1]["details"]!["error"]!["message"]!);
                var body = bodies[0];
                Assert.Matches(@"^{""occurredOn"":""\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ""", server.Entries[0].Body);
                var details = body["details"]!;
                Assert.StartsWith("QuavoRo,", (string)details["client"]!["name"]!);
                Assert.Equal("roast failed", (string)details["error"]!["message"]!);
                Assert.Equal("Ralrinor S Series Roaster", (string)details["environment"]!["deviceName"]!);
                Assert.Equal("RoasterHMI", (string)Assert.Single(details["tags"]!)!);
                Assert.Equal(Dns.GetHostName(), (string)details["request"]!["hostName"]!);
                Assert.Equal(JTokenType.String, details["request"]!["iPAddress"]!.Type);
                Assert.Equal(500, (int)details["response"]!["statusCode"]!);
                Assert.True((bool)details["user"]!["isAnonymous"]!);
                Assert.Equal("roast failed", (string)Assert.Single(details["breadcrumbs"]!)["message"]!);
            }
            // Each outcome is expected to be logged as ERROR, tagged "Accepted Post" with the
            // exception's message.
            Assert.Equal(new[] { "ERROR Raygun Accepted Post:roast failed", "ERROR Raygun Accepted Post:unhandled" }, Logged());

            // The newest server takes the route; its different key makes it answer 403, which is
            // expected to be logged as a web failure.
            using (var refusing = new RaygunStandInServer("another-key"))
            {
                RARayGunLogging.PostErrors(new InvalidOperationException("refused"));
                Assert.Equal(403, Assert.Single(refusing.Entries).StatusCode);
            }
            Assert.StartsWith("ERROR Raygun Web", Logged()[2]);

            // An ExceptionObject that is a string is expected to add two ERROR lines that report
            // neither a web failure nor an accepted post.
            RARayGunLogging.PostErrors(new UnhandledExceptionEventArgs("not an exception", false));
            Assert.All(Logged().TakeLast(2), line => Assert.Matches("^ERROR Raygun (?!Web|Accepted)", line));
        }

        [Theory]
        [InlineData(1024, "1008168-iX10inch")]
        [InlineData(1280, "1009790-iX12inch")]
        [InlineData(1920, "PC DEBUG")]
        [InlineData(800, "UNKNOWN")]
        [InlineData(null, "UNKNOWN")]
        public void EnvironmentModelFollowsTheScreenWidth(int? width, string model)
        {
            // Only the width varies; the height stays 600, and null stands for no screen.
            var environment = new MyEnvironment(width is int w ? new Rectangle(0, 0, w, 600) : null);
            Assert.Equal(model, environment.model);
        }
    }
}
