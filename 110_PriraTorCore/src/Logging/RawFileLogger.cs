using PriraTor.IO;
using PriraTor.Core.IO;
using PriraTor.DateAndTime;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Simple file logger will output a comma delimited text file logger will store log events in plain text file.
    /// <remarks>LogLevel,#[Date/Time]#,"Log message"</remarks>
    /// </summary>
    /// <example> 2,#2020/03/27 12:34:56#,"Log message is put into quotation marks"</example>
    public class RawFileLogger : IEventLogger
    {
        /// <summary>
        /// Never null, because the setter turns null into an empty string.
        /// </summary>
        private string _filePath = string.Empty;  // Stores the current file path for the log file.

        /// <summary>
        /// Initializes a new instance of the <see cref="RawFileLogger" /> class.
        /// </summary>
        /// <param name="id">
        /// A unique identifier string.
        /// </param>
        public RawFileLogger(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Gets an identifier string for a logger.  This string is used in selectively enableling or disableling loggers in the system.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Sets the file name to use to store the log.
        /// </summary>
        public string FilePath
        {
            get => _filePath;

            // Trims the path, so a path of only whitespace becomes empty and OnEnabled rejects it.
            set => _filePath = value?.Trim() ?? string.Empty;
        }

        private bool AppendToFile(string file_path, string line_of_text)
        {
            try
            {
                // Note: this is very inefficient since it reopens the file each and every time.
                // The reason for writting it this way is it keeps the file open for a short as amount of time as possible to allow
                // other processes to delete/move the file.  This is important for system with many operator logged in to the app at
                // any one time (eg. a web service).
                File.AppendAllLines(file_path, new[]{line_of_text}, Encoding.UTF8);
                return true;
            }
            catch(Exception)
            {
                return false;
            }

        }

        public bool LogEvent(LogEventDetails event_details)
        {
            string filePath = _filePath;
            // Line format is Severity,#yyyy/MM/dd HH:mm:ss#,"text"; escaping newlines first keeps
            // each event on one line, then quotes are doubled for the CSV field. Example: Warning
            // "a\nb" gives 3,#2020/03/27 12:34:56#,"a~nb".
            return AppendToFile(filePath, $"{(int) event_details.SeverityLevel},#{event_details.EventTime.ToString("yyyy'/'MM'/'dd HH':'mm':'ss")}#,\"{EscapeMessage(event_details.Text).Replace("\"", "\"\"")}\"");
        }

        /// <summary>
        /// "~" is the escape character and so is doubled first; this must stay the exact inverse of
        /// UnescapeMessage.
        /// </summary>
        private static string EscapeMessage(string message)
        {
            var builder = new StringBuilder();

            foreach (var c in message)
            {
                switch (c)
                {
                    case '~':
                        builder.Append("~~");
                        break;
                    case '\r':
                        builder.Append("~r");
                        break;
                    case '\n':
                        builder.Append("~n");
                        break;
                    case '\0':
                        builder.Append("~0");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }

            return builder.ToString();
        }

        private static string UnescapeMessage(string message)
        {
            message = message ?? string.Empty;

            var builder = new StringBuilder();

            for (int i = 0; i < message.Length; i++)
            {
                char c = message[i];

                if ('~' == c)
                {
                    if (i < message.Length - 1)
                    {
                        i++;
                        c = message[i];

                        switch (c)
                        {
                            case '~':
                                builder.Append('~');
                                break;
                            case 'r':
                                builder.Append('\r');
                                break;
                            case 'n':
                                builder.Append('\n');
                                break;
                            case '0':
                                builder.Append('\0');
                                break;
                            // An unknown escape sequence is kept literally, for example "~x" stays
                            // "~x".
                            default:
                                builder.Append('~');
                                builder.Append(c);
                                break;
                        }
                    }
                    else
                    {
                        // A trailing lone "~" is kept as it is.
                        builder.Append(c);
                    }
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        public void OnDisabled()
        {
        }

        public bool OnEnabled()
        {
            if (string.IsNullOrEmpty(_filePath))
            {
                throw new IOException("Log file path has not been set");
            }

            // Fails here with an IOException if the file cannot be opened for writing.
            StartNewLog();
            return true;
        }

        private void StartNewLog()
        {
            // check we can write to this location
            try
            {
                // Opening and closing at once only checks write access; nothing is written.
                using (var s = new FileStream(_filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                }

            }
            catch(Exception e)
            {
                throw new IOException($"User '{System.Environment.UserName}' does not have access to write to log file '{_filePath}'", e);
            }
            
            ((SafeFileDeleter)FileDeleter.Instance).Delete(_filePath);
        }

        public void PostEnabled()
        {
        }

        /// <summary>
        /// Write any existing text log to the log group.
        /// Useful in development and supporting issues.
        /// </summary>
        /// <param name="log_path">Parh to log file to be played back.</param>
        /// <param name="logger">Logger to push log event information to.</param>
        /// <param name="message_prefix">Optional - text placed in front of each replayed message.</param>
        /// <returns>True if the log was replayed.</returns>
        public static bool PlayBackLog(string log_path, ILogger logger, string message_prefix = "> ")
        {
            try
            {
                var logTextEntries = File.ReadAllLines(log_path, System.Text.Encoding.UTF8).Where(l => !string.IsNullOrWhiteSpace(l));

                foreach(var lineOfText in logTextEntries)
                {
                    // Splits on commas, honouring double quotes, so commas inside the message stay
                    // in the third column.
                    var columns = lineOfText.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToArray();
                    int severity;
                    DateTime eventTime = default;
                    // Malformed lines are skipped: fewer than three columns, non-numeric severity,
                    // or a time not wrapped in one character each side such as "#...#".
                    if(columns.Length < 3 || !int.TryParse(columns[0], out severity) || columns[1].Length <= 2 || !DateUtil.DateFromNativeFormat(columns[1].Substring(1, columns[1].Length - 2), "yyyy'/'MM'/'dd HH':'mm':'ss", out eventTime))
                    {
                        continue;
                    }

                    string message = $"{message_prefix}{UnescapeMessage(columns[2])}";
                    
                    // Replayed lines keep their recorded time and severity and go straight to the
                    // manager, not through the given logger.
                    OILogController.RelogMessage(message, (LogLevel)severity, eventTime);
                }

                return true;
            }
            catch(Exception e)
            {
                // The logger is used only for a failure; any exception ends the replay part way
                // through.
                logger.LogError("{ex}", e);

                return false;
            }
        }
    }
}
