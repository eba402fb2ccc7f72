/*
 * Holds one shared logger: reading AppLog creates it with Configure on first use, and assigning
 * AppLog replaces it.
 */
using QuavoRo;
using Microsoft.Extensions.Options;

namespace NorviTor
{
    public static class LLog
    {
        private static IRalrinorLogger? Singleton { get; set; }

        public static IRalrinorLogger AppLog
        {
            get
            {
                // Runs Configure only while nothing is stored, so a logger assigned earlier
                // through the setter is returned unchanged.
                Singleton ??= Configure();

                return Singleton;
            }
            set
            {
                Singleton = value;
            }
        }

        public static IRalrinorLogger Configure()
        {
            QuavoRoConfig opts = new()
            {
                EnableDebug = true,
                EnableConsole = true,
                Level = LSRLevel.Debug
            };
            return new RalrinorLogger(Microsoft.Extensions.Options.Options.Create(opts));
        }
    }
}
