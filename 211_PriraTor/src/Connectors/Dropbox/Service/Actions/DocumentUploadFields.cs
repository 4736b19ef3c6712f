namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    /// <summary>
    /// Encapsulates the custom upload fields
    /// </summary>
    internal record DocumentUploadFields
    {
        /// <summary>
        /// Field 1: Folder
        /// </summary>
        public string Folder { get; init; }
    }
}
