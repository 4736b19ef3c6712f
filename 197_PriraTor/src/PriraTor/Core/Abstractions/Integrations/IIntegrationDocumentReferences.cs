/*
 * Defines the kinds of document reference and a named, ordered collection of references that can
 * be read by index, name or kind, with lookups for the document id and URI.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Abstractions.Integrations
{
    public enum IntegrationDocumentReferenceTypes
    {
        Custom = 0,
        DocumentId,
        DocumentUri,
        Server,
        // Names Core (110) uses; new members.
        ID = 4,
        None = 5,
        System = 6,
        URI = 7,
        User = 8,
        // Members Core uses (added for the build).
        CurrentEdrmsDocumentId,
    }

    public interface IIntegrationDocumentReferences : IEnumerable<IntegrationDocumentReference>
    {
        void Add(IntegrationDocumentReference item);
        /// <summary>
        /// Copies this collection's items into another collection rather than replacing it.
        /// </summary>
        void CopyTo(IIntegrationDocumentReferences target);
        void Clear();

        public string IntegrationName { get; }
        public IReadOnlyList<IntegrationDocumentReference> Items { get; }
        public int Count { get; }

        public IntegrationDocumentReference this[int index] { get; }
        public void RemoveAt(int index);

        public string DocumentId { get; }

        public string DocumentUri { get; }

        IntegrationDocumentReference ItemByName(string item_name);
        IntegrationDocumentReference ItemByType(IntegrationDocumentReferenceTypes reference_type);
    }
}
