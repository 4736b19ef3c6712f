namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports
{
    /// <summary>
        /// Indicates the Importer behaviour when scanning for Any/All Document classification.
        /// </summary>
    public enum FileSystemDepthModeConfig
    {
        /// <summary>
        /// Import all subfolders.
        /// </summary>
        All,

        /// <summary>
        /// Import any files in the root path
        /// </summary>
        Root
    }
}
