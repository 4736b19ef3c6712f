/*
 * Wraps a Graph mail folder as a folder container whose Id and name come from the folder.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using Graph = Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public class OutlookViewerItemFolder : OutlookViewerItem
    {
        public Graph.MailFolder Folder => (Graph.MailFolder)BaseObject;

        public OutlookViewerItemFolder(Graph.MailFolder folder) : base(folder)
        {
        }

        /// <summary>
        /// Runs from the base constructor, so Folder is readable here because BaseObject is already
        /// set.
        /// </summary>
        public override void Initialise()
        {
            Id = Folder.Id;
            Name = Folder.DisplayName;

            Tag = BrowseTypes.FOLDER;
            ContainerType = ContainerTypes.Folder;
            // The folder id is also exposed as a named property.
            Properties = new Dictionary<string, object>()
            {
                { nameof(Folder.Id), Folder.Id },
            };
        }
    }
}
