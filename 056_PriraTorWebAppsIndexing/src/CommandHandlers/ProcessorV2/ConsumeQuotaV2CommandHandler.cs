/*
 * Decides whether a processor run should draw from the quota and, if so, passes the processor id
 * to the quota facade. Handle reads the processor's stage rows from the read model, then looks up
 * each stage id among the stage configurations gathered from the actions of every indexing page.
 * The first matching stage that indexes and is not a delete stage triggers one quota call. Stages
 * with no matching configuration are logged and skipped, so a processor whose stages all miss, or
 * whose id has no rows, consumes nothing.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Throughput;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class ConsumeQuotaV2CommandHandler : IRequestHandler<ConsumeQuotaV2Command>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IndexingReadContext _read;
    private readonly ILogger _logger;
    private readonly IQuotaFacade _quotaService;

    public ConsumeQuotaV2CommandHandler(IPageManagementService pageManagement, IndexingReadContext read,
        ILogger<ConsumeQuotaV2CommandHandler> logger, IQuotaFacade quotaService)
    {
        _pageManagement = pageManagement;
        _read = read;
        _logger = logger;
        _quotaService = quotaService;
    }

    public async Task Handle(ConsumeQuotaV2Command command, CancellationToken cancellationToken)
    {
        // SelectMany flattens the stages of the processor with this id, so an unknown id yields an
        // empty list rather than an error.
        var stageDtos = await _read.ProcessorsV2
            .Where(p => p.Id == command.ProcessorId)
            .SelectMany(dto => dto.Stages)
            .ToListAsync(cancellationToken);

        var shouldConsumeQuota = await consumesQuota(stageDtos);

        if (shouldConsumeQuota)
        {
            await consumeQuota(command.ProcessorId, cancellationToken);
        }
    }

    private async Task consumeQuota(Guid requestProcessorId, CancellationToken cancellationQuota)
    {
        await _quotaService.ProcessV2(requestProcessorId, cancellationQuota);
    }

    private Task<bool> consumesQuota(IEnumerable<ProcessorV2StageDto> stages)
    {
        // Flattens the pages, their actions and those actions' stage configurations into one list
        // on each call, so a stage id is matched across all indexing pages whichever action it
        // belongs to.
        var stageConfigurations = _pageManagement.GetPages().OfType<IIndexingPage>()
            .SelectMany(page => page.Actions.SelectMany(configuration => configuration.Stages)).ToList();

        foreach (var stage in stages)
        {
            // If several configurations share an id, FirstOrDefault takes the first one.
            var stageConfiguration = stageConfigurations.FirstOrDefault(processorStage => processorStage.Id == stage.StageId);
            if (stageConfiguration == null)
            {
                _logger.LogWarning("Failed to find correlating stage");
                continue;
            }

            // Returns on the first indexing stage, so quota is consumed at most once per command
            // however many stages index.
            if (stageConsumesQuota(stageConfiguration))
                return Task.FromResult(true);
        }

        return Task.FromResult(false);
    }

    private bool stageConsumesQuota(IProcessorStage stageConfiguration)
    {
        // A delete stage never consumes quota, even with its Index flag set; every other stage
        // type follows its Index flag.
        if (stageConfiguration is DeleteStage) return false;
        return stageConfiguration.Index;
    }
}
