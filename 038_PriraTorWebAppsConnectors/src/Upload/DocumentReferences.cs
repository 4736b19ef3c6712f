/*
 * Collects document references keyed by name, case-insensitively, in one dictionary. Add stores a
 * new reference built from its arguments and reports with a bool whether it was added. Lookups
 * work by name, by position, or by the first reference of a given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.WebApps.Administration.Infrastructure.Entities.System;
using PriraTor.WebApps.Connectors.Poco;

using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal class DocumentReferences: IDocumentReferenceCollection
    {
        private readonly Dictionary<string, DocumentReference> _references;

        public DocumentReferences()
        {
            _references = new Dictionary<string, DocumentReference>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Walks the values up to the index, so the cost grows with position; an out-of-range index
        /// throws.
        /// </summary>
        public IDocumentReference this[int index] => _references.Values.ElementAt(index);

        public IDocumentReference this[string name] => _references[name];

        public int Count => _references.Count;

        public IEnumerable<string> Names => _references.Keys;


        public bool Add(string name, string displayName, string displayValue, string internalValue, string barcodeValue, DocumentReferenceTypes referenceType)
        {
            // A name already present, in any case, makes Add return false and keep the existing
            // reference instead of throwing.
            if (!Contains(name))
            {
                _references.Add(name, new DocumentReference { Name = name, UserDisplayName = displayName, UserDisplayValue = displayValue, InternalValue = internalValue, BarcodeValue = barcodeValue, ReferenceType = referenceType });

                return true;
            }
            return false;
        }

        public bool Contains(string name)
        {
            return _references.ContainsKey(name);
        }

        public bool ContainsType(DocumentReferenceTypes referenceType)
        {
            // Checks every stored reference and returns false when the collection is empty.
            return _references.Values.Any(item => item.ReferenceType == referenceType);
        }

        public IDocumentReference ItemByIndex(int index)
        {
            return _references.Values.ElementAt(index);
        }

        public IDocumentReference ItemByName(string name)
        {
            // Throws KeyNotFoundException for an unknown name; use Contains to test first.
            return _references[name];
        }

        public IDocumentReference FirstItemByType(DocumentReferenceTypes referenceType)
        {
            // Returns the type's default value when no reference has the requested type.
            return _references.Values.FirstOrDefault(item => item.ReferenceType == referenceType);
        }

        public IEnumerator<IDocumentReference> GetEnumerator()
        {
            return _references.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _references.Values.GetEnumerator();
        }
    }
}
