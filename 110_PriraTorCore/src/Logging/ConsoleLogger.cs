/*
 * An IEventLogger that writes each event to the console as one coloured line, in the same
 * comma-separated layout that FileLogger writes to disk. It has nothing to open or close, so
 * enabling always succeeds and the disable hooks do nothing.
 */
using PriraTor.Core.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    public class ConsoleLogger : IEventLogger
    {
        public ConsoleLogger(string id)
        {
            Id = id;
        }

        public string Id { get;  }
        
        public bool LogEvent(LogEventDetails event_details)
        {
            Console.ForegroundColor = SeverityColour(event_details.SeverityLevel );
            // Slashes and colons in the time format are quoted so they stay literal instead of
            // becoming the culture's date and time separators. Quotes inside the text are doubled
            // to keep the field valid CSV, so say "hi" becomes "say ""hi""".
            Console.WriteLine($"{SeverityShortName(event_details.SeverityLevel)},#{event_details.EventTime.ToString("yyyy'/'MM'/'dd HH':'mm':'ss")}#,\"{event_details.BasicText.Replace("\"", "\"\"")}\"");
            Console.ResetColor();

            return true;
        }

        /// <summary>
        /// LogLevel.None, or any value outside the six named levels, throws
        /// ArgumentOutOfRangeException, and LogEvent does not catch it.
        /// </summary>
        private static string SeverityShortName(LogLevel severity)
        {
            return severity switch
            {
                LogLevel.Information => "INFO",
                LogLevel.Debug => "DEBUG",
                LogLevel.Warning => "WARN",
                LogLevel.Error => "ERROR",
                LogLevel.Critical => "CRITICAL",
                LogLevel.Trace => "TRACE",
                _ => throw new ArgumentOutOfRangeException(nameof(severity))
            };
        }

        /// <summary>
        /// Maps each severity to the colour its console line is written in.
        /// </summary>
        private static ConsoleColor SeverityColour(LogLevel severity)
        {
            return severity switch
            {
                LogLevel.Information => ConsoleColor.White ,
                LogLevel.Debug => ConsoleColor.Gray,
                LogLevel.Warning => ConsoleColor.DarkYellow,
                LogLevel.Error => ConsoleColor.Red ,
                LogLevel.Critical => ConsoleColor.DarkRed,
                LogLevel.Trace => ConsoleColor.Blue ,
                _ => throw new ArgumentOutOfRangeException(nameof(severity))
            };
        }

        public bool OnEnabled() => true;

        public void PostEnabled()
        {
        }

        public void OnDisabled()
        {
        }
    }
}
