/*
 * Uploads a local document to Box with optional metadata. GetBuiltinUploadFieldsAsync declares the
 * fixed Folder, Sub Folder Name, Name and Metadata Type fields. GetCustomUploadFieldsAsync reads
 * the chosen metadata template and adds one field per template field, named "Mixins:<template
 * key>:<field key>". At upload, UploadDocumentAsync reads the fixed fields from the root field set
 * and resolves, or optionally creates, the sub folder. It then turns the Mixins fields into typed
 * values, passes everything to the client and records the returned file id as a document
 * reference. Client failures become ActionResults, and thrown exceptions, including value format
 * errors, become ServiceCallFailure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Box.V2.Models;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using static PriraTor.Connectors.Box.Library.BoxConstants;

namespace PriraTor.Connectors.Box.Service.Actions;

internal class DocumentUpload : IUpload
{
    private const string FIELD_NAME_FOLDER = "Folder";
    private const string FIELD_NAME_SUB_FOLDER_NAME = "Sub Folder Name";
    private const string FIELD_NAME_NAME = "Name";
    private const string FIELD_NAME_METADATA_TYPE = "Metadata Type";

    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_DATETIME = "DateTime";
    private const string FIELD_TYPE_FLOAT = "Float";
    private const string FIELD_TYPE_INTEGER = "Integer";
    private const string FIELD_TYPE_SINGLE_SELECT = "SingleSelect";
    private const string FIELD_TYPE_MULTI_SELECT = "MultiSelect";

    /// <summary>
    /// Every type a field may be set to; the SelectedType chosen from these later drives conversion
    /// in ReadActionFields.
    /// </summary>
    private static readonly string[] FIELD_TYPES =
    [
        FIELD_TYPE_STRING,
        FIELD_TYPE_DATETIME,
        FIELD_TYPE_FLOAT,
        FIELD_TYPE_INTEGER,
        FIELD_TYPE_SINGLE_SELECT,
        FIELD_TYPE_MULTI_SELECT
    ];

    /// <summary>
    /// Sub Folder Name may only be a String, since it is compared directly against folder names.
    /// </summary>
    private static readonly string[] SYSTEM_FIELD_TYPES = [FIELD_TYPE_STRING];

    private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";
    private readonly Connector _connector;

    /// <summary>
    /// Decodes the names built in GetCustomUploadFieldsAsync. Colons are excluded from both parts,
    /// so "Mixins:inv:amount" yields mixin_key "inv" and field_name "amount", while a name with an
    /// extra colon does not match and is ignored at upload.
    /// </summary>
    private static readonly Regex CUSTOM_FIELD_PATTERN =
        new Regex("^Mixins:(?<mixin_key>[^:]*):(?<field_name>[^:]*)$");

    public DocumentUpload(Connector connector) => _connector = connector;

    public bool SettingDefinitions(
        IContext context,
        ISettings lookup_settings)
    {
        // Read back through LoadSettings and consulted only when a sub folder name is given and no
        // folder of that name exists.
        lookup_settings.AddCheckBoxSetting(
            CREATE_MISSING_FOLDERS,
            "Create Missing Folders",
            "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing",
            "true",
            "false",
            false);

        return true;
    }

    private static DocumentUploadSettings LoadSettings(ISettings action_settings) => new()
    {
        CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
    };

    public Task<ActionResult> GetBuiltinUploadFieldsAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings upload_settings,
        IFieldSetDefinition upload_field_set,
        CancellationToken cancellation_token)
    {
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        // Arbitrary names let fields beyond the four declared here be entered; at upload only
        // names matching CUSTOM_FIELD_PATTERN become metadata values.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING);
        // LoadFields turns an empty value into null, and a null Sub Folder Name is what skips the
        // sub folder lookup entirely.
        upload_field_set.AddField(FIELD_NAME_SUB_FOLDER_NAME, null, true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FIELD_NAME_NAME, "", true, FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FIELD_NAME_METADATA_TYPE, "", true, FIELD_TYPES, FIELD_TYPE_STRING);

        return Task.FromResult(new ActionResult(StatusCodes.Good));
    }

    public async Task<ActionResult> GetCustomUploadFieldsAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings upload_settings,
        IFieldSet current_field_set,
        ICustomFields custom_fields,
        CancellationToken cancellation_token)
    {
        // A null Metadata Type value falls back to an empty template name passed to the template
        // lookup.
        var metadata_type = current_field_set.Fields.Where(x => x.Name == FIELD_NAME_METADATA_TYPE)?.First()?.Value ??
                            "";

        try
        {
            context.Logger.LogInformation("Loading output settings");
            var client_action_result = this._connector.CreateClient(
                context,
                connection_settings,
                client_authorisation,
                out var client);
            if (client_action_result.Status != StatusCodes.Good)
            {
                context.Logger.LogWarning(
                    "Error logging on");
                return new ActionResult(
                    client_action_result.Status,
                    new[] { "Error logging on" }
                        .Concat(client_action_result.Errors));
            }

            // A failed template fetch only logs a warning; its status still becomes the returned
            // result.
            var metadata_get_client_result = await client.GetEnterpriseMetadataTemplateAsync(metadata_type)
                .ConfigureAwait(false);
            if (metadata_get_client_result.Success)
            {
                var template_key = metadata_get_client_result.Value.TemplateKey;
                foreach (var field in metadata_get_client_result.Value.Fields)
                {
                    // The Box type sets the default selection, while all FIELD_TYPES stay
                    // selectable.
                    var field_type = GetType(field);
                    // For example, template key "invoice" and field key "amount" give
                    // "Mixins:invoice:amount", the form CUSTOM_FIELD_PATTERN decodes at upload.
                    var field_name = $"Mixins:{template_key}:{field.Key}";
                    custom_fields.AddField(field_name, "", false, FIELD_TYPES, field_type);
                    context.Logger.LogInformation("Added custom field: " + field.DisplayName);
                }
            }
            else
            {
                context.Logger.LogWarning(metadata_get_client_result.ErrorMessage);
            }
            return metadata_get_client_result.ToActionResult();
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(
                e,
                "{Error}",
                e.ToString());
            return new ActionResult(
                StatusCodes.ServiceCallFailure,
                new[] { "GetCustomUploadFieldsAsync", e.Message });
        }
    }

    /// <summary>
    /// Maps Box template field types case-insensitively, so "ENUM" gives SingleSelect; any unlisted
    /// type falls back to String, and Integer is never produced here.
    /// </summary>
    private static string GetType(BoxMetadataTemplateField prop)
    {
        return prop.Type.ToLower() switch
        {
            "date" => FIELD_TYPE_DATETIME,
            "enum" => FIELD_TYPE_SINGLE_SELECT,
            "float" => FIELD_TYPE_FLOAT,
            "multiselect" => FIELD_TYPE_MULTI_SELECT,
            "string" => FIELD_TYPE_STRING,
            _ => FIELD_TYPE_STRING
        };
    }

    public async Task<ActionResult> UploadDocumentAsync(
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
        try
        {
            var client_action_result = this._connector.CreateClient(
                context,
                connection_settings,
                client_authorisation,
                out var client);
            if (client_action_result.Status != StatusCodes.Good)
            {
                context.Logger.LogWarning(
                    "Error logging on");
                return new ActionResult(
                    client_action_result.Status,
                    new[] { "Error logging on" }
                        .Concat(client_action_result.Errors));
            }

            var settings = LoadSettings(upload_settings);
            var fields = LoadFields(upload_field_set);

            // Starts as the Folder field and is replaced by the sub folder's id when one is named.
            var folder_id = fields.Folder;

            if (fields.SubFolderName != null)
            {
                var folder_children_result = await client
                    .GetFolderChildrenAsync(fields.Folder)
                    .ConfigureAwait(false);
                if (!folder_children_result.Success)
                {
                    return folder_children_result.ToActionResult();
                }

                // Only folders count, matched ignoring case, so "reports" finds "Reports" while a
                // file of that name does not. Among duplicates, the first listed wins.
                var folder_item = folder_children_result.Value
                    .Where(x => x is BoxFolder)
                    .FirstOrDefault(x => string.Equals(
                        x.Name,
                        fields.SubFolderName,
                        StringComparison.InvariantCultureIgnoreCase));

                if (folder_item == null)
                {
                    if (settings.CreateMissingFolders)
                    {
                        // The new folder is created under fields.Folder, and its id becomes the
                        // upload target.
                        var result = await client
                            .CreateFolderAsync(fields.SubFolderName, fields.Folder)
                            .ConfigureAwait(false);
                        if (!result.Success)
                        {
                            return result.ToActionResult();
                        }

                        folder_id = result.Value.Id;
                    }
                    else
                    {
                        // Without the setting, a missing sub folder fails the upload before
                        // anything is sent.
                        return new ActionResult(StatusCodes.ServiceCallFailure,
                            "Unable to create the missing subfolder as 'Create Missing Folders' setting is not checked");
                    }
                }
                else
                {
                    folder_id = folder_item.Id;
                }
            }

            context.Logger.LogInformation("Uploading document to Box");
            // The request's parent is folder_id, which is the resolved sub folder when there is
            // one, while UploadFileAsync separately receives the original fields.Folder.
            var document = LoadDocument(fields, folder_id);
            // This reads upload_field_set itself, not the root set that LoadFields walks to.
            var action_fields = ReadActionFields(upload_field_set);
            var upload_result = await client
                .UploadFileAsync(document_path, document, fields.Folder, fields.MetadataType, action_fields)
                .ConfigureAwait(false);
            if (upload_result.Success)
            {
                context.Logger.LogInformation("Uploading document completed");
                context.Logger.LogDebug($"Adding document reference: DocumentId={upload_result.Value.Id}");
                // The Box file id is stored as a UniqueId reference under the key DOCID, filling
                // each of the three value positions.
                document_references.Add("DOCID", "Document ID", upload_result.Value.Id,
                    upload_result.Value.Id,
                    upload_result.Value.Id, DocumentReferenceTypes.UniqueId);
            }
            else
            {
                context.Logger.LogWarning("Document Upload failed");
            }

            return upload_result.ToActionResult();
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(
                e,
                "{Error}",
                e.ToString());
            return new ActionResult(
                StatusCodes.ServiceCallFailure,
                e.Message);
        }
    }

    private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        var root_field_set = action_field_set;

        // Walks up to the top-level set so the fixed fields are found even when a nested field set
        // is passed in.
        while (root_field_set.Parent != null)
        {
            root_field_set = root_field_set.Parent;
        }

        return new DocumentUploadFields
        {
            Folder = GetFieldValue(FIELD_NAME_FOLDER, root_field_set, null)?.Trim(),
            Name = GetFieldValue(FIELD_NAME_NAME, root_field_set, null)?.Trim(),
            SubFolderName = GetFieldValue(FIELD_NAME_SUB_FOLDER_NAME, root_field_set, null)?.Trim(),
            MetadataType = GetFieldValue(FIELD_NAME_METADATA_TYPE, root_field_set, null)?.Trim()
        };
    }

    private static string? GetFieldValue(
        string field_name,
        IFieldSet root_field_set,
        string? default_value = "")
    {
        // When value is empty, default_value takes its place; LoadFields passes null, so blank
        // fields become null. A whitespace-only value is not empty here and ends up as "" after
        // Trim, which still counts as a sub folder name.
        var value = root_field_set.Fields[field_name].Value;
        if (string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    private static BoxFileRequest LoadDocument(
        DocumentUploadFields fields,
        string? parent_folder_id)
    {
        var request = new BoxFileRequest
        {
            Name = fields.Name,
            Parent = new BoxRequestEntity { Id = parent_folder_id }
        };

        return request;
    }

    private static Dictionary<string, object> ReadActionFields(
        IFieldSet field_set)
    {
        Dictionary<string, object> readFields = null;
        readFields = new();

        foreach (var field in field_set.Fields)
        {
            // Blank values are skipped, so unset metadata fields are never sent.
            if (string.IsNullOrEmpty(field.Value)) continue;

            var field_name = field.Name;
            var match = CUSTOM_FIELD_PATTERN.Match(field_name);

            // Fields not in Mixins form, including the four fixed fields, are left out.
            if (!match.Success) continue;

            // Only the field key is kept and the template key is dropped, so two matched fields
            // sharing a field key make Dictionary.Add throw.
            field_name = match.Groups["field_name"].Value;
            // The user's SelectedType, not the type the field was created with, decides the
            // conversion.
            var selected_field_type = field.SelectedType;


            switch (selected_field_type)
            {
                case FIELD_TYPE_DATETIME:
                    if (TryConvertToDate(field.Value, out var dateValue))
                    {
                        // The parsed value is written with a literal Z suffix and is not converted
                        // to UTC first.
                        readFields.Add(field_name, dateValue.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ssZ"));
                        continue;
                    }

                    // An unparseable date aborts the whole upload through the catch in
                    // UploadDocumentAsync.
                    throw new FormatException(
                        $"{field.Value} is not in the valid format of {"yyyy-MM-dd'T'HH:mm:ssZ"}");
                case FIELD_TYPE_MULTI_SELECT: //List or array
                    // StringSplitOptions.None keeps empty entries between adjacent delimiters, and
                    // the list is sent as is.
                    var multi_select_list =
                        field.Value.Split(
                            new[] { UPLOAD_MULTI_FIELD_DELIMITER }, StringSplitOptions.None).ToList();
                    readFields.Add(field_name, multi_select_list);
                    continue;
                case FIELD_TYPE_FLOAT:
                    // decimal.TryParse uses the current culture, so the accepted decimal separator
                    // depends on the machine running the connector.
                    if (!decimal.TryParse(field.Value, out var float_type_field))
                        throw new FormatException(
                            $"{field.Value} is not readable as a floating point number");
                    readFields.Add(field_name, float_type_field);
                    continue;
                case FIELD_TYPE_INTEGER:
                    if (!long.TryParse(field.Value, out var integer_type_field))
                        throw new FormatException(
                            $"{field.Value} is not readable as an integer number");
                    readFields.Add(field_name, integer_type_field);
                    continue;
                // Covers String, SingleSelect and any other SelectedType, all of which are sent
                // unconverted.
                default: // String and Single Select
                    readFields.Add(field_name, field.Value);
                    break;
            }
        }

        return readFields;
    }

    /// <summary>
    /// Tries the compact yyyyMMdd form first, then the dashed yyyy-MM-dd form, both as local time,
    /// and finally a culture-dependent general parse; the first success wins.
    /// </summary>
    private static bool TryConvertToDate(string inputValue, out DateTime date)
    {
        if (DateTime.TryParseExact(inputValue, "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out date))
        {
            return true;
        }

        if (DateTime.TryParseExact(inputValue, "yyyy'-'MM'-'dd", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal, out date))
        {
            return true;
        }

        if (DateTime.TryParse(inputValue, out date))
        {
            return true;
        }

        // On failure, date is reset to DateTime's default value before false is returned.
        date = default;
        return false;
    }
}

internal record DocumentUploadFields
{
    public string? Folder { get; init; }
    public string? SubFolderName { get; init; }
    public string? Name { get; init; }
    public string? MetadataType { get; init; }
}
