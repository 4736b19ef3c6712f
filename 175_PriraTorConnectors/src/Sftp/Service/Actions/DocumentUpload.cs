/*
 * Implements the SFTP upload action. A list setting chooses whether to upload the document, the
 * index file or both, and a single String field named Folder gives the target folder on the
 * server. UploadDocumentAsync turns the setting into two flags, opens a connection through the
 * connector, uploads the document first and the index file second, and reports the result of the
 * last upload attempted. Errors become a Failed ActionResult, and the connection is disposed
 * whether the upload succeeds or not.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sftp.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Service.Actions;

internal class DocumentUpload : IUpload
{
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_TYPE_STRING = "String";
    private const string PARAM_ID_STORE = "Store";
    private const string STORE_OPTION_BOTH = "Document and Index File";
    private const string STORE_OPTION_DOCUMENT = "Document Only";
    private const string STORE_OPTION_INDEX_FILE = "Index File Only";

    private readonly Connector _connector;

    public DocumentUpload(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddListSetting(PARAM_ID_STORE, "Upload",
            "Select which item(s) to upload to the server",
            STORE_OPTION_BOTH, STORE_TYPES);

        return true;
    }

    private static DocumentUploadSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentUploadSettings
        {
            StoreType = action_settings[PARAM_ID_STORE].Value
        };
    }

    private static (bool upload_document, bool upload_index_file) LoadStoreOptions(
        DocumentUploadSettings document_upload_settings)
    {
        // An unrecognised or missing store value maps to (false, false), which UploadDocumentAsync
        // turns into a Failed result without connecting.
        return document_upload_settings.StoreType switch
        {
            STORE_OPTION_BOTH => (upload_document: true, upload_index_file: true),
            STORE_OPTION_DOCUMENT => (upload_document: true, upload_index_file: false),
            STORE_OPTION_INDEX_FILE => (upload_document: false, upload_index_file: true),
            _ => (false, false),
        };
    }

    /// <summary>
    /// Static field initialisers, so both arrays are set before any method uses them despite their
    /// position below the methods.
    /// </summary>
    private static readonly string[] FIELD_TYPES = { FIELD_TYPE_STRING };

    private static readonly string[] STORE_TYPES = { STORE_OPTION_BOTH, STORE_OPTION_DOCUMENT, STORE_OPTION_INDEX_FILE };

    public Task<ActionResult> GetBuiltinUploadFieldsAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings upload_settings,
        IFieldSetDefinition upload_field_set,
        CancellationToken cancellation_token)
    {
        // Offers only the String type, lets users type other field names, and declares the Folder
        // field.
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0);

        return Task.FromResult(new ActionResult());
    }

    public Task<ActionResult> GetCustomUploadFieldsAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings upload_settings,
        IFieldSet current_field_set,
        ICustomFields custom_fields,
        CancellationToken cancellation_token)
    {
        // Adds no custom fields and always reports success.
        return Task.FromResult(new ActionResult());
    }

    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        var upload_fields = new DocumentUploadFields
        {
            Folder = GetFieldValue(action_field_set, FIELD_NAME_FOLDER).Trim(),
        };

        return upload_fields;
    }

    private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
    {
        string value = action_field_set.Fields[field_name].Value;

        if (string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    public Task<ActionResult> UploadDocumentAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings upload_settings,
        IFieldSet upload_field_set,
        string document_path,
        string index_file_path,
        IDocumentReferenceCollection document_references,
        CancellationToken cancellation_token)
    {
        Library.IConnectionInstance? pooled_connection = null;
        try
        {
            var action_settings = LoadSettings(upload_settings);
            var action_fields = LoadFields(upload_field_set);
            var (upload_document, upload_index_file) = LoadStoreOptions(action_settings);
            // When both are selected but no index file path was given, only the document is
            // uploaded; for example 'Document and Index File' with an empty path gives (true,
            // false). With 'Index File Only' the flag stays true whatever the path.
            upload_index_file &= !(upload_document && string.IsNullOrEmpty(index_file_path));

            // After the line above, both flags are false only when the store option was
            // unrecognised.
            if (!upload_document && !upload_index_file)
            {
                context.Logger.LogWarning("Not uploading any files to server");
                return Task.FromResult(new ActionResult(StatusCodes.Failed));
            }

            var client_result = _connector.CreateConnection(context, connection_settings);

            if (client_result.IsFailed)
            {
                context.Logger.LogWarning("Error logging on. Error = {Error}", client_result.ErrorMessage);
                return Task.FromResult(new ActionResult(StatusCodes.Failed, "Error logging on - " + client_result.ErrorMessage));
            }

            pooled_connection = client_result.Client!;

            var client = pooled_connection.Instance;

            Library.SftpClientResult? file_upload_result = null;


            if (upload_document)
            {
                context.Logger.LogInformation("Uploading document to SFTP server");
                file_upload_result = client.UploadFile(document_path, action_fields.Folder);
            }

            if (upload_index_file)
            {
                // The index file is sent only if the document upload succeeded or was not
                // attempted, a null result counting as success; after a failed document upload,
                // the document's error is what gets reported.
                if (file_upload_result?.IsSuccess ?? true)
                {
                    context.Logger.LogInformation("Uploading index file to SFTP server");
                    file_upload_result = client.UploadFile(index_file_path, action_fields.Folder);
                }
            }

            // At least one flag is true here, so one upload ran and the result is non-null; it
            // holds the outcome of the last upload.
            if (file_upload_result!.IsSuccess)
            {
                if (upload_document && upload_index_file)
                {
                    context.Logger.LogInformation("Uploading completed");
                }
                else if (upload_document)
                {
                    context.Logger.LogInformation("Uploading document completed");
                }
                else if (upload_index_file)
                {
                    context.Logger.LogInformation("Uploading index file completed");
                }
                return Task.FromResult(new ActionResult());
            }

            return Task.FromResult(new ActionResult(StatusCodes.Failed, $"Document Upload failed - {file_upload_result.ErrorMessage}"));

        }
        catch (Exception ex)
        {
            // Any exception, including one from LoadFields or the connector, is logged and
            // returned as a Failed result carrying its message.
            context.Logger.LogWarning("{ex}", ex);
            return (Task.FromResult(new ActionResult(StatusCodes.Failed, ex.Message)));
        }
        finally
        {
            // Disposes the connection on every path once it has been obtained.
            pooled_connection?.Dispose();
        }
    }
}
