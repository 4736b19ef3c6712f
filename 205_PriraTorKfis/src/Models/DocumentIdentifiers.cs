/*
 * Groups three optional document identifiers, each set only at initialisation and possibly left
 * null.
 */
using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    public class DocumentIdentifiers : IDocumentIdentifiers
    {
        public IDocumentIdentifier? BatchDocumentId { get; init; }
        public IDocumentIdentifier? GlobalDocumentId { get; init; }
        public IDocumentIdentifier? GlobalDocumentIdForDay { get; init; }
    }
}
