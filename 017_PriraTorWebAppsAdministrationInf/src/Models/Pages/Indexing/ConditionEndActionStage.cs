/*
 * Stage settings holding one Guid, which is Guid.Empty until assigned.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class ConditionEndActionStage : CustomActionStage
    {
        public Guid ConditionStageId { get; set; }
    }
}
