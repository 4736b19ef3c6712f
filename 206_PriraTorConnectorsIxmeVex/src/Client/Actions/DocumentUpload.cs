/*
 * Uploads a local file to the IxmeVex service as a new document. At design time the action exposes
 * one numeric "MaxResults" setting, defaulting to 200, and hands built-in field definitions to
 * DocumentUploadFieldsManager. At upload time it reads that setting, asks the shared Connector for
 * a client sized with it, and turns the upload fields plus the file's extension into a create
 * request. The client then sends the request together with the file. A failed client creation, an
 * unsuccessful result or any exception all end as ActionResult.Error with the message written to
 * the user log.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.IxmeVex.Client.Actions;

public class DocumentUpload : IAsyncUploadDocument, IActionProvider
{
    /// <summary>
    /// Settings key written by SettingDefinitions and read back by LoadSettings, so both must use
    /// this same constant.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;

    public DocumentUpload(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The value is validated as numeric, and its default text "200" matches the fallback that
        // LoadSettings passes to ValueAsInt32.
        setting_definitions.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return",
            ConnectorTextBoxValidations.Numeric, "200", null, null);

        return true;
    }

    private static DocumentUploadSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentUploadSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
        };
    }

    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        // Field definitions come from the same manager that later loads and converts them, so
        // names stay consistent between design time and upload.
        return DocumentUploadFieldsManager.GetBuiltinUploadFields(context, connection_settings, upload_settings, upload_field_set);
    }

    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, System.Threading.CancellationToken cancellation_token)
    {
        // This action offers no custom fields.
        return Task.FromResult(ActionResult.None);
    }

    /// <summary>
    /// Respond to a request to browse an upload field static value 
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        return ActionResult.None;
    }

    /// <summary>
    /// Upload the index file and the document associated with the index file
    /// </summary>
    /// <remarks>
    /// *** context should not be captured or referenced outside of this method.
    /// </remarks>
    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, System.Threading.CancellationToken cancellation_token)
    {
        try
        {
            var document_upload_settings = LoadSettings(upload_settings);

            // Get a connection
            if (!_connector.CreateClient(context, connection_settings, out var rest_client, document_upload_settings.MaxResults))
            {
                return ActionResult.Error;
            }

            var document_upload_fields = DocumentUploadFieldsManager.LoadFields(upload_field_set);

            // Path.GetExtension keeps the leading dot, so "report.pdf" gives ".pdf", and a path
            // with no extension gives an empty string.
            var extension = Path.GetExtension(document_path);
            var create_document_request = DocumentUploadFieldsManager.BuildCreateDocumentRequest(document_upload_fields, extension);

            // Only the file path is passed, so the client itself opens and reads the file.
            var result = await rest_client.DocumentUploadAsync(create_document_request, document_path).ConfigureAwait(false);

            if (result?.Success == true)
            {
                return ActionResult.Success;
            }
            else
            {
                // The service's message goes to the debug log and is also shown to the user.
                context.Logger.LogDebug(result.ErrorMessage);
                context.LogUserErrorMessage(result.ErrorMessage);
                return ActionResult.Error;
            }
        }
        catch (Exception exception)
        {
            // The full exception text, including the stack trace, is logged as a warning and shown
            // to the user.
            context.Logger.LogWarning(exception, exception.ToString());
            context.LogUserErrorMessage(exception.ToString());

            return ActionResult.Error;
        }
    }
}
