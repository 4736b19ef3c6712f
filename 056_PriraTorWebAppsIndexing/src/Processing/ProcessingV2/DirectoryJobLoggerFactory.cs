/*
 * Creates one Serilog-backed logger provider per job, writing to a text file under a base
 * directory, and serves those files back as job logs. Files sit at base/first 4 chars/first 8
 * chars/full id of the job's GUID. For example, 3f2a9c1e-… maps to base/3f2a/3f2a9c1e/3f2a9c1e-….
 * All loggers share one level switch, so changing its level affects every job log.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;
using System.Timers;
using PriraTor.WebApps.Util.FileSystem;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Extensions.Logging;
using Serilog.Formatting.Display;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class DirectoryJobLoggerFactory : IJobLoggerFactory, IJobLogRepository
    {
        private readonly IDirectoryInfo _baseDirectory;
        private readonly IFileSystem _fileSystem;

        private readonly LoggingLevelSwitch _levelSwitch;

        public DirectoryJobLoggerFactory(IDirectoryInfo baseDirectory, IFileSystem fileSystem,
            LoggingLevelSwitch levelSwitch)
        {
            _baseDirectory = baseDirectory;
            _fileSystem = fileSystem;
            _levelSwitch = levelSwitch;
        }

        /// <summary>
        /// Creates the base and per-job directories on demand before opening the log file.
        /// </summary>
        public ILoggerProvider ForJob(Guid jobId)
        {
            _baseDirectory.CreateIfNotExists();
            var logFile = getLogFile(jobId);
            logFile.Directory.CreateIfNotExists();
            // With dispose set to true, disposing the returned provider also disposes the Serilog
            // logger it wraps.
            return new SerilogLoggerProvider(CreateLogger(logFile), dispose: true);
        }

        private Serilog.ILogger CreateLogger(IFileInfo file)
        {
            var sink = CreateTextWriterSink(file);
            var config = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(_levelSwitch)
                .WriteTo.Sink(sink);
            return config.CreateLogger();
        }

        private ILogEventSink CreateTextWriterSink(IFileInfo file)
        {
            // CreateNew throws if the job's log file already exists, so ForJob can succeed only
            // once per job id. FileShare.Read lets GetLog read the file while it is being written.
            var stream = new StreamWriter(file.Open(FileMode.CreateNew, FileAccess.Write, FileShare.Read));
            var format =
                new MessageTemplateTextFormatter(
                    "{Timestamp:HH:mm:ss} [{Level:u3}] {Message:lj}{NewLine}{Exception}");
            return new DisposableTextWriterSink(stream, format);
        }

        public async Task<bool> GetLog(Guid jobId, Stream target)
        {
            var file = getLogFile(jobId);
            if (!file.Exists)
            {
                return false;
            }

            // ReadWrite sharing is needed because the logger may still hold the file open for
            // writing.
            await using var fs = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            await fs.CopyToAsync(target);
            return true;
        }

        private IFileInfo getLogFile(Guid jobId)
        {
            var path = _fileSystem.Path.Combine(_baseDirectory.FullName,
                jobId.ToString().Substring(0, 4), jobId.ToString().Substring(0, 8), jobId.ToString());
            return _fileSystem.FileInfo.FromFileName(path);
        }
    }
}
