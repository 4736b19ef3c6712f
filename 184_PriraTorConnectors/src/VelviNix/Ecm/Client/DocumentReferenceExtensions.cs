/*
 * Adds reference entries for a document to a reference collection. One filterable "DOCID" entry is
 * chosen by the primary reference type. Then "DocumentId" and "DocumentSetId" entries are always
 * added.
 */
using System.Linq;

using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    // 
    // Extension to make the populate of document refs easier.      
    //
    internal static class DocumentReferenceExtensions
    {
        public static void Populate (this IDocumentReferenceCollection document_references, string primary_reference_type, string document_id, string document_set_id)
        {
            // A type matching neither constant adds no "DOCID" entry, only the two entries below.
            switch (primary_reference_type)
            {
                case DocumentReferenceTypeNames.DOCUMENT:
                    // Example: type "Document" with ids "17" and "4" gives DOCID=17, DocumentId=17
                    // and DocumentSetId=4. With type "Document Set", DOCID would be 4.
                    document_references.Add("DOCID", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.Filterable);
                    break;
                case DocumentReferenceTypeNames.DOCUMENT_SET:
                    document_references.Add("DOCID", "Document Set ID", document_set_id, document_set_id, document_set_id, DocumentReferenceTypes.Filterable);
                    break;
            }

            document_references.Add("DocumentId", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.All);

            document_references.Add("DocumentSetId", "Document Set ID", document_set_id, document_set_id, document_set_id, DocumentReferenceTypes.All);
        }
    }
}
