/*
 * Defines the upload field schema that the host shows for a document upload, reads the filled-in
 * values back, and turns them into a create-document request. `GetBuiltinUploadFields` registers a
 * fixed set of fields: container id, name, description and folder path, the open Properties and
 * Labels sets, and a Notes section whose entries follow a Note template. `LoadFields` walks the
 * same names on the filled field set and builds a `DocumentUploadFields` record.
 * `BuildCreateDocumentRequest` maps that record to `DocumentData`. Each step has a client-SDK
 * overload and a service-SDK overload with identical logic, and the only state they share is the
 * constant name and type tables, so the definition must run before values can be loaded by the
 * same keys.
 */
namespace PriraTor.Connectors.IxmeVex.Common;

using PriraTor.Connectors.IxmeVex.ApiClients.Models;

using IContext = Sdk.Client.IContext;
using IContextService = Sdk.Service.IContext;

using ISettings = Sdk.Client.ISettings;
using ISettingsService = Sdk.Service.ISettings;

using ActionResult = Sdk.Client.ActionResult;
using ActionResultService = Sdk.Service.ActionResult;
using StatusCodesService = Sdk.Service.StatusCodes;

using IFieldSetDefinition = Sdk.Client.Actions.Upload.IFieldSetDefinition;
using IFieldSetDefinitionService = Sdk.Service.Actions.Upload.IFieldSetDefinition;

using IFieldSet = Sdk.Client.Actions.Upload.IFieldSet;
using IFieldSetService = Sdk.Service.Actions.Upload.IFieldSet;

using ClientAuthorisation = Sdk.Service.Authorisation.ClientAuthorisation;

using ValueRequiredTypes = Sdk.Client.Actions.Upload.ValueRequiredTypes;
using ValueRequiredTypesService = Sdk.Service.Actions.Upload.ValueRequiredTypes;

using CancellationToken = System.Threading.CancellationToken;

/// <summary>
/// Managed upload field structure. The structure is recognised by the IxmeVex Plugin that is
/// associated with the connector.
/// </summary>
/// <remarks>
/// The root document structure contains a <ContainerId>, <Name>, <Description>, <FolderPath>, <Properties>
/// and <Labels> items that are used to populate the document object model.
/// </remarks>
public static class DocumentUploadFieldsManager
{
    #region Built In Upload Fields

    /// <summary>
    /// Single-type lists used as a field's permitted types; each is paired in `AddField` with the
    /// matching `FIELD_TYPE_` constant, so that field is pinned to one type.
    /// </summary>
    private static readonly string[] STRING_FIELD_TYPES = [FIELD_TYPE_STRING];
    private static readonly string[] GUID_FIELD_TYPES = [FIELD_TYPE_GUID];
    private static readonly string[] DATE_FIELD_TYPES = [FIELD_TYPE_DATE];
    /// <summary>
    /// The full type list: it becomes the definition's `AvailableFieldTypes` and the permitted
    /// types of the Notes section and its Note template, the only field sets given more than one
    /// type.
    /// </summary>
    private static readonly string[] CUSTOM_FIELD_TYPES =
    [
        FIELD_TYPE_STRING,
        FIELD_TYPE_DATE,
        FIELD_TYPE_INTEGER,
        FIELD_TYPE_BOOLEAN,
        FIELD_TYPE_GUID,
    ];

    /// <summary>
    /// Field and field-set names act as lookup keys both when the schema is defined and when
    /// `LoadFields` reads it back, so a name changed on only one side makes loading find nothing or
    /// fail on that key.
    /// </summary>
    private const string CONTAINER_ID = "ContainerId";
    private const string NAME = "Name";
    private const string DESCRIPTION = "Description";
    private const string FOLDER_PATH = "FolderPath";
    private const string PROPERTIES = "Properties";
    private const string LABELS = "Labels";
    private const string NOTES = "Notes";
    /// <summary>
    /// Name of the template for a single note, kept apart from the Notes section name; `LoadFields`
    /// keeps only child sets whose `Definition.TemplateName` equals it.
    /// </summary>
    private const string NOTES_TEMPLATE = "Note";
    private const string NOTE_DATE_OF_NOTE = "DateOfNote";
    private const string NOTE_CONTENTS = "Contents";
    private const string NOTE_TITLE = "Title";

    /// <summary>
    /// Type names as plain strings, shared by the permitted-type arrays and the per-field type
    /// argument of `AddField`.
    /// </summary>
    private const string FIELD_TYPE_BOOLEAN = "Boolean";
    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_GUID = "Guid";
    private const string FIELD_TYPE_DATE = "Date";
    private const string FIELD_TYPE_INTEGER = "Integer";

    /// <summary>
    /// Creates the built in upload fields.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="connection_settings">The connection settings.</param>
    /// <param name="upload_settings">The upload settings.</param>
    /// <param name="upload_field_set">The connection field set definition.</param>
    public static ActionResult GetBuiltinUploadFields(
        IContext context,
        ISettings connection_settings,
        ISettings upload_settings,
        IFieldSetDefinition upload_field_set)
    {
        // Sets the type list on the definition before any field or field set is added to it.
        upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

        // Two mandatory fields expected by the connector plugin

        upload_field_set.AddField(CONTAINER_ID, "", true, GUID_FIELD_TYPES, FIELD_TYPE_GUID);
        upload_field_set.AddField(NAME, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);

        upload_field_set.AddField(DESCRIPTION, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FOLDER_PATH, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);

        // Properties and Labels are open sets limited to string fields; on load, Properties keeps
        // each field's name and value, while Labels keeps only the values.
        upload_field_set.AddFieldSet(PROPERTIES, STRING_FIELD_TYPES, true);
        upload_field_set.AddFieldSet(LABELS, STRING_FIELD_TYPES, true);

        // Notes holds any number of repeated entries; the template added next fixes the shape of
        // each entry rather than adding one note.
        var notes_section_field_set = upload_field_set.AddFieldSet(NOTES, CUSTOM_FIELD_TYPES, true);
        // Registered under `Templates` rather than as a direct child, so it describes entries
        // instead of being one.
        var notes_section_template = notes_section_field_set.Templates.AddFieldSet(NOTES_TEMPLATE, CUSTOM_FIELD_TYPES, false);

        // Each note carries a string title, string contents and a date-typed date; `LoadFields`
        // reads these same three names from every Note entry.
        notes_section_template.AddField(NOTE_TITLE, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        notes_section_template.AddField(NOTE_CONTENTS, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        notes_section_template.AddField(NOTE_DATE_OF_NOTE, "", true, DATE_FIELD_TYPES, FIELD_TYPE_DATE);

        // Always reports success; nothing in this method checks or rejects the settings it
        // receives.
        return ActionResult.Ok;
    }

    /// <summary>
    /// Service-SDK twin of `GetBuiltinUploadFields`; both must register the same names and types so
    /// that either host gets the same schema. It runs synchronously and returns an already
    /// completed task.
    /// </summary>
    public static Task<ActionResultService> GetBuiltinUploadFieldsAsync(
        IContextService context,
        ISettingsService connection_settings,
        ClientAuthorisation? client_authorisation,
        ISettingsService upload_settings,
        IFieldSetDefinitionService upload_field_set,
        CancellationToken cancellation_token)
    {
        upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

        // Two mandatory fields expected by the connector plugin

        upload_field_set.AddField(CONTAINER_ID, "", true, GUID_FIELD_TYPES, FIELD_TYPE_GUID);
        upload_field_set.AddField(NAME, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);

        upload_field_set.AddField(DESCRIPTION, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        upload_field_set.AddField(FOLDER_PATH, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);

        upload_field_set.AddFieldSet(PROPERTIES, STRING_FIELD_TYPES, true);
        upload_field_set.AddFieldSet(LABELS, STRING_FIELD_TYPES, true);

        var notes_section_field_set = upload_field_set.AddFieldSet(NOTES, CUSTOM_FIELD_TYPES, true);
        var notes_section_template = notes_section_field_set.Templates.AddFieldSet(NOTES_TEMPLATE, CUSTOM_FIELD_TYPES, false);

        notes_section_template.AddField(NOTE_TITLE, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        notes_section_template.AddField(NOTE_CONTENTS, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
        notes_section_template.AddField(NOTE_DATE_OF_NOTE, "", true, DATE_FIELD_TYPES, FIELD_TYPE_DATE);

        // The null message is cast to `string?` so the compiler picks the `ActionResultService`
        // constructor that takes a string.
        return Task.FromResult(new ActionResultService(StatusCodesService.Ok, (string?)null));
    }

    /// <summary>
    /// Build a request to add a new document.
    /// </summary>
    /// <returns>The document data.</returns>
    public static DocumentData BuildCreateDocumentRequest(DocumentUploadFields document_upload_fields, string filename_extension)
    {
        // Copies the loaded values field by field and takes the extension from the caller. The
        // Labels, Properties and Notes references are assigned as-is, so the request shares those
        // collection instances with the input record.
        return new()
        {
            ContainerId = document_upload_fields.ContainerId,
            Name = document_upload_fields.Name,
            Description = document_upload_fields.Description,
            FolderPath = document_upload_fields.FolderPath,
            Extension = filename_extension,

            Labels = document_upload_fields.Labels,
            Properties = document_upload_fields.Properties,
            Notes = document_upload_fields.Notes,
        };
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Returns `default_value` when the stored value is null or empty; with a null default, an
    /// empty string comes back as null, so an empty field reads the same as an unset one.
    /// </summary>
    private static string? GetFieldSetFieldsValue(IFieldSet input_action_field_set, string field_name, string? default_value = "")
    {
        string? value = input_action_field_set.Fields[field_name].Value;

        return string.IsNullOrEmpty(value) ? default_value : value;
    }

    private static string? GetFieldSetFieldsValue(IFieldSetService input_action_field_set, string field_name, string? default_value = "")
    {
        string? value = input_action_field_set.Fields[field_name].Value;

        return string.IsNullOrEmpty(value) ? default_value : value;
    }

    /// <summary>
    /// Reads from the field set's `BuiltinFields` (ContainerId, Name, Description, FolderPath)
    /// rather than its ordinary `Fields`, applying the same empty-to-default rule.
    /// </summary>
    private static string? GetBuiltinFieldsValue(IFieldSet action_field_set, string field_name, string? default_value = "")
    {
        string? value = action_field_set.BuiltinFields[field_name].Value;

        return string.IsNullOrEmpty(value) ? default_value : value;
    }

    private static string? GetBuiltinFieldsValue(IFieldSetService action_field_set, string field_name, string? default_value = "")
    {
        string? value = action_field_set.BuiltinFields[field_name].Value;

        return string.IsNullOrEmpty(value) ? default_value : value;
    }

    #endregion

    #region Fields Loading

    public static DocumentUploadFields LoadFields(IFieldSet action_field_set)
    {
        // A null default plus `Guid.TryParse` means a missing, empty or malformed id (for example
        // "abc") leaves `ContainerId` null; only a well-formed GUID string is carried over.
        var container_id = GetBuiltinFieldsValue(action_field_set, CONTAINER_ID, null);

        Guid? container_guid = null;

        if (Guid.TryParse(container_id, out var value))
        {
            container_guid = value;
        }

        // Stays null when the section is absent or ignored, and becomes an empty dictionary when
        // the section is present but every field in it is ignored, so callers can tell "not
        // supplied" from "supplied but empty".
        Dictionary<string, string>? properties = null;
        if (action_field_set?.FieldSets?.Contains(PROPERTIES) == true && action_field_set?.FieldSets[PROPERTIES]?.IsIgnored == false)
        {
            properties = [];

            foreach (var field in action_field_set.FieldSets[PROPERTIES].Fields)
            {
                if (!field.IsIgnored)
                {
                    // `Dictionary.Add` throws on a repeated key, so two non-ignored property
                    // fields with the same name make `LoadFields` throw.
                    properties.Add(field.Name, field.Value);
                }
            }
        }

        List<string>? labels = null;
        if (action_field_set?.FieldSets?.Contains(LABELS) == true && action_field_set?.FieldSets[LABELS]?.IsIgnored == false)
        {
            labels = [];

            foreach (var field in action_field_set.FieldSets[LABELS].Fields)
            {
                if (!field.IsIgnored)
                {
                    // Only values are collected, in the order the fields are enumerated; field
                    // names are dropped.
                    labels.Add(field.Value);
                }
            }
        }

        List<CloudDocumentNoteData>? notes = null;
        if (action_field_set?.FieldSets?.Contains(NOTES) == true && action_field_set?.FieldSets[NOTES]?.IsIgnored == false)
        {
            notes = [];

            foreach (var notes_field_set in action_field_set.FieldSets[NOTES].FieldSets)
            {
                // Child sets built from any other template, and ignored entries, are skipped, so
                // the notes list may be shorter than the section's child count.
                if (!notes_field_set.IsIgnored && notes_field_set.Definition.TemplateName == NOTES_TEMPLATE)
                {
                    var note = new CloudDocumentNoteData
                    {
                        Contents = GetFieldSetFieldsValue(notes_field_set, NOTE_CONTENTS, null), // Mandatory field
                        Title = GetFieldSetFieldsValue(notes_field_set, NOTE_TITLE, null), // Mandatory field
                    };

                    // Parsed with `DateTime.TryParse` under the current culture; an empty or
                    // unparsable date leaves `DateOfNote` at its default, and the note is still
                    // added.
                    if (DateTime.TryParse(GetFieldSetFieldsValue(notes_field_set, NOTE_DATE_OF_NOTE, null), out var date_value))
                    {
                        note.DateOfNote = date_value;
                    }

                    notes.Add(note);
                }
            }
        }

        // Name, Description and FolderPath use a null default, so empty inputs become null rather
        // than empty strings.
        return new()
        {
            ContainerId = container_guid, // Mandatory field
            Name = GetBuiltinFieldsValue(action_field_set!, NAME, null), // Mandatory field

            Description = GetBuiltinFieldsValue(action_field_set!, DESCRIPTION, null),
            FolderPath = GetBuiltinFieldsValue(action_field_set!, FOLDER_PATH, null),

            Properties = properties,
            Labels = labels,
            Notes = notes,
        };
    }

    /// <summary>
    /// Service-SDK twin of the client overload, with the same null-versus-empty rules, note
    /// filtering and GUID parsing, working on `IFieldSetService`.
    /// </summary>
    public static DocumentUploadFields LoadFields(IFieldSetService action_field_set)
    {
        var container_id = GetBuiltinFieldsValue(action_field_set, CONTAINER_ID, null);

        Guid? container_guid = null;

        if (Guid.TryParse(container_id, out var value))
        {
            container_guid = value;
        }

        Dictionary<string, string>? properties = null;
        if (action_field_set?.FieldSets?.Contains(PROPERTIES) == true && action_field_set?.FieldSets[PROPERTIES]?.IsIgnored == false)
        {
            properties = [];

            foreach (var field in action_field_set.FieldSets[PROPERTIES].Fields)
            {
                if (!field.IsIgnored)
                {
                    properties.Add(field.Name, field.Value);
                }
            }
        }

        List<string>? labels = null;
        if (action_field_set?.FieldSets?.Contains(LABELS) == true && action_field_set?.FieldSets[LABELS]?.IsIgnored == false)
        {
            labels = [];

            foreach (var field in action_field_set.FieldSets[LABELS].Fields)
            {
                if (!field.IsIgnored)
                {
                    labels.Add(field.Value);
                }
            }
        }

        List<CloudDocumentNoteData>? notes = null;
        if (action_field_set?.FieldSets?.Contains(NOTES) == true && action_field_set?.FieldSets[NOTES]?.IsIgnored == false)
        {
            notes = [];

            foreach (var notes_field_set in action_field_set.FieldSets[NOTES].FieldSets)
            {
                if (!notes_field_set.IsIgnored && notes_field_set.Definition.TemplateName == NOTES_TEMPLATE)
                {
                    var note = new CloudDocumentNoteData
                    {
                        Contents = GetFieldSetFieldsValue(notes_field_set, NOTE_CONTENTS, null), // Mandatory field
                        Title = GetFieldSetFieldsValue(notes_field_set, NOTE_TITLE, null), // Mandatory field
                    };

                    if (DateTime.TryParse(GetFieldSetFieldsValue(notes_field_set, NOTE_DATE_OF_NOTE, null), out var date_value))
                    {
                        note.DateOfNote = date_value;
                    }

                    notes.Add(note);
                }
            }
        }

        return new()
        {
            ContainerId = container_guid, // Mandatory field
            Name = GetBuiltinFieldsValue(action_field_set!, NAME, null), // Mandatory field

            Description = GetBuiltinFieldsValue(action_field_set!, DESCRIPTION, null),
            FolderPath = GetBuiltinFieldsValue(action_field_set!, FOLDER_PATH, null),

            Properties = properties,
            Labels = labels,
            Notes = notes,
        };
    }

    #endregion
}

/// <summary>
/// An internal representation of the fields supplied by the IxmeVex Plugin RPA.
/// </summary>
public record DocumentUploadFields
{
    /// <summary>
    /// Gets or inits the container id.
    /// </summary>
    public Guid? ContainerId { get; init; }

    /// <summary>
    /// Gets or inits the name.
    /// </summary>
    public string? Name { get; init; }

    /// <summary>
    /// Gets or inits the description.
    /// </summary>
    public string? Description { get; init; }

    /// <summary>
    /// Gets or inits the folder path.
    /// </summary>
    public string? FolderPath { get; init; }

    /// <summary>
    /// Gets or inits a bool indicating whether to ocr.
    /// </summary>
    public bool? Ocr { get; init; }

    /// <summary>
    /// Gets or inits the labels.
    /// </summary>
    public IEnumerable<string>? Labels { get; init; }

    /// <summary>
    /// Gets or inits the properties.
    /// </summary>
    public Dictionary<string, string>? Properties { get; init; }

    /// <summary>
    /// Gets or inits the notes.
    /// </summary>
    public IEnumerable<CloudDocumentNoteData>? Notes { get; init; }
}

/// <summary>
/// Connector upload settings.
/// </summary>
public record DocumentUploadSettings
{
    /// <summary>
    /// Gets or inits the max number of results.
    /// </summary>
    public int MaxResults { get; init; }
}

/// <summary>
/// Field structure to update an existing IxmeVex matter.
/// </summary>
public record MatterUpdateFields
{
    /// <summary>
    /// Gets or inits the Matter Id
    /// </summary>
    public Guid? MatterId { get; init; }

    /// <summary>
    /// Gets or inits the Properties
    /// </summary>
    public Dictionary<string, string>? Properties { get; init; }
}
