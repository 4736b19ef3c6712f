using PriraTor.WebApps.Indexing.Metadata;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Copies the metadata of the items queued by the metadata copy listener into the read model.
/// </summary>
[DisallowConcurrentExecution]
public class MetadataCopyJob : IJob
{
    private readonly IMetadataService _metadataService;
    private readonly ILogger _logger;

    public MetadataCopyJob(IMetadataService metadataService, ILogger<MetadataCopyJob> logger)
    {
        _metadataService = metadataService;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("Metadata copy executing");
        try
        {
            await _metadataService.Execute();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failure in copying metadata");
            throw;
        }
    }
}
