using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    /// <summary>
    /// Queue picker dialog built from its configured settings.
    /// </summary>
    public class QueueSelectionFrontendModel : ItemActionFrontendModel
    {
        public string DefaultPage { get; set; }
        public bool Required { get; set; }
        public bool FriendlyQueueNames { get; set; }
        /// <summary>
        /// Has no parameterless constructor, so a serialiser calls this one with a null argument
        /// and then sets the properties itself.
        /// </summary>
        public QueueSelectionFrontendModel(QueueSelectionFrontend queueSelectionDialog) 
        {
            if (queueSelectionDialog == null) return;
            Id = queueSelectionDialog.Id;
            Heading = queueSelectionDialog.Heading;
            DefaultPage = queueSelectionDialog.DefaultPage;
            Required = queueSelectionDialog.Required;
            // The source name differs: FriendlyPersonalQueueNames maps to FriendlyQueueNames.
            FriendlyQueueNames = queueSelectionDialog.FriendlyPersonalQueueNames;
        }
    }
}
