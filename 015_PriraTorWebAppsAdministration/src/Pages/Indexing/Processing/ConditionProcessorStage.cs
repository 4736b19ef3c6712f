/*
 * Processor stage settings that hold a set of ConditionCheck entries, a ConditionOperator string
 * and a FailIfConditionImpossible flag, beside the shared stage fields.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class ConditionProcessorStage: IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
        public string ConditionOperator { get; set; }
        public bool FailIfConditionImpossible { get; set; }
        /// <summary>
        /// Not initialised, so it is null until assigned.
        /// </summary>
        public ConditionCheck[] Conditions { get; set; }
    }
}
