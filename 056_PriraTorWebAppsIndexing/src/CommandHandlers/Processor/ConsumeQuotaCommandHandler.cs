/*
 * Decides whether a processor should consume quota and, if so, hands it to the quota facade.
 * Handle reads the processor's stage records from the read model, consumesQuota matches each
 * record's StageId against the stages configured on every indexing page's actions, and
 * stageConsumesQuota tests the matched configuration's runtime type. Quota is consumed at most
 * once per command, as soon as one matching stage qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
// 015 holds a PriraTorServerStage in both namespaces above; the processor stage (IProcessorStage) is meant here.
using PriraTorServerStage = PriraTor.WebApps.Administration.Pages.Indexing.PriraTorServerStage;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Throughput;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Processor;

public class ConsumeQuotaCommandHandler : IRequestHandler<ConsumeQuotaCommand>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IndexingReadContext _read;
    private readonly ILogger _logger;
    private readonly IQuotaFacade _quotaService;

    public ConsumeQuotaCommandHandler(IPageManagementService pageManagement, IndexingReadContext read,
        ILogger<ConsumeQuotaCommandHandler> logger, IQuotaFacade quotaService)
    {
        _pageManagement = pageManagement;
        _read = read;
        _logger = logger;
        _quotaService = quotaService;
    }

    public async Task Handle(ConsumeQuotaCommand command, CancellationToken cancellationToken)
    {
        var processorStageDtos = await _read.Processors
            .Where(p => p.Id == command.ProcessorId)
            .SelectMany(dto => dto.Stages)
            .ToListAsync(cancellationToken);

        // With no stage records, for example when ProcessorId matches no processor, consumesQuota
        // returns false and the facade is not called.
        if (await consumesQuota(processorStageDtos))
            await consumeQuota(command.ProcessorId, cancellationToken);
    }

    private async Task consumeQuota(Guid requestProcessorId, CancellationToken cancellationQuota)
    {
        await _quotaService.Process(requestProcessorId, cancellationQuota);
    }

    private Task<bool> consumesQuota(IEnumerable<ProcessorStageDto> stages)
    {
        // The configured stages are flattened once per call across all indexing pages and their
        // actions; when the same stage Id appears twice, FirstOrDefault below uses the first one
        // in page and action order.
        var processorStages = _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .SelectMany(page => page.Actions.SelectMany(configuration => configuration.Stages))
            .ToList();

        foreach (var stage in stages)
        {
            var stageConfiguration = processorStages
                .FirstOrDefault(processorStage => processorStage.Id == stage.StageId);

            // A stage record without a configured counterpart is logged and skipped rather than
            // failing the command, so the remaining records are still checked.
            if (stageConfiguration == null)
            {
                _logger.LogWarning("Failed to find correlating stage");
                continue;
            }

            // Returns on the first qualifying stage: with records for stage A of a non-quota type
            // and stage B of type ExportFileProcessorStage, A is checked and skipped, then B
            // returns true.
            if (stageConsumesQuota(stageConfiguration))
                return Task.FromResult(true);
        }

        return Task.FromResult(false);
    }

    private bool stageConsumesQuota(IProcessorStage stageConfiguration)
    {
        // Only these four stage types count, and an is test also matches types derived from them;
        // every other stage type returns false.
        if (stageConfiguration is PriraTorServerStage
            || stageConfiguration is ExportFileProcessorStage
            || stageConfiguration is IntegrationUploadStage
            || stageConfiguration is AzureBlobStorageProcessorStage)
            return true;

        return false;
    }
}
