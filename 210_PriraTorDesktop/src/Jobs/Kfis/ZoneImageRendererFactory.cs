/*
 * Holds a job's configuration, cancellation token, memory services and logger, so each Create call
 * returns a new ZoneImageRenderer that shares them.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Kfis.Imaging;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis;

internal class ZoneImageRendererFactory : IZoneImageRendererFactory
{
    private readonly JobConfiguration _job;
    private readonly CancellationToken _cancellationToken;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public ZoneImageRendererFactory(JobConfiguration job,
                                    CancellationToken cancellation_token,
                                    IMemoryServices memory_services,
                                    ILogger logger)
    {
        // A null job throws ArgumentNullException here, at construction, rather than at the first
        // render.
        _job = job ?? throw new ArgumentNullException(nameof(JobConfiguration));
        _cancellationToken = cancellation_token;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Each call builds a fresh renderer; nothing is cached between calls.
    /// </summary>
    public IZoneImageRenderer Create()
    {
        return new ZoneImageRenderer(_job, _cancellationToken, _memoryServices, _logger);
    }
}
