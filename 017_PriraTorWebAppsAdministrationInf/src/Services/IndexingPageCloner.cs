/*
 * Deep-copies a RIAPage by an XML serialization round trip, then replaces the identifiers in the
 * copy: page id, queue types, the legacy action ids, custom actions with their front ends and
 * stages, preprocessing stages and importers. References between parts are rewritten to the new
 * ids, so condition end stages still point at their condition stages, and auto-process stages and
 * bulk actions still point at their custom action. Any page that is not a RIAPage gives null.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public class IndexingPageCloner : IPageCloner<IAppPage>
{
    private readonly ILogger _logger;

    public IndexingPageCloner(Microsoft.Extensions.Logging.ILogger<IndexingPageCloner> logger)
    {
        _logger = logger;
    }

    public IAppPage Clone(IAppPage page)
    {
        if (page is not RIAPage ria)
            return null;

        var cloned = clone(ria);

        cloned.Id = Guid.NewGuid().ToString();
        cloned.Name += " (cloned)";
        cloned.Enabled = false;

        duplicateQueueTypes(cloned);
        duplicateActions(cloned);
        duplicateCustomActions(cloned);
        duplicatePreProcessing(cloned);
        duplicateImporters(cloned);

        return cloned;
    }

    private void duplicatePreProcessing(RIAPage cloned)
    {
        //not as simple 
        foreach (var stage in cloned.PreProcessing.Stages)
        {
            // A condition stage shares one new id with its end stage: a condition with id A and an
            // end stage whose ConditionStageId is A both end up using new id B.
            if (stage.Processor is ConditionPreProcessorStage)
            {
                // FirstOrDefault runs the query at once, so the match uses the condition's old id
                // before it is replaced below.
                var endConditionStage = cloned.PreProcessing.Stages.Where(y => y.Processor is ConditionEndPreProcessorStage endCondition
                                                                                && endCondition.ConditionStageId == stage.Id)
                    .Select(y => y.Processor)
                    .Cast<ConditionEndPreProcessorStage>()
                    .FirstOrDefault();

                var newId = Guid.NewGuid();

                if (endConditionStage != null)
                    endConditionStage.ConditionStageId = newId;

                stage.Id = newId;
            }
            else
            {
                // This branch also runs for end stages, renewing their own Id while their
                // ConditionStageId link is kept.
                stage.Id = Guid.NewGuid();
            }
        }
    }

    private void duplicateImporters(RIAPage cloned)
    {
        // Importers get new ids only; nothing else in the page is updated to refer to them.
        foreach (var importer in cloned.Imports)
        {
            importer.Id = Guid.NewGuid();
        }
    }

    private void duplicateCustomActions(RIAPage cloned)
    {
        foreach (var action in cloned.Actions)
        {
            // Bulk action ids are strings, so they are matched against the action's old Guid in
            // string form before it changes.
            var bulkAction = cloned.BulkActions.Actions.FirstOrDefault(a => a.Id == action.Id.ToString());
            var newId = Guid.NewGuid();

            // ToList runs the query before action.Id is replaced; a deferred query would compare
            // against the new id and find no stages.
            var associatedStages = cloned.PreProcessing.Stages.Where(y => y.Processor is AutoProcessPreProcessorStage a && a.ActionId == action.Id).
                    Select(pp => pp.Processor).
                    Cast<AutoProcessPreProcessorStage>().ToList();

            action.Id = newId;

            //update associated autoprocess stages
            foreach (var aps in associatedStages)
            {
                aps.ActionId = newId;
            }

            if (bulkAction != null)
            {
                bulkAction.Id = action.Id.ToString();
            }

            //action buttons gotta be different everywhere
            foreach (var frontEnd in action.Frontends)
            {
                frontEnd.Id = Guid.NewGuid();
            }

            //once again we need to check for conditions, and update their stages to match
            foreach (var stage in action.Stages)
            {
                if (stage is ConditionActionStage)
                {
                    // The end stage is found by the condition's old id and linked to the new one,
                    // as in the preprocessing stages.
                    var endConditionStage = action.Stages.Where(y => y is ConditionEndActionStage endCondition
                                                                                    && endCondition.ConditionStageId == stage.Id)
                        .Cast<ConditionEndActionStage>()
                        .FirstOrDefault();

                    var newStageId = Guid.NewGuid();

                    if (endConditionStage != null)
                        endConditionStage.ConditionStageId = newStageId;

                    stage.Id = newStageId;
                }
                else
                {
                    stage.Id = Guid.NewGuid();
                }
            }
        }
    }

    /// <summary>
    /// Each of the six fixed legacy action ids on the page gets a fresh Guid.
    /// </summary>
    private void duplicateActions(RIAPage cloned)
    {
        _logger.LogDebug("Generating new action Id's for legacy action types");

        cloned.DownloadId = Guid.NewGuid();
        cloned.RouteId = Guid.NewGuid();
        cloned.SaveId = Guid.NewGuid();
        cloned.ExceptionId = Guid.NewGuid();
        cloned.SubmitId = Guid.NewGuid();
        cloned.DeleteId = Guid.NewGuid();
    }

    private void duplicateQueueTypes(RIAPage cloned)
    {
        _logger.LogDebug("Creating new queue types, and applying updated Id's where required");
        // Maps each old queue id to a new one; ToDictionary throws if two queues share an id.
        var qChange = cloned.Queues.ToDictionary(q => q.Id, q => Guid.NewGuid());

        foreach (var q in cloned.Queues)
        {
            _logger.LogTrace("Queue Type {sourceId} becoming {targetId}", q.Id, qChange[q.Id]);
            q.Id = qChange[q.Id];
        }
    }

    /// <summary>
    /// The round trip goes through a memory stream, which is rewound before it is read back.
    /// </summary>
    private RIAPage clone(RIAPage ria)
    {
        using var stream = new MemoryStream();
        Serialiser.Serialize(stream, ria);
        stream.Position = 0;

        return (RIAPage)Serialiser.Deserialize(stream);
    }

    private static readonly XmlSerializer Serialiser = new XmlSerializer(typeof(RIAPage));
}
