namespace PriraTor.AuthorityServer.Settings.Models
{
  /// <summary>
  /// Logging configuration settings.
  /// </summary>
  public class LoggingSettings : IDeepCloneable<LoggingSettings>
  {
    /// <summary>
    /// These values are the baseline the serialiser compares against, so any value equal to one of
    /// them is never written to the INI file.
    /// </summary>
    public static LoggingSettings Default() => new LoggingSettings
    {
      LogFileName = "PriraTor_Authority.log",
      ArchivedLogFileName = "PriraTor_Authority ({##}).log",
      RotateLogFiles = true,
      EventLogLevel = "Error",
      EventLogLayout = @"${level:uppercase=true}: ${longdate}, ${message} ${exception:format=tostring}",
      ConsoleLogLevel = "Info",
      ConsoleLogLayout = @"${level:uppercase=true}: ${longdate}, ${message} ${exception:format=tostring}",
      FileLogLevel = "Info",
      ArchiveOldFileOnStartup = true,
      AuditDatabaseArchiveMonths = 3,
      MaxArchiveFiles = 10,
      ArchiveEvery = 3,
      // 100 MiB in bytes.
      ArchiveAboveSize = 100 * 1024 * 1024,
      FileLogLayout = @"${level:uppercase=true}: ${longdate}, ${message} ${exception:format=tostring}",
    };

    /// <summary>
    /// Gets or sets the Local Application Data sub-folder in which to write the authority server log file.
    /// </summary>
    public string LogFolderPath { get; set; }

    /// <summary>
    /// Gets or sets the name of the current log file.
    /// </summary>
    public string LogFileName { get; set; }

    /// <summary>
    /// Gets or sets the name to use for the log file when rolling / archiving.
    /// </summary>
    public string ArchivedLogFileName { get; set; }

    /// <summary>
    /// Gets or sets whether or not to enable log file rotation.
    /// </summary>
    public bool RotateLogFiles { get; set; }

    /// <summary>
    /// Gets or sets the event log verbosity level.
    /// </summary>
    public string EventLogLevel { get; set; }

    /// <summary>
    /// Gets or sets the event log format to use.
    /// </summary>
    public string EventLogLayout { get; set; }

    /// <summary>
    /// Gets or sets the console verbosity log level.
    /// </summary>
    public string ConsoleLogLevel { get; set; }

    /// <summary>
    /// Gets or sets the console format of log entries.
    /// </summary>
    public string ConsoleLogLayout { get; set; }

    /// <summary>
    /// Gets or sets the file log verbosity level.
    /// </summary>
    public string FileLogLevel { get; set; }

    /// <summary>
    /// Gets or sets whether or not to archive the existing log file at authority startup.
    /// </summary>
    public bool ArchiveOldFileOnStartup { get; set; }

    /// <summary>
    /// Gets or sets the number of months of audits to retain in the Audit Database in-line.
    /// </summary>
    /// <remarks>
    /// Audits older than this will be archived. This value is also used to determine the month interval for monthly Happened At throughput audit totals.
    /// </remarks>
    public int AuditDatabaseArchiveMonths { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of files to retain when rolling / archiving the log.
    /// </summary>
    public int MaxArchiveFiles { get; set; }

    /// <summary>
    /// Gets or sets the interval between archiving logs / rolling log files.
    /// </summary>
    public int ArchiveEvery { get; set; }

    /// <summary>
    /// The minimum size of the log file, in bytes, before rolling should occur.
    /// </summary>
    public int ArchiveAboveSize { get; set; }

    /// <summary>
    /// Gets or sets the file log format to use.
    /// </summary>
    public string FileLogLayout { get; set; }

    /// <summary>
    /// A memberwise copy is enough here because every field is a value type or an immutable string.
    /// </summary>
    public LoggingSettings DeepClone() => (LoggingSettings)MemberwiseClone();
  }
}
