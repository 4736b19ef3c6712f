/*
 * Stamps the producer field of a document's information, creating the information block when
 * absent; any existing producer value is overwritten.
 */
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf
{
    public static class PdfProducer
    {
        public const string ProducerName = "PriraTor PDF";

        public static void UpdateProducerInformation(PdfFixedDocument document)
        {
            if (document.DocumentInformation == null)
            {
                document.DocumentInformation = new PdfDocumentInformation();
            }

            document.DocumentInformation.Producer = ProducerName;
        }
    }
}
