/*
 * Extension methods store a document id and a volume id as named entries in a document reference
 * collection, and read them back. Each Add method turns the number into its decimal string and
 * passes that one string as all three values. It marks the document id External and the volume id
 * Internal. Each TryGet method reads InternalValue, logs it at information level and parses it
 * back to a long. A missing key returns false with zero.
 */
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    public static class DocumentReferenceExtensions
    {
        public const string DOCUMENT_ID = "DocumentId";
        public const string VOLUME_ID = "VolumeId";

        public static void AddDocumentId(this IDocumentReferenceCollection collection, long document_id)
        {
            var document_id_value = document_id.ToString();
            // The same decimal string fills every value argument, so reading InternalValue back in
            // TryGetDocumentId yields the same number whichever slot that property maps to.
            collection.Add(DOCUMENT_ID, "Document ID", document_id_value, document_id_value, document_id_value, DocumentReferenceTypes.External);
        }

        public static bool TryGetDocumentId(this IDocumentReferenceCollection collection, ILogger logger, out long document_id)
        {
            if (collection.Contains(DOCUMENT_ID))
            {
                var internal_value = collection[DOCUMENT_ID].InternalValue;
                logger.LogInformation($"Parsing document reference: {DOCUMENT_ID}='{internal_value}'");

                // If the stored text is not a valid long, for example "12a", this returns false
                // and leaves document_id at 0, after the value has already been logged.
                return long.TryParse(internal_value, out document_id);
            }
            else
            {
                document_id = 0;
                return false;
            }
        }

        public static void AddVolumeId(this IDocumentReferenceCollection collection, long volume_id)
        {
            var volume_id_value = volume_id.ToString();
            collection.Add(VOLUME_ID, "Volume ID", volume_id_value, volume_id_value, volume_id_value, DocumentReferenceTypes.Internal);
        }

        public static bool TryGetVolumeId(this IDocumentReferenceCollection collection, ILogger logger, out long volume_id)
        {
            if (collection.Contains(VOLUME_ID))
            {
                var internal_value = collection[VOLUME_ID].InternalValue;
                logger.LogInformation($"Parsing document reference: {VOLUME_ID}='{internal_value}'");

                return long.TryParse(internal_value, out volume_id);
            }
            else
            {
                volume_id = 0;
                return false;
            }
        }
    }
}
