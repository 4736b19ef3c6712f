namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages
{
    /// <summary>
    /// Which files a stage attaches.
    /// </summary>
    public enum AttachmentType
    {
        /// <summary>
        /// Only include a subset of files defined by index
        /// </summary>
        Single,
        Remaining,
        Frontend,
        All
    }
}
