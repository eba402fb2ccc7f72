/*
 * Wraps log4net. Instance methods forward to one ILog, and each overload taking an exception also
 * posts that exception through RARayGunLogging; static methods log through the shared AppLog. Init
 * builds the root setup in code: a size-rolling LSRLOG.log in the given folder plus a bounded
 * in-memory appender. InitConfigFile and the parameterless constructor load XML settings instead.
 * GetLogDirectory reads back the folder of the first file appender on the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Util;
using log4net.Layout;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using System.Linq;
using Newtonsoft.Json;

namespace QuavoRo
{
    /// <summary>
    /// Instance logger forwarding to ILog; every overload that takes an exception also posts it
    /// to the crash service.
    /// </summary>
    public class LLog : IRalrinorLogger
    {
        private readonly ILog _logger;

        public LLog(ILog logger = null)
        {
            // With no logger given, the instance uses the LLog logger and loads log4net settings
            // from the application's XML configuration; a supplied logger is used as is and
            // nothing is configured.
            if (logger == null)
            {
                _logger = LogManager.GetLogger(typeof(LLog));
                XmlConfigurator.Configure();
            }
            else
            {
                _logger = logger;
            }
        }
        public void Debug(object message)
        {
            _logger.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            _logger.Debug(message, exception);

            // Runs after the local entry and waits for the Raygun request to finish. PostErrors
            // catches and logs its own failures, so a null exception makes it log a
            // NullReferenceException instead of posting.
            RARayGunLogging.PostErrors(exception);
        }

        public void Info(object message)
        {
            _logger.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            _logger.Info(message, exception);
            RARayGunLogging.PostErrors(exception);
        }

        public void Warn(object message)
        {
            _logger.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            _logger.Warn(message, exception);
            RARayGunLogging.PostErrors(exception);
        }

        public void Error(object message)
        {
            _logger.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _logger.Error(message, exception);
            RARayGunLogging.PostErrors(exception);
        }

        public void Fatal(object message)
        {
            _logger.Fatal(message);
        }

        public void Fatal(object message, Exception exception)
        {
            _logger.Fatal(message, exception);

            RARayGunLogging.PostErrors(exception);
        }

        public DirectoryInfo GetLogDirectory()
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            // RollingFileAppender derives from FileAppender, so the appender that Init adds is
            // found; with no file appender on the root, the method returns null.
            FileAppender fileAppender = hierarchy.Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            return fileAppender == null ? null : new FileInfo(fileAppender.File).Directory;
        }


        // Statics to be like log4cXX macros
        public static readonly ILog AppLog = LogManager.GetLogger(typeof(LLog));

        public static void Debug(string debugstring)
        {
            AppLog.Debug(debugstring);
        }
        public static void Error(string errorstring)
        {
            AppLog.Error(errorstring);
        }
        public static void Info(string infostring)
        {
            AppLog.Info(infostring);
        }
        public static void Init(string log_folder = null, LSRLevel lSRLevel = LSRLevel.Information)
        {
            // A null or empty folder becomes the working directory, so the log is LSRLOG.log
            // there.
            if (string.IsNullOrEmpty(log_folder))
            {
                log_folder = ".";
            }

            Level level = FromRalrinorLevel(lSRLevel);
            Init(log_folder, level);
        }

        private static Level FromRalrinorLevel(LSRLevel lSRLevel)
        {
            // Verbose has no case and falls to the default, giving Debug, as does any undefined
            // value.
            switch (lSRLevel)
            {
                case LSRLevel.Debug:
                    return log4net.Core.Level.Debug;
                case LSRLevel.Information:
                    return log4net.Core.Level.Info;
                case LSRLevel.Warning:
                    return log4net.Core.Level.Warn;
                case LSRLevel.Error:
                    return log4net.Core.Level.Error;
                case LSRLevel.Fatal:
                    return log4net.Core.Level.Fatal;
                default:
                    return log4net.Core.Level.Debug;
            }
        }

        public static void Init(string log_folder, Level level = null)
        {
            // Each call adds a new file appender and a new memory appender to the root, so after
            // two calls every event reaches both copies.
            Hierarchy hierarchy =
            (Hierarchy)LogManager.GetRepository();


            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
            // log4net applies layout and appender options only in ActivateOptions, so that call
            // must come after the properties are set.
            patternLayout.ActivateOptions();


            RollingFileAppender roller = new RollingFileAppender();
            roller.AppendToFile = true;
            roller.File = Path.Combine(log_folder, "LSRLOG.log");
            roller.Layout = patternLayout;
            roller.MaxSizeRollBackups = 5;
            roller.MaximumFileSize = "10MB";
            // When LSRLOG.log passes 10MB it is renamed LSRLOG.log.1 and older backups shift up;
            // anything past .5 is deleted, so about 60MB at most stays on disk.
            roller.RollingStyle = RollingFileAppender.RollingMode.Size;
            roller.StaticLogFileName = true;
            // MinimalLock opens and closes the file for each write, which lets other processes
            // read or move it between writes.
            roller.LockingModel = new FileAppender.MinimalLock();
            roller.ActivateOptions();
            hierarchy.Root.AddAppender(roller);

            // Keeps the newest entries in memory, up to RecentMemoryAppender.MaxEvents.
            MemoryAppender memory = new RecentMemoryAppender();
            memory.ActivateOptions();
            hierarchy.Root.AddAppender(memory);


            // Events below this level are dropped for every logger that inherits from the root;
            // Configured marks the repository as set up.
            hierarchy.Root.Level = level;
            hierarchy.Configured = true;
        }
        public static void InitConfigFile(FileInfo fiConfig)
        {
            XmlConfigurator.Configure(fiConfig);
        }

        /// <summary>
        /// A memory appender that drops its oldest entry once it holds more than MaxEvents, so a
        /// long run does not fill the process memory.
        /// </summary>
        private class RecentMemoryAppender : MemoryAppender
        {
            private const int MaxEvents = 10000;

            protected override void Append(LoggingEvent loggingEvent)
            {
                base.Append(loggingEvent);
                // The base class adds the event first, and then the oldest entry is removed once
                // the count passes 10000. The list therefore never holds more than 10000: event
                // 10001 pushes out event 1.
                if (m_eventsList.Count > MaxEvents)
                {
                    m_eventsList.RemoveAt(0);
                }
            }
        }

    }
}
