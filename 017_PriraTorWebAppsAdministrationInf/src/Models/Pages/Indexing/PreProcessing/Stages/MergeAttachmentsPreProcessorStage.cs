/*
 * Processor settings holding merge-attachment configs in a list initialised empty, so a new stage
 * has none instead of null.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class MergeAttachmentsPreProcessorStage : StageProcessor
{
    public List<MergeAttachmentsConfig> Configs { get; set; } = new List<MergeAttachmentsConfig>();
}
