/*
 * Processor stage settings that link to another stage through the ConditionStageId Guid, beside
 * the shared fields such as NextStage, Cascade and Disabled.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class ConditionEndProcessorStage: IProcessorStage
    {
        public Guid ConditionStageId { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
