/*
 * Adds one document file, and optionally its index file, to a file-system archive, and reports the
 * archive's ID back as the document's reference. Upload settings are read into an ArchiveSettings
 * object and applied to the client from Connector.CreateOrGetClient before the document is added,
 * so the same client is first configured and then written to. The custom fields offered to the
 * user come from that client's field names, and at upload time their values travel as a
 * name-to-value dictionary. Any exception is logged, shown to the user as an error message and
 * turned into ActionResult.Error.
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Archiver.Library;
using PriraTor.Connectors.Archiver.Library.Models;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Archiver.Client.Actions;

internal class ClientUploadDocument : IUploadDocument
{
    /// <summary>
    /// Choices for the file-count combo; "0" is also the default that SettingDefinitions sets.
    /// </summary>
    private static readonly string[] MAX_FILE_COUNT_OPTIONS = ["0", "1000", "5000", "10000"];
    /// <summary>
    /// Only one field type is offered, for both built-in and custom fields, so every field value is
    /// treated as a string.
    /// </summary>
    private static readonly string[] FIELD_TYPES = ["String"];

    private const string STORE_INDEXES = "StoreIndexes";

    private const string USE_ORIGINAL_FILENAMES = "UseOriginalFilenames";

    private const string CUSTOM_SEARCH_PATH = "CustomSearchPath";

    private const string MAX_ARCHIVE_SIZE = "MaxArchiveSize";

    private const string MAX_FILE_COUNT = "MaxFileCount";
    private const string DEFAULT_FIELD_TYPE = "String";
    private readonly Connector _connector;

    public ClientUploadDocument(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Declares five upload settings whose keys are the constants above; LoadSettings reads back
    /// the same keys. The size setting is validated as a number, and both limits default to "0".
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddCheckBoxSetting
            (USE_ORIGINAL_FILENAMES, "Use original filenames", "Store images using the original filename instead of the archive ID. Cannot be changed after archive creation.");

        upload_settings.AddCheckBoxSetting
            (STORE_INDEXES, "Store index files", "Store KFI index files alongside the image files. Cannot be changed after archive creation.");

        upload_settings.AddTextSetting
            (CUSTOM_SEARCH_PATH, "Custom HTML path", "Path to your own HTML files for the search page. You would normally leave this empty. Only available when creating a new archive.");

        upload_settings.AddTextSetting(MAX_ARCHIVE_SIZE, "Max archive size (MB)", "Limit the maximum size for this archive and disallow uploads that would go over the limit.", ConnectorTextBoxValidations.Number, "0");

        upload_settings.AddListSetting(MAX_FILE_COUNT, "Max file count", "Limit the number of files in a single document directory, and create new directories as required.", ConnectorEditModes.Combo, "0", MAX_FILE_COUNT_OPTIONS);

        return true;
    }

    /// <summary>
    /// Maps the upload settings onto an ArchiveSettings object. The two checkboxes become SafeBool
    /// through its implicit conversion from bool, and the two limits are read as Int32 with 0 as
    /// the fallback argument, then cast to uint.
    /// </summary>
    private static ArchiveSettings LoadSettings(ISettings action_settings)
    {
        return new ArchiveSettings
        {
            StoreIndexes = action_settings[STORE_INDEXES].Checked,
            UseOriginalFilenames = action_settings[USE_ORIGINAL_FILENAMES].Checked,
            CustomSearchPath = action_settings[CUSTOM_SEARCH_PATH].Value,

            MaxArchiveSize = (uint)action_settings[MAX_ARCHIVE_SIZE].ValueAsInt32(0),
            MaxFileCount = (uint)action_settings[MAX_FILE_COUNT].ValueAsInt32(0)
        };
    }

    /// <summary>
    /// Lets the user type any field name, restricted to the String type.
    /// </summary>
    public ActionResult GetBuiltinUploadFields
        (IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
    {
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;

        return ActionResult.Connected;
    }

    /// <summary>
    /// Offers one custom field for each field name the archive client reports, each with an empty
    /// default value and the String type.
    /// </summary>
    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings,
        ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
    {
        try
        {
            context.Logger.LogInformation("Loading output settings");

            // The client is looked up or created from the connection settings; if that fails, no
            // fields are offered.
            if (!_connector.CreateOrGetClient(context, connection_settings, out var client))
            {
                return ActionResult.Error;
            }

            foreach (var field_name in client.Fieldnames)
            {
                custom_fields.AddField
                (
                    field_name,
                    string.Empty,
                    false,
                    FIELD_TYPES,
                    DEFAULT_FIELD_TYPE
                );
                context.Logger.LogInformation($"Added custom field: {field_name}");
            }

            return ActionResult.Connected;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"GetCustomUploadFields Ex: {ex.Message}");
        }

        return ActionResult.Error;
    }

    /// <summary>
    /// Offers no browsing; field_value is returned unchanged.
    /// </summary>
    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
        ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
    {
        return ActionResult.Connected;
    }

    public ActionResult UploadDocument
    (
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSet upload_field_set,
        string document_path,
        string index_file_path,
        IDocumentReferenceCollection document_references,
        IDocumentInfo document_info
    )
    {
        try
        {
            if (!_connector.CreateOrGetClient(context, connection_settings, out var client))
            {
                return ActionResult.Error;
            }

            // The progress item counts three steps. The add is reported at step 1, and Complete
            // finishes it.
            var progress_item_count = 3;

            var settings = LoadSettings(upload_settings);

            ClientResult<uint>? result = null;

            using (var progress_item = context.ProgressItems.CreateItem("Adding file to PriraTor Archiver ... Please wait", "", progress_item_count, 0))
            {
                // The loaded settings are applied to the client before AddDocument, which also
                // receives the same settings.
                client.EnsureSettings(settings);

                // Duplicate field names make ToDictionary throw; the catch below turns that into
                // an Error result.
                var fields = upload_field_set.CustomFields.ToDictionary
                (
                    x => x.Name,
                    x => x.Value
                );

                // The document must exist, and the index file is required only when StoreIndexes
                // is set. For example, with StoreIndexes off and no index file, the add still goes
                // ahead.
                if (File.Exists(document_path) && (!settings.StoreIndexes || File.Exists(index_file_path)))
                {
                    progress_item.Update("Adding document to archive.", 1);

                    result = client.AddDocument(document_path, index_file_path, fields, settings);
                }
                else
                {
                    // Picks the message: if the document exists, the failing check was the missing
                    // index file.
                    if (File.Exists(document_path))
                    {
                        context.Logger.LogWarning($"The index file does not exist so cannot complete the upload: '{index_file_path}'");
                    }
                    else
                    {
                        context.Logger.LogWarning($"The document file does not exist so cannot complete the upload: '{document_path}'");
                    }
                }

                // result stays null when a file check failed, so this else branch also covers that
                // case and logs a null message.
                if (result?.Success == true)
                {
                    progress_item.Complete("Uploading document completed");

                    // Value is the uint returned by AddDocument; its string form, e.g. "42", is
                    // used for all three value arguments of the reference.
                    var documentid = result.Value!.ToString()!;

                    context.Logger.LogDebug($"Adding document reference: DocumentId={documentid}");
                    document_references.Add("DOCID", "Document ID", documentid, documentid, documentid, DocumentReferenceTypes.Master);
                }
                else
                {
                    context.LogUserErrorMessage(result?.ErrorMessage);

                    return ActionResult.Error;
                }
            }

            return result?.Success == true ? ActionResult.Connected : ActionResult.Saved;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"UploadDocument Ex: {ex.Message}");
        }

        return ActionResult.Error;
    }
}
