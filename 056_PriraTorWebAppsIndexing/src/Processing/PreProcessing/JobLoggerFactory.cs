/*
 * Builds a separate Serilog logger for each job and returns it as a Microsoft.Extensions.Logging
 * provider. ForJob chooses the sink from configuration: Azure blob storage in Azure mode,
 * otherwise a shared local file. Both sinks use the same message template and minimum level, and
 * getLogPath gives the location in either case.
 */
using PriraTor.WebApps.Administration.Infrastructure.Services;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public class JobLoggerFactory : IJobLoggerFactory
{
    private readonly ConfigurationService _configurationService;
    private readonly IFileSystem _fileSystem;
    private readonly string _baseDir;
    private readonly string messageFormat = "{Timestamp:HH:mm:ss} [{Level:u3}] {Message:lj} {Scope}{NewLine}{Exception}";

    public JobLoggerFactory(ConfigurationService configurationService, IFileSystem fileSystem, string baseDir)
    {
        _configurationService = configurationService;
        _fileSystem = fileSystem;
        _baseDir = baseDir;
    }

    public ILoggerProvider ForJob(Guid jobId, LogLevel level = LogLevel.Information)
    {
        var serilogLevel = LevelConvert.ToSerilogLevel(level);

        var serilogLoggerConfiguration = new LoggerConfiguration();

        IFileInfo? fileInfo = null;

        if (_configurationService.IsAzureMode)
        {
            var blobServiceClient = _configurationService.GetAzureStorageConnection();

            var path = getLogPath(jobId);

            // The first path segment becomes the blob container name and the remainder, after its
            // slash, the blob name.
            var containerName = path[..path.IndexOf("/")];
            path = path[(containerName.Length + 1)..];

            serilogLoggerConfiguration = serilogLoggerConfiguration.Enrich.FromLogContext()
                .MinimumLevel.Is(serilogLevel)
                .WriteTo.AzureBlobStorage(blobServiceClient, serilogLevel, containerName, path, messageFormat,
                    period: TimeSpan.FromSeconds(10), batchPostingLimit: 30);
        }
        else
        {
            var path = getLogPath(jobId);
            fileInfo = _fileSystem.FileInfo.FromFileName(path);

            serilogLoggerConfiguration = serilogLoggerConfiguration.Enrich.FromLogContext()
                .MinimumLevel.Is(serilogLevel)
                .WriteTo.File(fileInfo.FullName, serilogLevel, messageFormat,
                    shared: true, flushToDiskInterval: TimeSpan.FromSeconds(10));
        }
        // dispose: true makes disposing the provider also dispose the Serilog logger, which
        // flushes any buffered entries.
        return new SerilogLoggerProvider(serilogLoggerConfiguration.CreateLogger(), dispose: true);
    }

    private string getLogPath(Guid jobId)
    {
        // For job id 1a2b3c4d-…, the path is baseDir/1a2b/1a2b3c4d/joblog-1a2b3c4d-…. Backslashes
        // become "/" so the container split above still works on Windows.
        return _fileSystem.Path.Combine(_baseDir, jobId.ToString()[..4], jobId.ToString()[..8], $"joblog-{jobId:D}").Replace("\\", "/");
    }
}
