/*
 * Processor holding only ConditionStageId, a non-nullable Guid that is Guid.Empty when unset.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class ConditionEndPreProcessorStage : StageProcessor
{
    public Guid ConditionStageId { get; set; }
}
