namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// IDocumentReferenceCollection.Add in the parameter names the Azure Blob Storage connector (114) gives it
    /// (id, description, value, path, file name, type): hands on to Add in the same order.
    /// </summary>
    public static class DocumentReferenceCollectionExtensions
    {
        public static bool Add(this IDocumentReferenceCollection references, string id, string description, string value, string path, string file_name,
            DocumentReferenceTypes type = DocumentReferenceTypes.Custom)
            => references.Add(id, description, value, path, file_name, type);
    }
}
