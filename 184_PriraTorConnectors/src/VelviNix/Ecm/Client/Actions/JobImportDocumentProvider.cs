/*
 * Imports one ECM document into a job: the user picks it in a search dialog and the file is
 * downloaded. ImportDocument loads settings, creates a client and opens a single-select search
 * form preset to the document view with any saved searches. It then maps the chosen index to a
 * document id, downloads the file to target_folder and fills document_references with the document
 * and document set ids. Searches saved in the dialog are written back to the hidden SavedSearches
 * setting, so they carry over to the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

internal class JobImportDocumentProvider : IJobImportDocument
{
    private const string RETURN_ID = "ReturnId";
    private const string FORM_POSITION = "FormPosition";
    private const string SAVED_SEARCHES = "SavedSearches";

    private static readonly string[] IMPORT_FILE_TYPES =
        ["bmp", "gif", "jpg", "jp2", "tif", "tiff", "pdf", "png"];

    private readonly IClientConnector _connector;

    public JobImportDocumentProvider(IClientConnector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        // The chosen reference type decides which id feeds the <<DOCID>> placeholder; Populate
        // below receives it along with both ids.
        import_document_settings.AddListSetting(RETURN_ID, "Return ID",
            "Specify the type of ID that should be used to populate the <<DOCID>> placeholder.",
            ConnectorEditModes.ReadAndWrite, "Document Set", DocumentReferenceTypeNames.All());

        // Both hold internal state with no label and are hidden so users cannot edit them.
        import_document_settings.AddTextSetting(FORM_POSITION, "", "");
        import_document_settings.AddTextSetting(SAVED_SEARCHES, "", "");

        import_document_settings[FORM_POSITION].Visible = false;
        import_document_settings[SAVED_SEARCHES].Visible = false;

        return true;
    }

    /// <summary>
    /// SavedSearches is parsed from the setting's stored text, while FormPosition is kept as the
    /// ISetting itself.
    /// </summary>
    private static JobImportDocumentProviderSettings LoadSettings(ILogger logger, ISettings action_settings)
    {
        return new()
        {
            ReturnDocumentReferenceType = action_settings[RETURN_ID].Value,
            FormPosition = action_settings[FORM_POSITION],
            SavedSearches = SavedIndexSearchSerialiser.DeserialiseOrNull(logger, action_settings[SAVED_SEARCHES].Value)
        };
    }

    /// <summary>
    /// Only SavedSearches is written back; the return id type and FormPosition are left as they
    /// are.
    /// </summary>
    private static void SaveSettings(ILogger logger, ISettings action_settings,
                                     JobImportDocumentProviderSettings job_import_document_provider_settings)
    {
        action_settings[SAVED_SEARCHES].Value =
            SavedIndexSearchSerialiser.SerialiseOrNull(logger, job_import_document_provider_settings.SavedSearches);
    }

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings,
        IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder,
        out string returned_document_path, IDocumentReferenceCollection document_references)
    {
        // Assigned first so the out value is null on every path that does not succeed.
        returned_document_path = null;
        try
        {
            JobImportDocumentProviderSettings settings = LoadSettings(context.Logger, import_document_settings);

            if (!_connector.CreateClient(context, connection_settings, out IEcmClient client))
                return ActionResult.Error;

            using var SearchForm = new SearchIndexes_Form(client, context);
            var searchFormProfile = Utilities.GetDocumentSearchFormProfile(client);
            // Locks the form to one selection in the document view with no index creation, since
            // exactly one document is imported.
            SearchForm.AllowMultiSelect = false;
            SearchForm.DisableViewCombo = true;
            SearchForm.DisableAddNewIndex = true;
            SearchForm.DefaultViewName = client.DocumentViewName;
            SearchForm.SavedSearches = settings.SavedSearches;

            // Closing the dialog without OK is a user choice, reported as Continue rather than
            // Error.
            if (SearchForm.ShowDialog(null, searchFormProfile, false, context.OwnerWindowHandle) != System.Windows.Forms.DialogResult.OK)
                return ActionResult.Continue;

            if (SearchForm.SelectedIndexes == null || SearchForm.SelectedIndexes.Length == 0)
                return ActionResult.Continue;
            // Only the first selected index is used; with multi-select off, at most one is
            // expected.
            var indexId = Utilities.GetIdFromDocumentIndexString(SearchForm.SelectedIndexes[0]);
            var docId = client.DocumentIdFromIndexString(indexId).Value;

            // Saved before the download, so searches made in the dialog persist even if the
            // download fails.
            settings.SavedSearches = SearchForm.SavedSearches;
            SaveSettings(context.Logger, import_document_settings, settings);

            context.Logger.LogInformation("Executing DownloadDocument");

            // On success, Value holds the path of the downloaded file, which becomes
            // returned_document_path.
            EcmClientResult<string> get_document_result = client.DownloadDocument(docId, target_folder);

            if (get_document_result.Success)
            {
                context.Logger.LogInformation("Resolving document set id");
                var documentSetIdResult = client.GetDocumentSetID(docId);

                context.Logger.LogInformation(
                    $"Updating document reference. DocID={docId}, DocSetID={documentSetIdResult.Value}");

                context.Logger.LogDebug($"Adding document reference: DocumentId={docId}");
                // Populated only after a successful download, with the configured reference type
                // and both ids as text.
                document_references.Populate(settings.ReturnDocumentReferenceType, docId.ToString(),
                    documentSetIdResult.Value.ToString());

                returned_document_path = get_document_result.Value;
                return ActionResult.Success;
            }

            // The ECM error text is shown to the user, and document_references is left
            // unpopulated.
            context.LogUserErrorMessage("File download from ECM failed - " + get_document_result.ErrorMessage);
            return ActionResult.Error;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ImportDocument Ex: {ex.Message}");

            return ActionResult.Error;
        }
    }
}
