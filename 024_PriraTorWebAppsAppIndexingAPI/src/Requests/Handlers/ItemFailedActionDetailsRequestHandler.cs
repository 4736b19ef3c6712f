/*
 * Answers a MediatR request for the details of an item's most recent failed processing run. It
 * loads the item with its related data, finds the indexing page whose queue types include the
 * item's queue type, and takes the newest processor run by start time. If that run is in error and
 * its action is defined on the page, it picks the earliest errored or failed stage and builds the
 * model from the run and that stage. The log of the stage's first job is attached as UTF-8 text. A
 * missing item, a latest run not in error, or an action unknown to the page yields null.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Status = PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status;
using StageStatus = PriraTor.WebApps.Indexing.Domain.ProcessorV2.StageStatus;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class ItemFailedActionDetailsRequestHandler : IRequestHandler<ItemFailedActionDetailsRequest,ItemFailedActionModel>
{
    private readonly IndexingReadContext _readContext;
    private readonly IPageManagementService _pageManagement;
    private readonly IJobLogRepository _logs;

    public ItemFailedActionDetailsRequestHandler(
        IndexingReadContext readContext, 
        IPageManagementService pageManagement,
        IJobLogRepository logs)
    {
        _readContext = readContext;
        _pageManagement = pageManagement;
        _logs = logs;
    }

    public async Task<ItemFailedActionModel> Handle(ItemFailedActionDetailsRequest request, CancellationToken cancellationToken)
    {
        // The processor, stage and job graph is loaded in this one query because every later step
        // walks it in memory.
        var item = await _readContext.Items
            .Include(i => i.Queue)
            .Include(i => i.Claimed)
            .Include(dto => dto.ProcesorsV2).ThenInclude(dto => dto.Stages).ThenInclude(dto => dto.Jobs)
            .Include(dto => dto.File)
            .Include(dto => dto.Notes)
            .FirstOrDefaultAsync(i => i.Id == request.ItemId, cancellationToken);
            
        if (item is null)
        {
            return null;
        }

        var page = _pageManagement.GetPages().OfType<IIndexingPage>()
            .FirstOrDefault(page => page.QueueTypes.Any(queueType => queueType.Id == item.Queue.TypeId));

        // Only the newest run counts, so an older failure followed by a newer non-error run gives
        // null; runs with no Started value sort last here.
        var latestAction = item.ProcesorsV2.OrderByDescending(y => y.Started).FirstOrDefault();
        
        if (latestAction is null || latestAction.Status != Status.Error)
        {
            return null;
        }

        var action = page.Actions.FirstOrDefault(y => y.Id == latestAction.ActionId);

        if (action is null)
        {
            return null;
        }

        // Ordering by start time makes the first stage to reach Error or Failed the one reported;
        // if none did, failedStage is null and the stage fields stay null.
        var failedStage = latestAction.Stages
            .OrderBy(y => y.Started)
            .Where(y => y.Status is StageStatus.Error or StageStatus.Failed).FirstOrDefault();

        var stage = action.Stages.FirstOrDefault(y => y.Id == failedStage?.StageId);

        var lastFailedActionModel = new ItemFailedActionModel()
        {
            ActionId = latestAction.ActionId,
            ActionedDateTime =  latestAction.Finished ?? latestAction.Started ?? failedStage.Started.Value,
            ActionName = action.Name,
            StageId = failedStage?.StageId,
            StageType = stage?.GetType().Name,
            StageAlias = stage?.Alias,
            ProcessorId = latestAction.Id,
            QueueId = item.QueueId
        };
            
        var jobId = failedStage?.Jobs.FirstOrDefault()?.Id;

        if (jobId != null)
        {
            using var memStream = new MemoryStream();
            // GetLog writes the job log into the stream, and ToArray then copies the whole buffer
            // regardless of position.
            await _logs.GetLog(jobId.Value, memStream);
            memStream.Position = 0;
            lastFailedActionModel.ErrorLog = Encoding.UTF8.GetString(memStream.ToArray());
        }

        return lastFailedActionModel;
    }
}
