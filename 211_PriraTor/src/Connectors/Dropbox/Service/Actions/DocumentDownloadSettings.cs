namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    /// <summary>
    /// Encapsulates the custom download settings
    /// </summary>
    internal record DocumentDownloadSettings
    {
        /// <summary>
        /// Setting: DeleteOnDownload
        /// </summary>
        public bool DeleteOnDownload { get; init; }
    }
}
