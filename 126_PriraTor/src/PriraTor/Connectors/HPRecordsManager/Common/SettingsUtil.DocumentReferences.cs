using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager.Common;

internal static partial class SettingsUtil
{
    public static void PopulateDocumentReferences(string record_number, int record_uri, IRecordsManagerClient trim_proxy, IDocumentReferenceCollection document_references)
    {
        // The barcode is built from the "R" prefix, the current database id and the record URI.
        var barcode = BarcodeUtil.EncodeValue("R", trim_proxy.CurrentDatabaseID, record_uri);

        // DOCID links to the record number; DOCURI carries the URI plus its barcode.
        document_references.Add("DOCID", "Record Number", record_number, record_number, "", DocumentReferenceTypes.Link);
        document_references.Add("DOCURI", "Record URI", record_uri.ToString(), record_uri.ToString(), barcode, DocumentReferenceTypes.Barcode);
    }
}
