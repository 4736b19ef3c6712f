using PriraTor.Connectors.Box;
using PriraTor.Connectors.Box.Library;

#nullable enable

namespace PriraTor.Connectors.Box.Client.Actions
{
    /// <summary>
    /// Plain data carried into an upload; every member is init-only, so a change means building a
    /// new record with a with-expression.
    /// </summary>
    internal record DocumentUploadFields
    {
        /// <summary>
        /// The folder to upload into
        /// </summary>
        public ItemMoniker? Folder
        {
            get;
            init;
        }

        /// <summary>
        /// The subfolder name(s)
        /// </summary>
        public string? SubFolderName
        {
            get;
            init;
        }

        /// <summary>
        /// The resulting filename
        /// </summary>
        public string? Name
        {
            get;
            init;
        }

        /// <summary>
        /// The document index metadata template
        /// </summary>
        public string? MetadataType
        {
            get;
            init;
        }
    }
}
