/*
 * Holds two upload options, AttachFileToDocument and UploadChunkSize, which default to false and 0
 * when not set.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions
{
    #region Using Directives

    #endregion Using Directives

    internal record UploadDocumentProviderSettings
    {
        public bool AttachFileToDocument { get; init; } = false;
        public int UploadChunkSize { get; init; } = 0;
    }
}
