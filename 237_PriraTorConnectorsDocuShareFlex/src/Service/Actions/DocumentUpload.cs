/*
 * Uploads one local document into a target folder taken from the upload field set.
 * GetBuiltinUploadFieldsAsync declares the Folder field that LoadFields later reads back, so its
 * name must match in both places. UploadDocumentAsync loads the fields, gets a client from the
 * shared Connector and returns the client's upload result as an ActionResult, turning a failed
 * logon or any exception into a result instead of throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using Authorisation = PriraTor.Connectors.Sdk.Service.Authorisation;
using Upload = PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

internal class DocumentUpload(Connector connector) : IUpload
{
    private const string FIELD_NAME_FOLDER = "Folder";

    /// <summary>
    /// Only plain string fields are offered in the field set.
    /// </summary>
    private static readonly string[] FIELD_TYPES = ["String"];

    private const string FIELD_TYPE_STRING = "String";

    private readonly Connector _connector = connector;

    /// <summary>
    /// Declares no upload settings and returns false.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        return false;
    }

    /// <summary>
    /// Completes synchronously, letting users type any field name and registering Folder as a
    /// string field.
    /// </summary>
    public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING);
        return Task.FromResult(new ActionResult(StatusCodes.Success));
    }

    /// <summary>
    /// Adds no custom fields and only reports success.
    /// </summary>
    public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
    {
        return Task.FromResult(new ActionResult(StatusCodes.Success));
    }

    /// <summary>
    /// Null or empty values fall back to default_value; whitespace is not empty, so "  " is
    /// returned as it is.
    /// </summary>
    private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
    {
        var value = action_field_set.Fields[field_name].Value;
        if (string.IsNullOrEmpty(value))
            value = default_value;
        return value;
    }

    /// <summary>
    /// With null as the default, an empty Folder stays null and is never trimmed: " Docs " becomes
    /// "Docs", "" becomes null and "   " becomes "". The with expression builds a trimmed copy
    /// because the record's properties are init-only.
    /// </summary>
    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        var fields = new DocumentUploadFields()
        {
            Folder = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, null),
        };
        fields = fields with
        {
            Folder = fields.Folder?.Trim(),
        };
        return fields;
    }

    public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
    {
        Library.IFlexClient client = null;
        try
        {
            DocumentUploadFields settings = LoadFields(upload_field_set);
            // A failed logon returns its status with "Error logging on" placed before the client's
            // own errors.
            var result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
            if (result.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return new ActionResult(result.Status, ["Error logging on", .. result.Errors]);
            }

            context.Logger.LogInformation("Uploading document to Dropbox");
            // Folder is null here when the field was left empty; the client's result decides
            // success.
            var result_upload = await client.UploadFileAsync(document_path, settings.Folder, null, cancellation_token).ConfigureAwait(false);
            // Both outcomes are logged only at information level; the returned result tells the
            // caller whether the upload worked.
            if (result_upload.Success)
            {
                context.Logger.LogInformation("Uploading document completed");
            }
            else
            {
                context.Logger.LogInformation("Document Upload failed");
            }


            return result_upload.ToActionResult();
        }
        catch (Exception ex)
        {
            // Any exception, cancellation included, is logged in full and returned as a Failure
            // carrying just its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.Failure, ex.Message);
        }
    }
}
