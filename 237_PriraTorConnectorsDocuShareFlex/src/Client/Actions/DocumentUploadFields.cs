/*
 * Immutable record carrying the values of a document upload: mode, folder, parent document,
 * document type, name and revision comment.
 */
using PriraTor.Connectors.DocuShare.Flex.Common;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;
internal record DocumentUploadFields
{
    public UploadMode UploadMode { get; init; }
    public string Folder { get; init; }
    public string ParentDocument { get; init; }
    public string DocumentType { get; init; }
    public string Name { get; init; }
    public string RevisionComment { get; init; }
}
