/*
 * Processor stage settings for sending an item to a form on a target page, with a form id
 * placeholder, a form action and its comment, and a MapMetadata flag, beside the shared stage
 * fields.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class OutputToFormsProcessorStage : IProcessorStage
    {
        public PageTarget Page { get; set; }
        public string FormIdPlaceholder { get; set; }
        public string FormAction { get; set; }
        public bool MapMetadata { get; set; }
        public string FormActionComment { get; set; }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public bool Disabled { get; set; }
    }
}
