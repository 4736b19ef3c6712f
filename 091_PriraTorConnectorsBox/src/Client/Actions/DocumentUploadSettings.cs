/*
 * Holds the upload action's options as an immutable record: whether missing folders are created,
 * and optional browse window settings, both set only at initialisation.
 */
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.Client.Actions
{
    internal record DocumentUploadSettings
    {
        /// <summary>
        /// The option to create missing folders
        /// </summary>
        public bool CreateMissingFolders
        {
            get;
            init;
        }

        public IBrowseWindowSettings? BrowseWindowSettings
        {
            get;
            init;
        }
    }
}
