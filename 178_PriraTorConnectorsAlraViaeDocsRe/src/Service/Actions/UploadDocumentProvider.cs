/*
 * Supplies the upload action for a document library reached through a REST client: it declares the
 * built-in fields a user fills in, adds extra fields read from the chosen profile form's columns,
 * and sends a file as a new document, a new version of a parent, or replacement contents for a
 * parent's latest version. GetCustomUploadFieldsAsync relies on the built-in set, reading
 * PROFILE_FORM and APP_ID from it, and UploadDocumentAsync reads the built-in values again to
 * choose its path. Each call gets its own client from the shared Connector and disposes it before
 * returning. Field values are gathered into a profile, with trustees and custom column values
 * handled by the two static helpers, and the resulting document number and version id are reported
 * back as references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlraVia.eDocs.RestApi;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions
{
    /// <summary>
    /// Default implementation will fill in what and where to upload for the current document
    /// </summary>
    internal class UploadDocumentProvider
        : IUpload
    {
        /// <summary>
        /// Names of the built-in upload fields. The switch in UploadDocumentAsync matches field
        /// names against these exact strings, so changing one changes which profile property a
        /// value lands in.
        /// </summary>
        const string DOCUMENT_NAME = "DOCNAME";
        const string APPLICATION_ID = "APP_ID";
        const string AUTHOR_ID = "AUTHOR_ID";
        const string DOCUMENT_TRUSTEES = "Document Trustees";
        const string PARENT_DOCUMENT_NUMBER = "Parent Document Number";
        const string REPLACE_DOCUMENT = "Replace Parent Document Number";
        const string PARENT_FOLDER_NUMBER = "Parent Folder Number";
        const string DOCUMENT_IS_RELATED_TO = "Document Is Related To";

        /// <summary>
        /// Further built-in field names; VERSION_COMMENT is read only on the new-version path, and
        /// the other four map directly onto profile properties.
        /// </summary>
        const string PROFILE_FORM = "PROFILE_FORM";
        const string STORAGE = "STORAGE";
        const string TYPIST_ID = "TYPIST_ID";
        const string TYPE_ID = "TYPE_ID";
        const string VERSION_COMMENT = "VERSION_COMMENT";

        /// <summary>
        /// When Document Trustees equals this text (current-culture, case-insensitive), only
        /// DEFAULT_RIGHTS is set and no trustee list is parsed.
        /// </summary>
        const string INHERIT_FROM_DEFAULTS = "INHERIT_FROM_DEFAULTS";

        /// <summary>
        /// Type names offered for fields. FormatProfileColumnValue converts only Boolean and Date
        /// values; values of every other type are sent as typed.
        /// </summary>
        const string FIELD_TYPE_STRING = "String";
        const string FIELD_TYPE_BOOLEAN = "Boolean";
        const string FIELD_TYPE_CURRENCY = "Currency";
        const string FIELD_TYPE_DATE = "Date";
        const string FIELD_TYPE_DECIMAL = "Decimal";
        const string FIELD_TYPE_INTEGER = "Integer";
        const string FIELD_TYPE_TEXT = "Text";

        /// <summary>
        /// Form name put on the profile before fields are read; a non-empty PROFILE_FORM field
        /// replaces it.
        /// </summary>
        const string PROFILE_FORM_DEFAULT = "DEFAULT";
        /// <summary>
        /// Splitting is done in two levels: first on "|||" between entries, then on "||" inside one
        /// trustee, so "USER1||P||2|||STAFF||G||3" gives two trustee entries. "|" only joins
        /// association values when they are sent.
        /// </summary>
        const string REPEATABLE_VALUE_DELIMITER = "|||";
        const string ASSOCIATION_VALUE_DELIMITER = "|";
        const string TRUSTEE_SECURITY_DELIMITER = "||";
        /// <summary>
        /// Trustee type flags; an entry with any other flag is dropped with a warning.
        /// </summary>
        const string TRUSTEE_TYPE_USER = "P";
        const string TRUSTEE_TYPE_GROUP = "G";
        /// <summary>
        /// Status sent in a DocumentOperation to lock the parent before its latest version's
        /// contents are replaced.
        /// </summary>
        const string DOCUMENT_OPERATION_LOCK = "%LOCK";

        /// <summary>
        /// Booleans are sent as "1" or "0"; "o" is the round-trip ISO 8601 pattern, year first with
        /// a "T" before the time.
        /// </summary>
        const string PROFILE_COLUMN_BOOLEAN_TRUE = "1";
        const string PROFILE_COLUMN_BOOLEAN_FALSE = "0";
        const string PROFILE_COLUMN_DATE_FORMAT = "o";

        /// <summary>
        /// Ids and display names for the references reported after a successful upload.
        /// </summary>
        const string REFERENCE_ID_DOCUMENT_ID = "DocumentId";
        const string REFERENCE_NAME_DOCUMENT_ID = "Document Number";
        const string REFERENCE_ID_VERSION_ID = "VersionId";
        const string REFERENCE_NAME_VERSION_ID = "Version ID";

        /// <summary>
        /// Source of a fresh client on every call; never null after construction.
        /// </summary>
        readonly Connector _connector;
        /// <summary>
        /// Built-in fields offer only the String type, while user-added fields and profile columns
        /// may pick any type in UPLOAD_FIELD_TYPES.
        /// </summary>
        readonly string[] STRING_ONLY = new string[] {
            FIELD_TYPE_STRING
        };

        readonly string[] UPLOAD_FIELD_TYPES = new string[] {
            FIELD_TYPE_STRING,
            FIELD_TYPE_BOOLEAN,
            FIELD_TYPE_CURRENCY,
            FIELD_TYPE_DATE,
            FIELD_TYPE_DECIMAL,
            FIELD_TYPE_INTEGER,
            FIELD_TYPE_TEXT
        };

        public UploadDocumentProvider(Connector connector)
        {
            // A null connector fails at construction instead of at the first upload.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(
            IContext context,
            ISettings setting_definitions
        )
        {
            // Adds no settings of its own and always reports success.
            return true;
        }

        /// <summary>
        /// Registers the thirteen built-in fields, of which only DOCNAME is required and only
        /// APP_ID is read-only, then allows user-named fields. Completes synchronously with an OK
        /// result.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation,
            ISettings upload_settings,
            IFieldSetDefinition upload_field_set,
            CancellationToken cancellation_token
        )
        {
            upload_field_set.AddField(DOCUMENT_NAME /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.Required);
            // Fixed value the user cannot edit; it becomes the profile's application id at upload.
            upload_field_set.AddField(APPLICATION_ID /* name */, "ACROBAT" /* value */, true /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(AUTHOR_ID /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(DOCUMENT_TRUSTEES /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(PARENT_DOCUMENT_NUMBER /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(REPLACE_DOCUMENT /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(PARENT_FOLDER_NUMBER /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            // Default form whose columns GetCustomUploadFieldsAsync fetches, and the form name
            // sent on new documents.
            upload_field_set.AddField(PROFILE_FORM /* name */, "DEF_PROF" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(STORAGE /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(TYPIST_ID /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(TYPE_ID /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(VERSION_COMMENT /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);
            upload_field_set.AddField(DOCUMENT_IS_RELATED_TO /* name */, "" /* value */, false /* read_only */, STRING_ONLY, FIELD_TYPE_STRING);

            // User-named fields reach the default branch of the upload switch and are sent only
            // when their definition is marked IsUserCustom.
            upload_field_set.AllowArbitraryFieldNameEntry = true; // allow user to add their own fields!
            upload_field_set.AvailableFieldTypes = UPLOAD_FIELD_TYPES;

            return Task.FromResult(new ActionResult());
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
            // Any exception, including one from the column lookup, becomes an ERROR result
            // carrying its message instead of propagating.
            try
            {
                // get formid/libraryid
                var (status, client, message) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);
                // A failed client request is passed back with the connector's own status and
                // message.
                if (status != StatusCodes.OK)
                    return new ActionResult(status, message);

                // Disposes the client on every exit from the block, including the return inside
                // it.
                using (client)
                {
                    // get the profile form form defn
                    var profile_form = current_field_set.BuiltinFields[PROFILE_FORM].Value;
                    var profile_form_desc = current_field_set.BuiltinFields[APPLICATION_ID].Value; // the app desc or Store

                    context.Logger.LogInformation("Get profile column details for form '{ProfileForm}'", profile_form);
                    // Returns the form's columns keyed by column name, looked up in the
                    // connection's library.
                    var columns = await client.FormsColumnsByIdGetAsync(
                        profile_form, client.ConnectionInfo.Library
                    );

                    foreach (var kvp in columns)
                    {
                        var column_name = kvp.Key;
                        var column_data = kvp.Value;

                        // Only Date and Integer columns get their own field type; every other
                        // ColumnTypes value is offered as String, and the user may still pick
                        // another type.
                        var column_type = column_data.Type switch
                        {
                            ColumnTypes.Date => FIELD_TYPE_DATE,
                            ColumnTypes.Integer => FIELD_TYPE_INTEGER,
                            _ => FIELD_TYPE_STRING,
                        };

                        // Skips a column whose name is already a field in either set, so built-in
                        // names are not duplicated and a repeated call adds nothing twice.
                        if (!current_field_set.Contains(column_name)
                            && !custom_fields.Contains(column_name)) // not already defined (probably by the connector - i.e, BUILTIN areas!)
                        {
                            // Each new field starts empty and editable, with the mapped type
                            // preselected.
                            custom_fields.AddField(
                                column_name, "",
                                false, // read_only
                                UPLOAD_FIELD_TYPES,
                                column_type
                            );
                        }
                    }

                    return new ActionResult(); // still ok
                }
            }
            catch (Exception exc)
            {
                context.Logger.LogWarning(exc, exc.ToString());
                return new ActionResult(
                    StatusCodes.ERROR, $"Get Custom Fields Error = {exc.Message}"
                );
            }
        }

        /// <summary>
        /// Builds a profile from non-empty field values, then takes exactly one path by precedence:
        /// a Parent Document Number uploads a new version, else a Replace Parent Document Number
        /// overwrites the latest version, else a new document is created in a folder. Associations
        /// are posted next and references reported last.
        /// </summary>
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
            // Catches anything the inner handlers do not, such as a missing built-in field or an
            // empty result list, and reports it as an upload error.
            try
            {
                var (status, client, message) =
                    await _connector.GetOrCreateClientAsync(context, connection_settings);
                if (status != StatusCodes.OK)
                    return new ActionResult(status, message);

                using (client)
                {
                    context.Logger.LogInformation("Gathering system and user defined field values.");
                    // AdditionalProperties collects DEFAULT_RIGHTS and user custom columns;
                    // Dictionary.Add throws on a repeated key, which the outer catch turns into an
                    // error result.
                    var profile = new DocumentProfile();
                    profile.AdditionalProperties = new Dictionary<string, object>();
                    profile.NewProfileData = new NewProfileData();
                    // Set first so an empty PROFILE_FORM field still leaves a form name.
                    profile.NewProfileData.FormName = PROFILE_FORM_DEFAULT;

                    // Holds "library:number" strings, posted only after the document exists.
                    var document_associations = new List<string>();

                    foreach (var field in upload_field_set.Fields)
                    {
                        // Empty values are skipped, so they never overwrite defaults; an empty
                        // PROFILE_FORM keeps "DEFAULT".
                        if (!string.IsNullOrEmpty(field.Value)) // no need to specify empty values at all
                        {
                            context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", field.Name, field.Value);

                            // Names without a case, which include the parent, replace, folder and
                            // version comment fields, reach the default branch; those four are
                            // read again from BuiltinFields below.
                            switch (field.Name)
                            {
                                case APPLICATION_ID: profile.ApplicationId = field.Value; break;
                                case AUTHOR_ID: profile.AuthorId = field.Value; break;
                                case (DOCUMENT_NAME /* name */): profile.DocumentName = field.Value; break;

                                case DOCUMENT_IS_RELATED_TO:
                                    {
                                        // Each "|||"-separated value is prefixed with the library,
                                        // e.g. "123|||456" in library LIB yields "LIB:123" and
                                        // "LIB:456".
                                        var field_values = field.Value.Split(REPEATABLE_VALUE_DELIMITER, StringSplitOptions.RemoveEmptyEntries);

                                        for (var field_value_index = 0; field_value_index < field_values.Length; field_value_index++)
                                        {
                                            var field_value = field_values[field_value_index];

                                            document_associations.Add(client.ConnectionInfo.Library + ":" + field_value);
                                        }
                                        break;
                                    }

                                case DOCUMENT_TRUSTEES:
                                    {
                                        // Inheriting defaults only sets DEFAULT_RIGHTS; no
                                        // Security list is attached.
                                        if (field.Value.Equals(INHERIT_FROM_DEFAULTS, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // Document Trustees = INHERIT_FROM_DEFAULTS
                                            context.Logger.LogInformation("Setting 'DEFAULT_RIGHTS' = '1'");
                                            profile.AdditionalProperties.Add("DEFAULT_RIGHTS", "1");
                                        }
                                        else
                                        {
                                            // Document Trustees = USER||P||1|||GROUP||G||3

                                            context.Logger.LogInformation("Setting 'DEFAULT_RIGHTS' = '1'");
                                            // Both branches set DEFAULT_RIGHTS to "1"; the
                                            // explicit list is attached as well.
                                            profile.AdditionalProperties.Add("DEFAULT_RIGHTS", "1");

                                            // Malformed rights text makes int.Parse throw, ending
                                            // the whole upload through the outer catch.
                                            profile.NewProfileData.Security = ParseDocumentTrustees(context.Logger, field.Value);
                                        }
                                        break;
                                    }

                                case PROFILE_FORM: profile.NewProfileData.FormName = field.Value; break;
                                case STORAGE: profile.StorageId = field.Value; break;
                                case TYPE_ID: profile.TypeId = field.Value; break;
                                case TYPIST_ID: profile.TypistId = field.Value; break;

                                default:
                                    {
                                        // custom field defined by user?
                                        if (field.Definition.IsUserCustom)
                                        {
                                            // Converted according to the type the user selected
                                            // for the field; unknown fields not marked
                                            // IsUserCustom are dropped silently.
                                            var formatted_field_value = FormatProfileColumnValue(context.Logger, field.Value, field.SelectedType);
                                            profile.AdditionalProperties.Add(field.Name /* name */, formatted_field_value);
                                        }
                                        break;
                                    }
                            }
                        }
                    }

                    // Every branch below either assigns this or returns from its catch, so it is
                    // set when reached afterwards.
                    ListResponse<Item> results;

                    // version of another doc?
                    if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[PARENT_DOCUMENT_NUMBER].Value))
                    {
                        // The version profile copies only name, author and typist, so form,
                        // trustees, storage, type and custom columns are not sent on this path.
                        var parent_document_number = upload_field_set.BuiltinFields[PARENT_DOCUMENT_NUMBER].Value;
                        var version_profile = new VersionProfile();
                        version_profile.DocumentName = profile.DocumentName;
                        version_profile.AuthorId = profile.AuthorId;
                        version_profile.TypistId = profile.TypistId;
                        // The version comment is used only on this path and only when non-empty.
                        if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[VERSION_COMMENT].Value))
                        {
                            version_profile.Comment = upload_field_set.BuiltinFields[VERSION_COMMENT].Value;
                            context.Logger.LogInformation("Setting '{FieldName}' = '{FieldValue}'", VERSION_COMMENT, version_profile.Comment);
                        }

                        context.Logger.LogInformation("Upload new version: DOCNUMBER={ParentDocumentNumber}", parent_document_number);
                        // FileShare.Read lets others read the file during the upload; the stream
                        // is closed after the call on every path.
                        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            try
                            {
                                var file_name = Path.GetFileName(document_path);
                                // Blocks until the post finishes; GetAwaiter().GetResult()
                                // rethrows the original exception rather than an
                                // AggregateException, so the catch below reports its message.
                                results =
                                    Task.Run(() =>
                                        client.DocumentsVersionsByIdAndVersionPostAsync(parent_document_number, "0",
                                            client.ConnectionInfo.Library,
                                            file_stream,
                                            file_name,
                                            version_profile)
                                    ).GetAwaiter().GetResult();
                            }
                            catch (Exception exc)
                            {
                                context.Logger.LogWarning(exc, exc.ToString());
                                return new ActionResult(
                                    StatusCodes.ERROR, $"Upload new version failed. Error = {exc.Message}"
                                );
                            }
                        }
                    }
                    // replace version of another doc?
                    else if (!string.IsNullOrEmpty(upload_field_set.BuiltinFields[REPLACE_DOCUMENT].Value))
                    {
                        // Replacement needs the latest version's label and, unless already checked
                        // out, a lock before the contents are sent.
                        var parent_document_number = upload_field_set.BuiltinFields[REPLACE_DOCUMENT].Value;
                        // Always assigned in the try below, whose catch returns, before the PUT
                        // reads it.
                        string version_label = null!;

                        // update latest ver
                        {
                            try
                            {
                                context.Logger.LogInformation("Getting document info: DOCNUMBER={ParentDocumentNumber}", parent_document_number);
                                // Fetched to read its Status and TypistId for the checkout check.
                                var document = await client.DocumentsProfileByIdGetAsync(parent_document_number, client.ConnectionInfo.Library);

                                context.Logger.LogInformation("Getting latest version info");

                                var versions = await client.DocumentsVersionsByIdGetAsync(
                                    parent_document_number,
                                    client.ConnectionInfo.Library,
                                    0,
                                    100,
                                    null,
                                    "VERSION_ID",
                                    null
                                );

                                // Sorting ascending and taking Last picks the highest version
                                // whatever order the server returns; an empty list makes Last
                                // throw, reported as a replace failure.
                                var latest_version = versions.List.OrderBy(version => version.Version).Last(); // eDOCS sorts descending, but to be sure..
                                // VERSION_ID is used for the lock and VERSION_LABEL names the
                                // version to overwrite; a missing key throws and is reported the
                                // same way.
                                var version_id = Convert.ToString(latest_version.AdditionalProperties["VERSION_ID"]);
                                version_label = Convert.ToString(latest_version.AdditionalProperties["VERSION_LABEL"]);

                                var locked = latest_version.Status;

                                context.Logger.LogInformation("Latest Version: Id={VersionId} Label={VersionLabel}", version_id, version_label);

                                // Status "3" with the typist equal to the connection's user
                                // (case-insensitive) counts as already checked out to this user,
                                // so no lock is sent; any other state locks the latest version.
                                if (document.Status == "3"
                                    && string.Equals(document.TypistId,
                                                     client.ConnectionInfo.UserId, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    context.Logger.LogInformation("Document is already checked out to {UserID}", client.ConnectionInfo.UserId);
                                }
                                else
                                {
                                    context.Logger.LogInformation("Locking document");
                                    var document_operation = new DocumentOperation();
                                    document_operation.Status = DOCUMENT_OPERATION_LOCK;
                                    document_operation.VersionId = version_id;
                                    await client.DocumentsProfileByIdPutAsync(parent_document_number, client.ConnectionInfo.Library, document_operation);
                                }
                            }
                            catch (Exception exc)
                            {
                                context.Logger.LogWarning(exc, exc.ToString());
                                return new ActionResult(
                                    StatusCodes.ERROR, $"Replace version contents failed. Error = {exc.Message}"
                                );
                            }
                        }

                        // Overwrites the contents of the version found above; no profile data is
                        // sent.
                        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            try
                            {
                                // Reaching this point means the latest version was found and, if
                                // needed, locked.
                                context.Logger.LogInformation("Replacing version contents: DOCNUMBER={ParentDocumentNumber}", parent_document_number);
                                var file_name = Path.GetFileName(document_path);
                                results =
                                    Task.Run(() =>
                                        client.DocumentsVersionsByIdAndVersionPutAsync(parent_document_number, version_label,
                                            client.ConnectionInfo.Library,
                                            file_stream,
                                            file_name)
                                    ).GetAwaiter().GetResult();
                            }
                            catch (Exception exc)
                            {
                                context.Logger.LogWarning(exc, exc.ToString());
                                return new ActionResult(
                                    StatusCodes.ERROR, $"Replace version contents failed. Error = {exc.Message}"
                                );
                            }
                        }
                    }
                    else
                    {
                        // populate reference ID data
                        var parent_folder_number = upload_field_set.BuiltinFields[PARENT_FOLDER_NUMBER].Value;
                        // With no folder given, the document is filed under "public".
                        if (string.IsNullOrEmpty(parent_folder_number))
                            parent_folder_number = "public"; // assume a default

                        // Links the new document to the folder through the profile's reference.
                        profile.NewProfileData.Reference = new Reference()
                        {
                            Library = client.ConnectionInfo.Library,
                            Type = "folders",
                            Id = parent_folder_number
                        };

                        // new doc
                        context.Logger.LogInformation("Uploading new document to folder '{FolderId}'", parent_folder_number);

                        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            try
                            {
                                var file_name = Path.GetFileName(document_path);
                                // Only this path sends the full profile, including form, trustees
                                // and custom columns.
                                results =
                                    await client.DocumentsPostAsync(client.ConnectionInfo.Library,
                                                                        file_stream,
                                                                        file_name,
                                                                        profile);
                            }
                            catch (Exception exc)
                            {
                                context.Logger.LogWarning(exc, exc.ToString());
                                return new ActionResult(
                                    StatusCodes.ERROR, $"Upload new document failed. Error = {exc.Message}"
                                );
                            }
                        }
                    }

                    // push document links (either way, it'll be a v3 document since v1-2 'do not exist')
                    var profiled_document_number = results.List[0].Id;
                    // The first result item's Id is the document number on all three paths; an
                    // empty list throws and the outer catch reports it.
                    if (document_associations.Any())
                    {
                        try
                        {
                            context.Logger.LogInformation("Adding associations to profiled document {ProfiledDocumentNumber}", profiled_document_number);
                            // Joined with "|", e.g. "LIB:123|LIB:456" is sent as one parameter.
                            var parameter_value = string.Join(ASSOCIATION_VALUE_DELIMITER, document_associations);

                            Task.Run(() =>
                                client.DocumentsAssociationsByIdPostAsync(
                                    profiled_document_number,
                                    client.ConnectionInfo.Library,
                                    parameter_value)
                            ).GetAwaiter().GetResult();
                        }
                        catch (Exception exc)
                        {
                            // Flattening and taking the inner exception reports the underlying
                            // message; the document itself is already uploaded, yet the result is
                            // ERROR.
                            if (exc is AggregateException agg)
                                exc = agg.Flatten().InnerException;
                            context.Logger.LogWarning(exc, exc.ToString());
                            return new ActionResult(
                                StatusCodes.ERROR, $"Add references to document failed. Error = {exc.Message}"
                            );
                        }
                    }

                    // upload result references
                    document_references.Add(
                        REFERENCE_ID_DOCUMENT_ID,
                        REFERENCE_NAME_DOCUMENT_ID,
                        profiled_document_number,
                        profiled_document_number,
                        profiled_document_number,
                        DocumentReferenceTypes.Primary
                    );

                    // The document number is always reported as the Primary reference; a version
                    // reference is added only when the first result item carries VERSION_ID.
                    if (results.List[0].AdditionalProperties.ContainsKey("VERSION_ID"))
                    {
                        var version_id = Convert.ToString(results.List[0].AdditionalProperties["VERSION_ID"]);
                        document_references.Add(
                            REFERENCE_ID_VERSION_ID,
                            REFERENCE_NAME_VERSION_ID,
                            version_id,
                            version_id,
                            version_id,
                            DocumentReferenceTypes.Normal
                        );
                    }

                    // Success only after the upload, any associations and the references have all
                    // completed.
                    return new ActionResult(); // OK
                }
            }
            catch (Exception exc)
            {
                // Everything not caught inside, such as a missing field or unparseable value, ends
                // here as an ERROR with its message.
                context.Logger.LogWarning(exc, exc.ToString());
                return new ActionResult(
                    StatusCodes.ERROR, $"Upload Document Error = {exc.Message}"
                );
            }
        }

        /// <summary>
        /// Turns "|||"-separated entries into trustees, e.g. "USER1||P||2|||STAFF||G||3" yields
        /// USER1 with rights 2 and STAFF with rights 3. Entries that do not split into exactly
        /// three parts, or carry a flag other than P or G, are skipped with a warning; non-numeric
        /// rights throw out to the caller.
        /// </summary>
        static List<Trustee> ParseDocumentTrustees(
            ILogger logger,
            string field_value)
        {
            logger.LogInformation("Parsing document security values");
            // Empty pieces are removed, so a trailing "|||" adds no entry.
            var trustees_values = field_value.Split(REPEATABLE_VALUE_DELIMITER, StringSplitOptions.RemoveEmptyEntries);

            var trustees = new List<Trustee>();
            for (var i = 0; i < trustees_values.Length; i++)
            {
                logger.LogInformation($"Trustee index = {i + 1}");
                // Splits one entry on "||" into name, type flag and rights.
                var trustee_value = trustees_values[i].Split(TRUSTEE_SECURITY_DELIMITER);
                if (trustee_value.Length == 3)
                {
                    // [0]=TEST USER [1]=P|G [2]=1|2|3
                    var trustee = new Trustee();
                    trustee.UserId = trustee_value[0];
                    // Parsed before the flag is checked, so bad rights throw even for an entry
                    // with an unknown flag.
                    trustee.Rights = int.Parse(trustee_value[2]);
                    // The flag only decides whether the entry is kept; the Trustee itself holds
                    // just the name and rights.
                    switch (trustee_value[1])
                    {
                        case TRUSTEE_TYPE_USER:
                            logger.LogInformation($"Applying person trustee name = {trustee.UserId}, rights = {trustee.Rights}");
                            trustees.Add(trustee);
                            break;
                        case TRUSTEE_TYPE_GROUP:
                            logger.LogInformation($"Applying group trustee name = {trustee.UserId}, rights = {trustee.Rights}");
                            trustees.Add(trustee);
                            break;
                        default:
                            logger.LogWarning($"Unknown trustee flag '{trustee_value[1]}'");
                            break;
                    }
                }
                else
                {
                    // e.g. DMADMIN||P||1|||TEST GROUP||G|3
                    logger.LogWarning("Invalid document security parameters, should be in format DMADMIN||P||1|||TEST GROUP||G|3");
                }
            }

            return trustees;
        }

        /// <summary>
        /// Converts a user custom value into the text a profile column expects; empty values and
        /// types other than Boolean and Date are returned unchanged.
        /// </summary>
        static string FormatProfileColumnValue(
            ILogger logger,
            string field_value,
            string field_type)
        {
            if (!string.IsNullOrEmpty(field_value))
            {
                // Type names compare ordinal, case-insensitive, so "boolean" also matches.
                if (string.Equals(field_type, FIELD_TYPE_BOOLEAN, StringComparison.OrdinalIgnoreCase))
                {
                    // Convert.ToBoolean accepts "True" or "False" in any case and throws
                    // FormatException on other text, e.g. "true" becomes "1".
                    var bool_value = Convert.ToBoolean(field_value);
                    return bool_value ? PROFILE_COLUMN_BOOLEAN_TRUE : PROFILE_COLUMN_BOOLEAN_FALSE;
                }

                if (string.Equals(field_type, FIELD_TYPE_DATE, StringComparison.OrdinalIgnoreCase))
                {
                    logger.LogInformation("Date before formatting: " + field_value);
                    // Requires exactly two digits for day and month and two or four for the year,
                    // separated by slashes.
                    if (System.Text.RegularExpressions.Regex.IsMatch(field_value, /* DD/MM/YYYY or DD/MM/YY */
                                                                     @"^\d{2}/\d{2}/(\d{4}|\d{2})$",
                                                                     System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        // reformat to excel-compatible yyyy-mm-dd
                        field_value = System.Text.RegularExpressions.Regex.Replace(field_value, /* DD/MM/YY or DD/MM/YYYY */
                                                                     @"^(\d{2})/(\d{2})/(\d{4}|\d{2})$",
                                                                     @"$3-$2-$1",
                                                                     System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    // Reordered values parse as year-month-day; any other text goes to
                    // Convert.ToDateTime as is under the current culture, and unparseable text
                    // throws.
                    return Convert.ToDateTime(field_value).ToString(PROFILE_COLUMN_DATE_FORMAT);
                }
            }

            // Reached for empty values and for every type other than Boolean and Date.
            return field_value;
        }
    }
}
