using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.TrimNet.Common;

namespace PriraTor.Connectors.HPRecordsManager.Common
{
    /// <summary>
    /// What the actions do with their settings and results: placeholders in setting values, and the saved record
    /// handed on as the job's document references.
    /// </summary>
    internal static class SettingsUtil
    {
        /// <summary>
        /// The context's system and field placeholders, and the records system's own (&lt;&lt;TRIMUSER&gt;&gt;,
        /// &lt;&lt;CONTAINER&gt;&gt;, &lt;&lt;RECORD_TYPE&gt;&gt;), as the .NET SDK connector (209) replaces them.
        /// </summary>
        public static string ReplacePlaceholders(IContext context, string value, string container, string record_type, string user_id)
            => TrimPlaceholderReplacer.ReplacePlaceholders(context, value, container ?? "", record_type ?? "", user_id ?? "");

        /// <summary>The record's number (the document id) and its uri with the record's barcode.</summary>
        public static void PopulateDocumentReferences(string record_number, int record_uri, IRecordsManagerClient client, IDocumentReferenceCollection document_references)
        {
            var uri = record_uri.ToString();
            document_references.Add("DOCID", "Record Number", record_number, record_number, "", DocumentReferenceTypes.Link);
            document_references.Add("DOCURI", "Record URI", uri, uri, BarcodeUtil.EncodeValue("R", client.CurrentDatabaseID, record_uri), DocumentReferenceTypes.Barcode);
        }
    }
}
