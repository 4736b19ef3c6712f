/*
 * Processor settings whose only field, Target, is a QueueLookup that is null until set.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class DuplicateItemPreProcessorStage : StageProcessor
{
    public QueueLookup Target { get; set; }
}
