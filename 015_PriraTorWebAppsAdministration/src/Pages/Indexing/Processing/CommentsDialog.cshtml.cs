/*
 * Dialog model that adds a single mandatory flag to the queue-selection dialog.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class CommentsDialog : QueueSelectionDialog
    {
        public bool Mandatory { get; set; }

        public CommentsDialog()
        {
        }
    }
}
