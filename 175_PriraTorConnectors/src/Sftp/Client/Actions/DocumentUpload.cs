/*
 * Uploads a document, its index file, or both into a folder on an SFTP server, and lets the user
 * browse the server for that folder. SettingDefinitions declares a hidden FormPosition setting and
 * a Store list, and GetBuiltinUploadFields declares a single Folder field. Each
 * BrowseStaticFieldValue or UploadDocument call opens its own connection through _connector and
 * disposes it in a finally block. UploadDocument turns the Store text into two flags, uploads the
 * document before the index file into the trimmed Folder value, and reports both steps through one
 * progress item.
 */
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Sftp.Common;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Client.Actions;

internal class DocumentUpload : IUploadDocument
{
    /// <summary>
    /// String is the only field type offered, both as the field set's available types and as the
    /// Folder field's type.
    /// </summary>
    private static readonly string[] FIELD_TYPES =
    [
        FIELD_TYPE_STRING
    ];
    /// <summary>
    /// LoadStoreOptions compares a saved Store value to these exact strings, so editing one makes
    /// settings saved with the old text fall to its default case, which uploads nothing.
    /// </summary>
    private static readonly string[] STORE_TYPES =
    [
        STORE_OPTION_BOTH,
        STORE_OPTION_DOCUMENT,
        STORE_OPTION_INDEX_FILE
    ];
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_TYPE_STRING = "String";
    private const string FORM_POSITION = "FormPosition";
    private const string PARAM_ID_STORE = "Store";
    private const string STORE_OPTION_BOTH = "Document and Index File";
    private const string STORE_OPTION_DOCUMENT = "Document Only";
    private const string STORE_OPTION_INDEX_FILE = "Index File Only";
    /// <summary>
    /// Used only to open a fresh client connection at the start of each browse or upload call.
    /// </summary>
    private readonly Connector _connector;

    public DocumentUpload(Connector connector) => _connector = connector;

    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // Hidden by the Visible line below; its ISetting is later handed whole to ShowDialog for
        // the browse dialog.
        upload_settings.AddTextSetting(FORM_POSITION, "Form Position");

        // With no saved choice, the Store list starts at "Document and Index File", so both files
        // are uploaded.
        upload_settings.AddListSetting(
            PARAM_ID_STORE,
            "Upload",
            "Select which item(s) to upload to the server",
            ConnectorEditModes.FixedListEditable,
            STORE_OPTION_BOTH,
            STORE_TYPES
        );

        upload_settings[FORM_POSITION].Visible = false;

        return true;
    }

    /// <summary>
    /// FormPosition is kept as the ISetting object rather than its text, because ShowDialog
    /// receives the setting itself.
    /// </summary>
    private static DocumentUploadSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentUploadSettings
        {
            FormPosition = action_settings[FORM_POSITION],
            StoreType = action_settings[PARAM_ID_STORE].Value
        };
    }

    /// <summary>
    /// For example "Index File Only" gives (false, true), while an empty or unrecognised value
    /// gives (false, false), which UploadDocument answers with Cancel.
    /// </summary>
    private static (bool UploadDocument, bool UploadIndexFile) LoadStoreOptions(DocumentUploadSettings document_upload_settings)
    {
        switch (document_upload_settings.StoreType)
        {
            case STORE_OPTION_BOTH:
                return (true, true);
            case STORE_OPTION_DOCUMENT:
                return (true, false);
            case STORE_OPTION_INDEX_FILE:
                return (false, true);
            default:
                return (false, false);
        }
    }

    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        // Folder is the field that BrowseStaticFieldValue fills and UploadDocument reads as the
        // target folder.
        upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING);

        return ActionResult.Success;
    }

    public ActionResult GetCustomUploadFields(
      IContext context,
      ISettings connection_settings,
      ISettings upload_settings,
      IFieldSet current_field_set,
      ICustomFields custom_fields)
    {
        // This action adds no custom fields, so it reports success without touching custom_fields.
        return ActionResult.Success;
    }

    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        // Starts as null so the finally block disposes a connection only if one was created.
        IConnectionInstance connectionInstance = null;

        try
        {
            var uploadSettings = LoadSettings(upload_settings);
            // The connection is opened before the field name is checked, so browsing any other
            // field still connects and then returns Cancel.
            var createResult = _connector.CreateClient(context, connection_settings);

            if (createResult.IsFailed)
                return ActionResult.Failed;

            connectionInstance = createResult.Client;

            if (field_name == FIELD_NAME_FOLDER)
            {
                var formTools = context.GetService<IFormTools>();

                // The dialog opens at the field's current value, and the using declaration
                // disposes it when the method exits.
                using var dialog = new BrowseDialog(context.Logger, formTools, connectionInstance.Instance, field_value);
                var dialogResult = context.GetService<IWindowManager>().ShowDialog(dialog, uploadSettings.FormPosition, context.OwnerWindowHandle);
                if (dialogResult == DialogResult.OK)
                {
                    // field_value is changed only when the dialog returns OK; every other path
                    // leaves the caller's value as it was.
                    field_value = dialog.NodePath;

                    context.Logger.LogInformation("Item returned = " + field_value);

                    return ActionResult.Success;
                }
            }
            // Reached when the dialog is not closed with OK or when the field is not Folder.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogError("{ex}", ex);
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
            return ActionResult.Failed;
        }
        finally
        {
            connectionInstance?.Dispose();
        }
    }

    /// <summary>
    /// A blank or missing Folder value becomes "" through GetFieldValue, so Trim never runs on
    /// null.
    /// </summary>
    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        return new DocumentUploadFields
        {
            Folder = GetFieldValue(action_field_set, FIELD_NAME_FOLDER).Trim()
        };
    }

    /// <summary>
    /// Null and "" both become default_value, so with the default of "" a null field value comes
    /// back as "".
    /// </summary>
    private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
    {
        var str = action_field_set.Fields[field_name].Value;

        if (string.IsNullOrEmpty(str))
            str = default_value;

        return str;
    }

    public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        IConnectionInstance connection = null;

        try
        {
            var createResult = _connector.CreateClient(context, connection_settings);

            if (createResult.IsFailed)
                return ActionResult.Failed;

            connection = createResult.Client;

            // This value is always replaced below, once the upload flags are known.
            var steps = 1;

            var uploadSettings = LoadSettings(upload_settings);
            var uploadFields = LoadFields(upload_field_set);

            var (uploadDocument, uploadIndexFile) = LoadStoreOptions(uploadSettings);
            // When the document is to be uploaded but no index file path was given, the index
            // upload is dropped: Store "Document and Index File" with index_file_path "" ends as
            // (true, false).
            uploadIndexFile &= !(uploadDocument && string.IsNullOrEmpty(index_file_path));

            if (!uploadDocument && !uploadIndexFile)
            {
                context.Logger.LogWarning("Not uploading any files to server");

                return ActionResult.Cancel;
            }

            // Both uploads use a step count of 4, a single upload uses 2.
            if (uploadDocument && uploadIndexFile)
                steps = 4;
            else
                steps = 2;

            using (var progress = context.ProgressItems.CreateItem("Uploading file to FTP Server ... Please wait", "", steps))
            {
                if (uploadDocument)
                {
                    progress.StatusMessage = "Uploading document to SFTP server";

                    // The document is uploaded first; if it fails, the method returns before the
                    // index file is sent.
                    var documentUploadResult = connection.Instance.UploadFile(document_path, uploadFields.Folder);

                    if (documentUploadResult.IsFailed)
                    {
                        progress.Complete("Upload failed");
                        context.LogUserErrorMessage(documentUploadResult.ErrorMessage);
                        return ActionResult.Failed;
                    }
                }

                if (uploadIndexFile)
                {
                    progress.StatusMessage = "Uploading index file to SFTP server";

                    var indexUploadResult = connection.Instance.UploadFile(index_file_path, uploadFields.Folder);

                    if (indexUploadResult.IsFailed)
                    {
                        progress.Complete("Upload failed");
                        context.LogUserErrorMessage(indexUploadResult.ErrorMessage);
                        return ActionResult.Failed;
                    }
                }

                // At least one flag is true here, so exactly one of these completion messages is
                // set.
                if (uploadDocument && uploadIndexFile)
                    progress.Complete("Uploading completed");
                else if (!uploadIndexFile)
                    progress.Complete("Uploading document completed");
                else if (!uploadDocument)
                    progress.Complete("Uploading index file completed");

                return ActionResult.Success;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogError("{ex}", ex);
            context.LogUserErrorMessage("UploadDocument Ex: " + ex.Message);
            return ActionResult.Failed;
        }
        finally
        {
            // Runs on every exit path, including the early Cancel and Failed returns.
            connection?.Dispose();
        }
    }
}
