/*
 * Uploads a document to a WebDAV collection, together with WebDAV properties built from the upload
 * field set. GetBuiltinUploadFields declares the fixed fields and allows the user to add extra
 * fields by any name. BrowseStaticFieldValue lets the user pick the collection path with the
 * BrowseFolders form. At upload time, LoadFields and GetFieldValue read the built-in fields, and
 * ConvertFieldToProps turns every other non-ignored field into a property. LoadUploadProps merges
 * both property lists. UploadDocument then creates a client, resolves the remote path, uploads the
 * file and records the returned id as a document reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.Library.Models;
using PriraTor.Connectors.WebDav.UI.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Client.Actions;

class DocumentUpload : IUploadDocument
{
    /// <summary>
    /// Names of the fields that LoadFields reads directly. ConvertFieldToProps skips these so they
    /// are not sent a second time as raw properties.
    /// </summary>
    private static readonly string[] FIELD_NAMES = [
        FIELD_NAME_COLLECTION_PATH,
        FIELD_NAME_NAME,
        FIELD_NAME_AUTHOR,
        FIELD_NAME_DESCRIPTION,
        FIELD_NAME_DISPLAYNAME,
        FIELD_NAME_ISHIDDEN,
    ];

    /// <summary>
    /// Types offered for fields the user adds. ConvertFieldToProp formats each value according to
    /// which of these types is selected.
    /// </summary>
    private static readonly string[] FIELD_TYPES = [
        FIELD_TYPE_STRING,
        FIELD_TYPE_BOOLEAN,
        FIELD_TYPE_DATE_TIME,
    ];

    /// <summary>
    /// The only type offered for the built-in fields.
    /// </summary>
    private static readonly string[] SYSTEM_FIELD_TYPES = [
        FIELD_TYPE_STRING
    ];

    #region Fields

    private const string FIELD_NAME_COLLECTION_PATH = "Collection Path";
    private const string FIELD_NAME_NAME = "Name";
    private const string FIELD_NAME_AUTHOR = "DAV:author";
    private const string FIELD_NAME_DESCRIPTION = "DAV:description";
    private const string FIELD_NAME_DISPLAYNAME = "DAV:displayname";
    private const string FIELD_NAME_ISHIDDEN = "DAV:ishidden";

    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_BOOLEAN = "Boolean";
    private const string FIELD_TYPE_DATE_TIME = "DateTime";

    #endregion

    #region Settings

    /// <summary>
    /// Hidden setting whose ISetting object is passed to the window manager when the browse form is
    /// shown.
    /// </summary>
    private const string FORM_POSITION = "FormPosition";

    #endregion


    private readonly Connector _connector;

    public DocumentUpload(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddTextSetting(FORM_POSITION, "Form Position", "");
        upload_settings[FORM_POSITION].Visible = false;

        return true;
    }

    private static DocumentUploadSettings LoadSettings(ISettings action_settings) =>
        new()
        {
            FormPosition = action_settings[FORM_POSITION],
        };

    /// <inheritdoc />
    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        // Together with FIELD_TYPES, this lets the user add fields with any name. Each added field
        // becomes a WebDAV property at upload.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        // The collection path field
        upload_field_set.AddField(FIELD_NAME_NAME, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING);
        // Collection Path is the only built-in field marked Required. BrowseStaticFieldValue can
        // fill it with a relative path.
        upload_field_set.AddField(FIELD_NAME_COLLECTION_PATH, "", true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, Sdk.Client.Actions.Upload.ValueRequiredTypes.Required, true);
        // Now we can use system fields to server get field names
        upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FIELD_NAME_DESCRIPTION, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FIELD_NAME_DISPLAYNAME, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FIELD_NAME_ISHIDDEN, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_BOOLEAN, 0, 0);

        return ActionResult.Success;
    }

    /// <inheritdoc />
    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
    {
        // Custom fields are not offered, so this always returns Cancelled.
        return ActionResult.Cancelled;
    }

    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        try
        {
            var sets = LoadSettings(upload_settings);
            var conn = Connector.LoadConnectionSettings(connection_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.Failed;
            }

            // Only Collection Path can be browsed. Any other field falls through to Cancelled,
            // even though the client has already been created.
            if (field_name == FIELD_NAME_COLLECTION_PATH)
            {
                using var browse = new BrowseFolders(context.Logger, client, conn.Server, true, true);
                context.Logger.LogInformation("Showing WebDAV browse form");
                if (context.GetService<IWindowManager>().ShowDialog(
                        browse,
                        sets.FormPosition,
                        context.OwnerWindowHandle,
                        WindowStartupLocation.CenterOwner) == DialogResult.OK)
                {
                    // Stores the relative path, which UploadDocument later resolves with
                    // GetFullRemotePath. The browse-only field stores FullPath instead.
                    field_value = browse.SelectedItem.RelativePath;
                    return ActionResult.Success;
                }
            }
        }
        catch (Exception exception)
        {
            context.Logger.LogWarning(exception, exception.ToString());
            context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + exception.Message);
            return ActionResult.Failed;
        }

        return ActionResult.Cancelled;
    }

    /// <summary>
    /// Returns null only for an ignored field. A non-ignored empty value becomes default_value, so
    /// an empty field with the default "" still yields a property, while an ignored field yields
    /// none.
    /// </summary>
    private static string? GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
    {
        if (action_field_set.Fields[field_name].IsIgnored)
        {
            return null;
        }

        var value = action_field_set.Fields[field_name].Value;
        if (string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        bool? is_hidden = null;

        var is_hidden_val = GetFieldValue(action_field_set, FIELD_NAME_ISHIDDEN);
        if (is_hidden_val is not null)
        {
            // This is a case-sensitive prefix test. "Yes", "1" and "True" give true, while "true",
            // "No" and an empty value give false. A present but empty field therefore still sends
            // ishidden as 0.
            is_hidden = is_hidden_val.StartsWith("Y") || is_hidden_val.StartsWith("1") || is_hidden_val.StartsWith("T");
        }

        // The null-forgiving operators do not stop CollectionPath and Name from being null when
        // those fields are ignored. UploadDocument covers a null Name through its file-name
        // fallback.
        DocumentUploadFields sets = new()
        {
            CollectionPath = GetFieldValue(action_field_set, FIELD_NAME_COLLECTION_PATH, "")!,
            Name = GetFieldValue(action_field_set, FIELD_NAME_NAME, "")!,
            Author = GetFieldValue(action_field_set, FIELD_NAME_AUTHOR, ""),
            Description = GetFieldValue(action_field_set, FIELD_NAME_DESCRIPTION, ""),
            DisplayName = GetFieldValue(action_field_set, FIELD_NAME_DISPLAYNAME, ""),
            IsHidden = is_hidden
        };

        return sets;
    }

    /// <summary>
    /// Built-in properties come first, followed by the extra ones. Each built-in property is added
    /// only when its value is non-null. The DAV: field names map to D: property names.
    /// </summary>
    private static List<PropValue> LoadUploadProps(DocumentUploadFields document_upload_fields, List<PropValue>? other_props = null)
    {
        var list = new List<PropValue>();
        if (document_upload_fields.DisplayName is not null)
        {
            list.Add(new PropValue("D:displayname", document_upload_fields.DisplayName));
        }
        if (document_upload_fields.Description is not null)
        {
            list.Add(new PropValue("D:description", document_upload_fields.Description));
        }
        if (document_upload_fields.Author is not null)
        {
            list.Add(new PropValue("D:author", document_upload_fields.Author));
        }
        if (document_upload_fields.IsHidden is not null)
        {
            // A true flag is sent as "1" and a false one as "0". This matches ConvertFieldToProp's
            // encoding for Boolean fields.
            list.Add(new PropValue("D:ishidden", document_upload_fields.IsHidden == true ? "1" : "0"));
        }

        if (other_props is not null)
        {
            list.AddRange(other_props);
        }

        return list;
    }

    private static List<PropValue> ConvertFieldToProps(IFieldSet action_field_set)
    {
        // Keeps only user-added, non-ignored fields. OfType then drops the nulls returned for
        // values that could not be converted.
        return action_field_set.Fields
            .Where(x => !FIELD_NAMES.Contains(x.Name) && !x.IsIgnored)
            .Select(ConvertFieldToProp)
            .OfType<PropValue>()
            .ToList();
    }

    private static PropValue? ConvertFieldToProp(ITargetField field)
    {
        string? value = null;
        switch (field.SelectedType)
        {
            case FIELD_TYPE_BOOLEAN:
                // Uses the same case-sensitive prefix rule as LoadFields: a value starting with
                // "Y", "T" or "1" gives 1, and anything else gives 0.
                var is_hidden = field.Value.StartsWith("Y") || field.Value.StartsWith("T") || field.Value.StartsWith("1");
                value = is_hidden ? "1" : "0";
                break;
            case FIELD_TYPE_DATE_TIME:
                // Parsing follows the current culture. A value that does not parse leaves value
                // null, so the field is dropped rather than sent as raw text.
                if (DateTime.TryParse(field.Value, out var dt))
                {
                    value = dt.ToString("yyyy-MM-dd HH:mm:ss");
                }
                break;
            case FIELD_TYPE_STRING:
            // Fields of an unknown type are sent unchanged, the same as strings.
            default:
                value = field.Value;
                break;
        }

        if (value is not null)
        {
            return new PropValue(field.Name, value);
        }

        return null;
    }

    /// <inheritdoc />
    public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        try
        {
            // Fields and properties are built before a client is created, so an exception while
            // reading them fails the upload without calling CreateClient.
            var document_upload_fields = LoadFields(upload_field_set);

            var additional_props = ConvertFieldToProps(upload_field_set);
            var props = LoadUploadProps(document_upload_fields, additional_props);

            var document_extension = Path.GetExtension(document_path);

            // Keeps the user's name but forces the source document's extension. With document
            // "a.pdf", a Name of "Report" or "Report.docx" gives "Report.pdf". A null or empty
            // Name stays null or empty and falls back to the file name below.
            var target_file_name = Path.ChangeExtension(document_upload_fields.Name, document_extension);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.Failed;
            }

            // A missing collection path is only logged. The upload still proceeds, using whatever
            // GetFullRemotePath returns for that path.
            if (string.IsNullOrEmpty(document_upload_fields.CollectionPath))
            {
                context.Logger.LogWarning("The collection path was not specified");
            }

            if (string.IsNullOrEmpty(target_file_name))
            {
                // Falls back to the local document's own file name, for example "a.pdf".
                target_file_name = Path.GetFileName(document_path);
            }

            var remote_path = client.GetFullRemotePath(document_upload_fields.CollectionPath);

            context.Logger.LogInformation("Attempting to upload document to path: " + remote_path);

            var document_upload_response = client.UploadFile(
                document_path,
                remote_path,
                target_file_name!,
                props);

            if (document_upload_response.Success)
            {
                // The response value serves as the document id. It is stored under the DOCID key
                // as all three reference values.
                var document_id = document_upload_response.Value;
                context.Logger.LogInformation("Successfully uploaded file to WebDAV Server");
                context.Logger.LogDebug("Adding document reference: DocumentId=" + document_id);
                document_references.Add("DOCID", "Document ID", document_id, document_id, document_id, DocumentReferenceTypes.ProviderInternal);

                return ActionResult.Success;
            }

            // Failures that the client reports in its response, rather than throws, reach the user
            // together with the response's error message.
            context.LogUserErrorMessage("Unable to save document to WebDAV Server! - " + document_upload_response.ErrorMessage);
            return ActionResult.Failed;
        }
        catch (Exception exception)
        {
            context.Logger.LogWarning(exception, exception.ToString());
            context.LogUserErrorMessage("UploadDocument Ex: " + exception.Message);
            return ActionResult.Failed;
        }
    }
}
