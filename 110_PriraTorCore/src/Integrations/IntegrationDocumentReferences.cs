/*
 * Holds the ordered document references that one integration reports for a document, under that
 * integration's name. References are added one at a time or copied from another set. They can be
 * looked up by name or by reference type. The document id and URI come from the first reference of
 * the matching type. Lookups return null when nothing matches instead of throwing.
 */
using System;
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Core.Integrations;

public class IntegrationDocumentReferences : IIntegrationDocumentReferences
{
    /// <summary>
    /// Insertion order is kept and duplicate names or types are allowed, so each lookup returns the
    /// first match.
    /// </summary>
    private readonly List<IntegrationDocumentReference> _documentReferences;

    public IntegrationDocumentReferences(string integration_name)
    {
        IntegrationName = integration_name ?? throw new ArgumentNullException(nameof(integration_name));
        _documentReferences = new List<IntegrationDocumentReference>();
    }

    public IntegrationDocumentReferences(string integration_name, IEnumerable<IntegrationDocumentReference> document_references)
    {
        IntegrationName = integration_name;
        // A null sequence gives an empty list. Otherwise ToList builds a new list, so later adds
        // or removals on the source set don't show up here.
        _documentReferences = document_references != null ? document_references.ToList() : new List<IntegrationDocumentReference>();
    }

    /// <summary>A copy of another integration's references (the job placeholders name the integration given).</summary>
    public IntegrationDocumentReferences(string integrationName, IIntegrationDocumentReferences? references)
        : this(integrationName, (IEnumerable<IntegrationDocumentReference>?)references)
    {
    }

    public string IntegrationName { get; }

    public IReadOnlyList<IntegrationDocumentReference> Items
    {
        get { return _documentReferences; }
    }

    public IntegrationDocumentReference ItemByName(string item_name)
    {
        // The name match ignores case under the current culture. Returns null when no reference
        // has that name.
        return _documentReferences.FirstOrDefault(i => string.Equals(i.Name, item_name, StringComparison.CurrentCultureIgnoreCase));
    }

    public IntegrationDocumentReference ItemByType(IntegrationDocumentReferenceTypes reference_type)
    {
        return _documentReferences.FirstOrDefault(i => i.ReferenceType == reference_type);
    }

    public int Count
    {
        get { return _documentReferences.Count; }
    }

    public string DocumentId
    {
        get
        {
            var value = ItemByType(IntegrationDocumentReferenceTypes.DocumentId);
            // Null when no DocumentId reference exists. Otherwise this is the first such
            // reference's InternalValue, not its display value.
            return value?.InternalValue;
        }
    }

    public string DocumentUri
    {
        get
        {
            var value = ItemByType(IntegrationDocumentReferenceTypes.DocumentUri);
            return value?.InternalValue;
        }
    }

    public void Add(IntegrationDocumentReference item)
    {
        _documentReferences.Add(item);
    }

    public void CopyTo(IIntegrationDocumentReferences target)
    {
        foreach (var item in _documentReferences)
        {
            // Items are appended in order, so anything already in the target is kept alongside
            // them.
            target.Add(item);
        }
    }

    public void Clear()
    {
        _documentReferences.Clear();
    }

    /// <summary>
    /// An out-of-range index returns the default (null) instead of throwing, unlike RemoveAt, which
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public IntegrationDocumentReference this[int index] => _documentReferences.ElementAtOrDefault(index);

    public void RemoveAt(int index)
    {
        _documentReferences.RemoveAt(index);
    }

    public IEnumerator<IntegrationDocumentReference> GetEnumerator()
    {
        return _documentReferences.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _documentReferences.GetEnumerator();
    }
}
