/*
 * Converts log levels between the Ralrinor enum, log4net and Serilog, and rolling intervals to
 * Serilog. The log4net mappings are explicit and throw ArgumentOutOfRangeException for any
 * unmatched value. The Serilog mappings parse the member name instead.
 */
using log4net.Core;
using Serilog;
using Serilog.Events;
using System;

namespace RaltaTia
{
    internal static class Extensions
    {
        public static Level ToLog4Net(this QuavoRo.LSRLevel level)
        {
            switch (level)
            {
                case QuavoRo.LSRLevel.Debug:
                    return Level.Debug;
                case QuavoRo.LSRLevel.Information:
                    return Level.Info;
                case QuavoRo.LSRLevel.Warning:
                    return Level.Warn;
                case QuavoRo.LSRLevel.Error:
                    return Level.Error;
                case QuavoRo.LSRLevel.Fatal:
                    return Level.Fatal;
                // Unlike LLog's own mapping, Verbose maps to log4net Verbose rather than Debug.
                case QuavoRo.LSRLevel.Verbose:
                    return Level.Verbose;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
        public static QuavoRo.LSRLevel ToRalrinor(this Level level)
        {
            // Compares against the six named levels, so any other log4net level, such as Notice or
            // Trace, reaches the throw.
            if (level == Level.Debug)
            {
                return QuavoRo.LSRLevel.Debug;
            }
            if (level == Level.Info)
            {
                return QuavoRo.LSRLevel.Information;
            }
            if (level == Level.Warn)
            {
                return QuavoRo.LSRLevel.Warning;
            }
            if (level == Level.Error)
            {
                return QuavoRo.LSRLevel.Error;
            }
            if (level == Level.Fatal)
            {
                return QuavoRo.LSRLevel.Fatal;
            }
            if (level == Level.Verbose)
            {
                return QuavoRo.LSRLevel.Verbose;
            }
            throw new ArgumentOutOfRangeException(nameof(level), level, null);
        }

        /// <summary>
        /// The mappings to and from Serilog go by member name, which LSRLevel and
        /// LSRRollingInterval share with Serilog's enums.
        /// </summary>
        public static LogEventLevel ToSerilog(this QuavoRo.LSRLevel level)
        {
            // Enum.Parse throws for a name with no match. An undefined value such as (LSRLevel)9
            // prints as "9", which parses as a number and returns an undefined LogEventLevel 9
            // without throwing.
            return Enum.Parse<LogEventLevel>(level.ToString());
        }

        public static RollingInterval ToSerilog(this QuavoRo.LSRRollingInterval interval)
        {
            // For example, Day becomes "Day" and parses to RollingInterval.Day.
            return Enum.Parse<RollingInterval>(interval.ToString());
        }

        public static QuavoRo.LSRLevel ToRalrinor(this LogEventLevel level)
        {
            // Parses by name the other way, and the same numeric-string pass-through applies.
            return Enum.Parse<QuavoRo.LSRLevel>(level.ToString());
        }

        /// <summary>
        /// The display name is the member's name.
        /// </summary>
        public static string GetEnumDisplayName(this QuavoRo.LSRLevel level)
        {
            // Returns the bare member name, for example Information.
            return level.ToString();
        }

    }
}
