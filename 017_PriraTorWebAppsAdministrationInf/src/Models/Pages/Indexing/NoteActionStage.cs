/*
 * Stage settings for a note: title, icon, message, a sticky flag, and a priority kept as a free
 * string.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class NoteActionStage : CustomActionStage
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public string Message { get; set; }

        public bool Sticky { get; set; }

        public string Priority { get; set; }
    }
}
