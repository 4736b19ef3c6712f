/*
 * Processor settings for a note: title, icon, message, a sticky flag, and a priority held as a
 * string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class AddNotePreProcessorStage : StageProcessor
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Message { get; set; }
        public bool Sticky { get; set; }
        public string Priority { get; set; }
    }
}
