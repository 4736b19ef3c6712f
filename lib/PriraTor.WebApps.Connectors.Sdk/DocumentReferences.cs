namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// What a reference to a created document holds.
    /// </summary>
    public enum DocumentReferenceTypes
    {
        Custom,
        DocumentId,
        DocumentUri,
        // The iManage Work web-app connector (264).
        Id = DocumentId,
    }

    /// <summary>
    /// One reference to a document a connector created: Name is its key, InternalValue the value
    /// itself, the display values what the user sees.
    /// </summary>
    public interface IDocumentReference
    {
        string Name { get; }
        string UserDisplayName { get; }
        string UserDisplayValue { get; }
        string InternalValue { get; }
        string BarcodeValue { get; }
        DocumentReferenceTypes ReferenceType { get; }
    }

    /// <summary>
    /// The references a connector adds for what an upload created.
    /// </summary>
    public interface IDocumentReferenceCollection : IReadOnlyList<IDocumentReference>
    {
        IEnumerable<string> Names { get; }
        IDocumentReference this[string name] { get; }
        bool Contains(string name);
        bool ContainsType(DocumentReferenceTypes referenceType);
        IDocumentReference FirstItemByType(DocumentReferenceTypes referenceType);

        /// <summary>
        /// False when a reference of the name (case ignored) is there already.
        /// </summary>
        bool Add(string name, string displayName, string displayValue, string internalValue, string barcodeValue, DocumentReferenceTypes referenceType);
    }
}
