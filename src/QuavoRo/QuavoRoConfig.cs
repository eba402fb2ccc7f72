using System;

namespace QuavoRo
{
    /// <summary>
    /// Logging config object for quavoro.
    /// </summary>
    public class QuavoRoConfig
    {
        /// <summary>
        /// Enable Debug or not
        /// </summary>
        public bool EnableDebug { get; set; }

        /// <summary>
        /// Enable Console or not 
        /// </summary>
        public bool EnableConsole { get; set; }
        /// <summary>
        /// Enable logging to file or not. If enabled, must provide a LogFilePath
        /// </summary>
        public bool EnableFile { get; set; }
        /// <summary>
        /// Fill RalrinorLogger.ViewModel or not.
        /// </summary>
        public bool EnableObservable { get; set; }
        /// <summary>
        /// If EnableFile is true, must provide a valid path that does not contain the filename.
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// Send Error and Fatal to Raygun or not; RARayGunLogging.PostErrors always posts, whatever
        /// this flag says.
        /// </summary>
        public bool EnableRaygun { get; set; }

        public bool EnableMemory { get; set; }

        /// <summary>
        /// The key RalrinorLogger sends to Raygun with; the key that PostErrors sends is fixed.
        /// </summary>
        public string RaygunApiKey { get; set; }

        /// <summary>
        /// Information by default, the same default as LLog.Init.
        /// </summary>
        public LSRLevel Level { get; set; } = LSRLevel.Information;

        /// <summary>
        /// Null means no interval was chosen.
        /// </summary>
        public LSRRollingInterval? RollingInterval { get; set; }
        public long? FileSizeByteLimit { get; set; }

        /// <summary>
        /// Enable the test log or not. If enabled, TestLogPath names its file or folder.
        /// </summary>
        public bool EnableTestLog { get; set; }

        /// <summary>
        /// If EnableTestLog is true, the test log's file, or an existing folder for the default name.
        /// </summary>
        public string TestLogPath { get; set; }
    }
}
