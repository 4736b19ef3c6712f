using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.ConnectorHost.Client;

/// <summary>
/// The <see cref="DocumentReferences"/> class is a concrete implementation of <see cref="IDocumentReferenceCollection"/>
/// </summary>
internal sealed class DocumentReferences : IDocumentReferenceCollection
{
    /// <summary>
    /// Gets the number of document references in the collection
    /// </summary>
    public int Count => _references.Count;

    /// <summary>
    /// Gets a collection of document reference names
    /// </summary>
    public IEnumerable<string> Names => _references.Keys;

    /// <summary>
    /// Retrieves a document reference based on the provided, zero-based index
    /// </summary>
    /// <param name="index">The zero-based index</param>
    /// <returns>An <see cref="IDocumentReference"/>>That was found at the index</returns>
    public IDocumentReference this[int index] => _references.Values.ElementAt(index);

    /// <summary>
    /// Retrieves a document reference based on the provided name
    /// </summary>
    /// <param name="name">The name of the document reference</param>
    /// <returns>An <see cref="IDocumentReference"/>>That was found with the name</returns>
    public IDocumentReference this[string name] => _references[name];

    /// <summary>
    /// Adds a document reference to the list
    /// </summary>
    /// <param name="name">The name of the document reference</param>
    /// <param name="display_name">The document reference</param>
    /// <param name="display_value">The document display</param>
    /// <param name="internal_value">The document internal</param>
    /// <param name="barcode_value">The document barcode</param>
    /// <param name="reference_type">The document type</param>
    /// <returns>True if the document reference was added</returns>
    public bool Add(string name, string display_name, string display_value, string internal_value, string barcode_value, DocumentReferenceTypes reference_type)
    {
        // A duplicate name, compared ignoring case, leaves the existing entry and returns false
        // instead of throwing.
        if (!Contains(name))
        {
            _references.Add(name, new DocumentReference
            {
                Name = name,
                UserDisplayName = display_name,
                UserDisplayValue = display_value,
                InternalValue = internal_value,
                BarcodeValue = barcode_value,
                ReferenceType = reference_type
            });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Determines if the collection contains a document reference with the specified name
    /// </summary>
    /// <param name="name">The case-insensitive name of the document reference</param>
    /// <returns>True if the collection contains a document reference with the specified name</returns>
    public bool Contains(string name) => _references.ContainsKey(name);

    /// <summary>
    /// Determines collection contains a document reference with the specified reference type
    /// </summary>
    /// <param name="reference_type">The reference type to search for</param>
    /// <returns>True if the collection contains a document reference with the specified reference type</returns>
    public bool ContainsType(DocumentReferenceTypes reference_type) => _references.Values.Any(item => item.ReferenceType == reference_type);

    /// <summary>
    /// Retrieves a document reference based on the specified zero-based index
    /// </summary>
    /// <param name="index">The zero-based index to retrieve</param>
    /// <returns>The <see cref="IDocumentReference"/> at the index</returns>
    public IDocumentReference ItemByIndex(int index) => _references.Values.ElementAt(index);

    /// <summary>
    /// Retrieves a document reference based on the specified name
    /// </summary>
    /// <param name="name">The name of the document reference</param>
    /// <returns>The <see cref="IDocumentReference"/> with the name</returns>
    public IDocumentReference ItemByName(string name) => _references[name];

    /// <summary>
    /// Searches the document reference collection for the first document reference of the specified reference type
    /// </summary>
    /// <param name="reference_type">The reference type to search for</param>
    /// <returns>An instance of an <see cref="IDocumentReference"/> if found, else null</returns>
    public IDocumentReference? FirstItemByType(DocumentReferenceTypes reference_type) => _references.Values.FirstOrDefault(item => item.ReferenceType == reference_type);

    /// <summary>
    /// Names compare with current-culture case-insensitive comparison; index access follows
    /// enumeration order.
    /// </summary>
    private readonly Dictionary<string, DocumentReference> _references;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentReferences" /> class
    /// </summary>
    public DocumentReferences() => _references = new Dictionary<string, DocumentReference>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentReferences" /> class
    /// </summary>
    public DocumentReferences(IEnumerable<DocumentReference> document_references) => _references = document_references.ToDictionary(i => i.Name, i => i, StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Enumerates in the same order that the integer indexer and ItemByIndex use.
    /// </summary>
    public IEnumerator<IDocumentReference> GetEnumerator() => _references.Values.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _references.Values.GetEnumerator();
}
