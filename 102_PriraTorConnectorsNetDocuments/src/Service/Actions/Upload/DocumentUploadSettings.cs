/*
 * Holds the upload option for creating missing folders; it defaults to false.
 */
namespace PriraTor.Connectors.NetDocuments.Service.Actions.Upload
{
    record DocumentUploadSettings
    {
        public bool CreateMissingFolders { get; init; }
    }
}
