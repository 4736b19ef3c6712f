/*
 * An IEventLogger that appends each event as one comma-separated line to the file at FilePath,
 * opening and closing the file on every write. When EventLogManager enables it, OnEnabled rotates
 * or deletes earlier logs and creates the new file, and PostEnabled then logs where output goes.
 * For daily or size-based rotation it disables and re-enables itself through the manager, so that
 * sequence runs again, including the replay of remembered events into the fresh file.
 */
using PriraTor.Core.IO;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    internal class FileLogger : IEventLogger
    {
        public FileLogger(string id, EventLogManager log_manager)
        {
            Id = id;
            _logManager = log_manager;
            _newLineLength = System.Environment.NewLine.Length;
        }

        /// <summary>
        /// A value of 1 or less makes StartNewLog delete the existing file instead of rotating it.
        /// </summary>
        public int LogsToKeep { get; set; } = 10;

        public bool RotateDaily { get; set; }

        public string Id { get; }

        public string FilePath
        {
            get => _filePath;
            // Null becomes an empty string and surrounding whitespace is trimmed; an empty path
            // makes OnEnabled throw.
            set => _filePath = value?.Trim() ?? string.Empty;
        }

        internal int RotateOnMbSize
        {
            get => _rotateOnMbSize;
            // The byte threshold is derived here, so 5 gives 5,242,880; a value of 0 turns
            // size-based rotation off.
            set
            {
                _rotateOnMbSize = value;
                _rotateOnByteSize = MegaBytesToBytes(value);
            }
        }

        private long MegaBytesToBytes(int value) => Convert.ToInt64(value) * 1024L * 1024L;
        
        private bool AppendToFile(string file_path, string line_of_text)
        {
            try
            {
                // Check if we need to start a new log for the day...
                if (RotateDaily && DateTime.Now > _nextRotateDate)
                {
                    // Daily rotation happens before writing and returns without appending this
                    // line. Because LogEvent caches events before sending them to targets, the
                    // re-enable replays this event into the new file unless the target skips
                    // remembered events.
                    ToggleEnabledState();

                    _logManager.LogMessage("Rotated file log at start of day", LogLevel.Information);
                    return true;
                }

                File.AppendAllLines(file_path, new[] { line_of_text }, System.Text.Encoding.Default);
                // Size is counted in characters plus the newline length, not encoded bytes, so a
                // 60-character line with a two-character newline adds 62.
                _currentByteSize += Convert.ToInt64(line_of_text.Length + _newLineLength);

                // Check if we need to start a new log because of the size of this one..
                if (_rotateOnByteSize > 0 && _currentByteSize > _rotateOnByteSize)
                {
                    ToggleEnabledState();

                    _logManager.LogMessage( $"Rotated file log after reaching the {_rotateOnMbSize}mb limit", LogLevel.Information);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shifts existing logs one place older. It lists the base name plus names with (2), (3)
        /// and so on, stopping at LogsToKeep names or at the first name that does not exist. It
        /// then deletes the oldest name and moves each file into the next older one. With
        /// LogsToKeep at 3 and the base and (2) present, (2) moves to (3) and the base moves to
        /// (2). Failures are swallowed, so a failed move leaves the later moves undone.
        /// </summary>
        internal void RotateLogs(string log_path)
        {
            try
            {
                if (File.Exists(log_path))
                {
                    List<string> rotatingLogFilePathList = new();

                    // Builds a list of filenames that start with just the basic log name and then
                    // iteratively adds following file names up to LogsToKeep
                    rotatingLogFilePathList.Add(log_path);
                    do
                    {
                        rotatingLogFilePathList.Add(PathUtil.AppendTextToFilename(log_path, $"({rotatingLogFilePathList.Count+1})"));
                    } while (rotatingLogFilePathList.Count < LogsToKeep && File.Exists(rotatingLogFilePathList.Last()));

                    rotatingLogFilePathList.Reverse();
                    // Ok, we've built a list of all the filenames that exist or that we might need to create.

                    // Delete the oldest log if it exists
                    try
                    {
                        if (File.Exists(rotatingLogFilePathList.First()))
                            File.Delete(rotatingLogFilePathList.First());
                    }
                    catch
                    {
                        // ignored
                    }
                    
                    // Shift each remaining log into the next older position
                    for (int i = 1; i < rotatingLogFilePathList.Count(); ++i)
                    {
                        File.Move(rotatingLogFilePathList[i], rotatingLogFilePathList[i - 1]);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public bool LogEvent(LogEventDetails event_details)
        {
            string logFilePath = _filePath;
            
            // Uses the same line layout as ConsoleLogger: the severity, then the time between #
            // signs, then the text in quotes with inner quotes doubled.
            return AppendToFile(logFilePath, $"{GetSeverityShortName(event_details.SeverityLevel)},#{event_details.EventTime.ToString("yyyy'/'MM'/'dd HH':'mm':'ss")}#,\"{event_details.BasicText.Replace("\"", "\"\"")}\"");
        }

        private static string GetSeverityShortName(LogLevel severity)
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

        public void OnDisabled()
        {
        }


        /// <summary>
        /// Throws instead of returning false when no path is set. AttachLogger catches and logs
        /// this; during rotation, AppendToFile's catch turns it into a false result.
        /// </summary>
        public bool OnEnabled()
        {
            if (!string.IsNullOrEmpty(_filePath))
            {
                StartNewLog();
                return true;
            }

            throw new System.IO.IOException("Log file path has not been set");
        }


        private void StartNewLog()
        {
            // See if we need to snip out a previous version..
            if (LogsToKeep > 1)
            {
                // Rotate originals and snip if necessary
                RotateLogs(_filePath);
            }
            else
            {
                // Simply delete any file with the same name which forces us to a new one..
                FileDeleter.Instance.Delete(FilePath);
            }

            _currentByteSize = 0;
            // The next rotation falls at local midnight at the start of tomorrow, so enabling at
            // 15:30 sets it to the coming 00:00.
            _nextRotateDate = DateTime.Now.AddDays(1);
            _nextRotateDate = new DateTime(_nextRotateDate.Year, _nextRotateDate.Month, _nextRotateDate.Day);

            try
            {
                // Creating and closing the file checks write access up front and leaves an empty
                // file after rotation or deletion. A failure is rethrown with the current user and
                // the path in the message.
                using (_ = new FileStream(_filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                }
            }
            catch (Exception exc)
            {
                throw new IOException( $"User '{System.Environment.UserName}' does not have access to write to log file '{_filePath}'", exc);
            }
        }

        /// <summary>
        /// Going through the manager notifies listeners and replays remembered events. The flag is
        /// raised only around the re-enable, so PostEnabled stays quiet and the caller logs its own
        /// rotation message instead.
        /// </summary>
        private void ToggleEnabledState()
        {
            _logManager.SetLoggerEnabled(Id, false);
            _suppressPathDebug = true;
            _logManager.SetLoggerEnabled(Id, true);
            _suppressPathDebug = false;
        }

        public void PostEnabled()
        {
            if (!_suppressPathDebug)
            {
                _logManager.LogMessage("Debugging to: " + FilePath, LogLevel.Information);
                if (LogsToKeep > 1)
                {
                    _logManager.LogMessage("Rotating previous debug logs", LogLevel.Information);
                }
            }
        }

        private string _filePath = string.Empty;
        private int _rotateOnMbSize;
        private long _rotateOnByteSize;
        private long _currentByteSize;
        private readonly EventLogManager _logManager;

        private DateTime _nextRotateDate;
        private bool _suppressPathDebug;

        private readonly int _newLineLength;
    }
}
