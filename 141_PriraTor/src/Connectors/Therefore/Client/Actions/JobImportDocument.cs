/*
 * Imports one document from Therefore. It creates a client from the connection settings, lets the
 * user pick a document, downloads it to the target folder, and records its id as a DOCID field
 * reference. Errors are shown to the user and returned as Failure, while a cancelled selection
 * returns Cancel.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Therefore.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Therefore.Client.Actions;

internal class JobImportDocument(Connector connector) : IJobImportDocument
{
    /// <summary>
    /// Adds no setting definitions and always reports true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings import_document_settings) => true;

    public ActionResult ImportDocument(
        IContext context, ISettings connection_settings, ISettings import_document_settings,
        IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder,
        out string? returned_document_path, IDocumentReferenceCollection document_references)
    {
        // Set first so that every early return, including the catch path, leaves the out path
        // null.
        returned_document_path = default;

        try
        {
            if (!connector.CreateClient(context, connection_settings, out IThereforeClient client))
                return ActionResult.Failure;

            var selected_document = client.SelectDocument();
            // Matches only a successful result, and deconstructs its tuple value into the document
            // id and the stream number.
            if (selected_document is { Success: true, Value: (var doc_id, var stream_no) })
            {
                var download = client.DownloadDocument(doc_id, stream_no, target_folder);
                if (!download.Success)
                {
                    context.LogUserErrorMessage($"ImportDocument Download Failed: {download.ErrorMessage}");
                    return ActionResult.Failure;
                }

                returned_document_path = download.Value;

                // The same id string is passed as each of the three value arguments of the
                // reference.
                var doc_id_string = $"{doc_id}";
                document_references.Add(
                    "DOCID", "Document ID", doc_id_string, doc_id_string, doc_id_string,
                    DocumentReferenceTypes.Field);
                return ActionResult.Success;
            }

            // Checked only after the success case, so any unsuccessful result that is not a cancel
            // counts as a failure.
            if (selected_document.Cancelled)
                return ActionResult.Cancel;

            context.LogUserErrorMessage($"ImportDocument Select Failed: {selected_document.ErrorMessage}");
            return ActionResult.Failure;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");
            return ActionResult.Failure;
        }
    }
}
