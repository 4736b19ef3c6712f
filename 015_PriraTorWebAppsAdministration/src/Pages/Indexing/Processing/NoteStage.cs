/*
 * Processor stage settings for a note with title, icon, message, a Sticky flag and a Priority held
 * as a free string, beside the shared stage fields.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class NoteStage : IProcessorStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string? Alias { get; set; }
        public bool Cascade { get; set; }
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Message { get; set; }
        public bool Sticky { get; set; }
        public string Priority { get; set; }
        public bool Disabled { get; set; }
    }
}
