/*
 * Keeps document references keyed by name, ignoring case under the current culture, and offers
 * lookup by name, position and type.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using PriraTor.Connectors.Sdk.Core;

  public class DocumentReferences : IDocumentReferenceCollection
  {
    /// <summary>
    /// Names that differ only in case map to the same entry.
    /// </summary>
    private readonly Dictionary<string, DocumentReference> _references; 

    public DocumentReferences()
    {
      _references = new Dictionary<string, DocumentReference>(StringComparer.CurrentCultureIgnoreCase);
    }


    public DocumentReferences(IEnumerable<DocumentReference> document_references)
    {
      // Duplicate names, including ones differing only in case, make ToDictionary throw, so the
      // input must already be unique.
      _references = document_references.ToDictionary(i => i.Name, i => i, StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Walks the values on each call, so cost grows with position; order follows the dictionary's
    /// enumeration, which Dictionary does not promise.
    /// </summary>
    public IDocumentReference this[int index] => _references.Values.ElementAt(index);

    /// <summary>
    /// An unknown name throws KeyNotFoundException; call Contains first when the name may be
    /// absent.
    /// </summary>
    public IDocumentReference this[string name] => _references[name];

    public int Count => _references.Count;

    public IEnumerable<string> Names => _references.Keys;

    /// <summary>
    /// A duplicate name leaves the existing entry alone and returns false; adding "Invoice" after
    /// "INVOICE" returns false.
    /// </summary>
    public bool Add(string name, string display_name, string display_value, string internal_value, string barcode_value, DocumentReferenceTypes reference_type)
    {
      if (!Contains(name))
      {
        // internal_value comes before barcode_value in the parameter list, the reverse of the
        // property order on DocumentReference.
        _references.Add(name, new DocumentReference { Name = name, UserDisplayName = display_name, UserDisplayValue = display_value, InternalValue = internal_value, BarcodeValue = barcode_value, ReferenceType = reference_type });
        return true;
      }

      return false;
    }

    public bool Contains(string name)
    {
      return _references.ContainsKey(name);
    }


    public bool ContainsType(DocumentReferenceTypes reference_type)
    {
      return _references.Values.Any(item => item.ReferenceType == reference_type);
    }

    public IDocumentReference ItemByIndex(int index)
    {
      return _references.Values.ElementAt(index);
    }

    public IDocumentReference ItemByName(string name)
    {
      return _references[name];
    }

    /// <summary>
    /// Returns null when no entry has the type; with several, the first in enumeration order wins.
    /// </summary>
    public IDocumentReference? FirstItemByType(DocumentReferenceTypes reference_type)
    {
      return _references.Values.FirstOrDefault(item => item.ReferenceType == reference_type);
    }

    /// <summary>
    /// Only the references are enumerated; names come from Names.
    /// </summary>
    public IEnumerator<IDocumentReference> GetEnumerator()
    {
      return _references.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _references.Values.GetEnumerator();
    }
  }
}
