/*
 * Provides a Dropbox upload action. It registers browse-window options and offers two required
 * string fields, Folder and Name. The user can fill Folder by picking a folder in a Dropbox folder
 * browser, and the document is then uploaded to the folder named by that field. Every entry point
 * that talks to Dropbox first asks the shared Connector for a client and returns Error if none is
 * created. A successful upload stores the new Dropbox item's Id as a document reference, and
 * exceptions are logged and turned into Error instead of escaping.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Dropbox.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Dropbox.Client.Actions;

internal class DocumentUpload : IAsyncUploadDocument
{
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_NAME_NAME = "Name";
    private const string FIELD_TYPE_STRING = "String";

    /// <summary>
    /// This is the only field type offered: both built-in fields use it, and it is the whole list
    /// of available types, so every field on this action is a string.
    /// </summary>
    private static readonly string[] FIELD_TYPES = new[] { FIELD_TYPE_STRING };

    private readonly Connector _connector;

    public DocumentUpload(Connector connector)
    {
        _connector = connector;
    }

    #region IUploadDocument Members

    /// <summary>
    /// Registers only the browse-window options, which LoadSettings reads back when the folder
    /// browser is shown; it returns true unconditionally.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddBrowseWindowSettings();

        return true;
    }

    private static ClientUploadDocumentSettings LoadSettings(ISettings action_settings)
    {
        return new ClientUploadDocumentSettings
        {
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings()
        };
    }

    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        // Users may type further field names besides the two built-in fields, but all of them are
        // limited to the String type above.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // Reparent Field
        upload_field_set.AddField(FIELD_NAME_FOLDER, "", true,
        FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Required, true);

        // Document Name Field
        upload_field_set.AddField(FIELD_NAME_NAME, "", true,
        FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Required, true);

        return ActionResult.OK;
    }

    /// <summary>
    /// This action has no custom fields, so it completes at once with OK.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.OK);
    }

    /// <summary>
    /// Passing null as the default turns empty values into null, and the rest are trimmed: "
    /// Reports " becomes "Reports". A value of only spaces is not empty, so it becomes an empty
    /// string rather than null.
    /// </summary>
    private static ClientUploadDocumentFields LoadFields(IFieldSet action_field_set)
    {
        return new ClientUploadDocumentFields
        {
            Folder = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, null)?.Trim(),
            Name = GetFieldValue(FIELD_NAME_NAME, action_field_set, null)?.Trim()
        };
    }

    private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
    {
        var value = action_field_set.Fields[field_name].Value;
        return string.IsNullOrEmpty(value) ? default_value : value;
    }

    /// <summary>
    /// Only the Folder field has a browser; any other field returns Cancel and leaves field_value
    /// untouched. A client is still created first, so a failure there returns Error even for other
    /// fields.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            var settings = LoadSettings(upload_settings);
            var fields = LoadFields(current_field_set);

            if (!_connector.CreateClient(context, connection_settings, out var client))
                return ActionResult.Error;

            if (field_name == FIELD_NAME_FOLDER)
            {
                var mediator = new DropboxBrowseWindowMediator(context, client, BrowseTypes.FOLDER);

                // The current Folder value is the browser's starting point. Only an explicit true
                // counts as a confirmed pick, and the folder's Id, not its path, becomes the field
                // value that is later used as the upload target.
                if (DialogUtil.ShowBrowseWindow(context, mediator, fields.Folder, settings.BrowseWindowSettings, out global::Dropbox.Api.Files.FolderMetadata result) == true)
                {
                    field_value = result.Id;
                    context.Logger.LogInformation($"Item returned = {field_value}");
                    return ActionResult.OK;
                }
            }
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
    {
        try
        {
            if (!_connector.CreateClient(context, connection_settings, out var client))
                return ActionResult.Error;

            var number_of_steps = 2;

            var fields = LoadFields(upload_field_set);

            // The progress item is disposed when this block ends, on both the success and the
            // failure path.
            using (var progress = context.ProgressItems.CreateItem("Uploading file to Dropbox ... Please wait", "", number_of_steps))
            {
                progress.StatusMessage = "Uploading document to Dropbox";

                // The Folder field value goes straight through as target_path;
                // ConfigureAwait(false) lets the rest of the method continue without the caller's
                // context.
                var result = await client.UploadFileAsync(document_path: document_path, target_path: fields.Folder).ConfigureAwait(false);

                if (result.Success)
                {
                    progress.Complete("Uploading document completed");

                    context.Logger.LogDebug($"Adding document reference: DocumentId={result.Value.Id}");
                    // The uploaded item's Dropbox Id fills all three value arguments of the DOCID
                    // reference.
                    document_references.Add("DOCID",
                                            "Document ID",
                                            result.Value.Id,
                                            result.Value.Id,
                                            result.Value.Id,
                                            DocumentReferenceTypes.DocumentId);
                }
                else
                {
                    // A cancelled upload is not reported to the user as an error, but its result
                    // is still converted and returned below.
                    if (!result.Cancelled)
                        context.LogUserErrorMessage(result?.ErrorMessage);
                }
                return result.ToActionResult();
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    #endregion
}
