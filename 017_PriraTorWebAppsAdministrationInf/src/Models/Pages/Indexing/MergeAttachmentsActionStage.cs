/*
 * Stage settings holding merge configurations, initialized to an empty list so a new stage can be
 * iterated at once.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class MergeAttachmentsActionStage : CustomActionStage
    {
        public List<MergeAttachmentsConfig> Configs { get; set; } = new List<MergeAttachmentsConfig>();
    }
}
