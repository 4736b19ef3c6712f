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
        /// Has no parameterless constructor, so a serialiser cannot create it without this
        /// argument.
        /// </summary>
        public QueueSelectionFrontendModel(QueueSelectionFrontend queueSelectionDialog) 
        {
            Id = queueSelectionDialog.Id;
            Heading = queueSelectionDialog.Heading;
            DefaultPage = queueSelectionDialog.DefaultPage;
            Required = queueSelectionDialog.Required;
            // The source name differs: FriendlyPersonalQueueNames maps to FriendlyQueueNames.
            FriendlyQueueNames = queueSelectionDialog.FriendlyPersonalQueueNames;
        }
    }
}
