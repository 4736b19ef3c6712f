/*
 * Exposes document upload to a records manager through a client connection. The builtin and custom
 * field calls build the list of upload fields the caller can map. `UploadDocumentAsync` opens a
 * connection, turns the mapped fields into an upload dictionary, and picks one upload route from
 * the first filled record-reference field: new record, revision, replace, append, prepend or
 * rendition. Each successful route fills the document references and then creates and links any
 * related records described in the "Create Related Records" value. Every public method that
 * obtains a connection hands it back in a finally block, and only after `GetConnection` has
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TrimNet.Service.Actions
{
    /// <summary>
    /// Holds no per-upload state; its fields are the injected client factory and fixed type-name
    /// arrays, so one instance can serve many calls in turn.
    /// </summary>
    internal class UploadDocumentProvider : IUpload, IActionProvider
    {
        /// <summary>
        /// Supplies and takes back connections; `GetConnection` and `ReleaseConnection` are always
        /// called in pairs by the public upload methods.
        /// </summary>
        private readonly IClientFactory _connector;

        // Upload type data members
        private readonly string[] FIELD_TYPES = UploadFieldTypeNames.GetAllTypes();

        /// <summary>
        /// The short type arrays below narrow what a builtin field may be set to, while
        /// `FIELD_TYPES` leaves every upload type open.
        /// </summary>
        private readonly string[] STRING_UPLOAD_FIELD_TYPES = {"String"};
        private readonly string[] INTEGER_UPLOAD_FIELD_TYPES = {"Integer"};
        /// <summary>
        /// Date fields may be entered as a plain date or a date with time; the builtin date fields
        /// below preselect "Date/Time".
        /// </summary>
        private readonly string[] DATE_UPLOAD_FIELD_TYPES = {"Date", "Date/Time"};
        /// <summary>
        /// Used for every builtin field whose name ends in "Loc"; custom fields of object type are
        /// also mapped to "Location".
        /// </summary>
        private readonly string[] LOCATION_UPLOAD_FIELD_TYPES = {"Location", "Location Barcode"};

        /// <summary>
        /// The factory is required because every upload and custom-field call needs a connection
        /// from it; a null value fails here rather than at first use.
        /// </summary>
        public UploadDocumentProvider(IClientFactory connector)
        {
            this._connector = connector ?? throw new ArgumentNullException("connector");
        }

        /// <summary>
        /// Fills the field set definition with the fixed list of upload fields and returns Success
        /// without contacting the server, so none of the connection, authorisation or settings
        /// arguments are read.
        /// </summary>
        public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Common types supported across all TRIM upload fields
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            // Field names outside the fixed list may also be entered, which is how custom record
            // fields not added by `GetCustomUploadFieldsAsync` can still be mapped.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Title is the only builtin field marked `UploadBlock`; all the others are
            // `NotRequired` except Record Type.
            upload_field_set.AddField("Title", "", false, STRING_UPLOAD_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.UploadBlock);
            upload_field_set.AddField("Title (Structured Part)", "", false, STRING_UPLOAD_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            // Record Type is the only builtin field with a default value ("Document") and a true
            // third argument, and it must hold a value; `GetCustomUploadFieldsAsync` reads it to
            // find the record type's user fields.
            upload_field_set.AddField("Record Type", "Document", true, STRING_UPLOAD_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.RequiresValue);
            upload_field_set.AddField("AddresseeLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Alternative Container", "", false, STRING_UPLOAD_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("AuthorLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("AutoLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            // From here on most fields accept every upload type, while the "Loc" fields stay
            // limited to the location types and the dates to the date types.
            upload_field_set.AddField("Classification", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("ClientLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container Barcode", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container Barcode/Record Barcode", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container Retention Schedule", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New Access Controls", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New Classification", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New Field", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New Record Action", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Container New Retention Schedule", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Create Related Records", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("CurrentLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom1Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom2Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom3Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom4Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom5Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom6Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom7Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom8Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom9Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Custom10Loc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            // Both date fields preselect "Date/Time" from the two date types.
            upload_field_set.AddField("Date Created", "", false, DATE_UPLOAD_FIELD_TYPES, "Date/Time", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Date Due", "", false, DATE_UPLOAD_FIELD_TYPES, "Date/Time", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("External ID", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            // Enclosed accepts every type but preselects "Boolean", the only builtin field that
            // does.
            upload_field_set.AddField("Enclosed", "", false, FIELD_TYPES, "Boolean", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Finalise Record", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("HomeLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Notes", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Notes With User Stamp", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("OwnerLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("OtherLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("PrimaryContactLoc", "", false, LOCATION_UPLOAD_FIELD_TYPES, "Location", 0, 0, ValueRequiredTypes.NotRequired);
            // The record-reference fields from here (Record, Record Barcode, the
            // Append/Prepend/Replace variants and Record To Rendition) are the names
            // `GetUploadParentRecordField` looks for to choose an upload route other than a new
            // record.
            upload_field_set.AddField("Record", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Number Pattern", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Access Controls", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Action", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode To Append To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode To Prepend To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode Is Redaction Of", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode Is Related To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Barcode To Replace", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Is Attached To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Is Redaction Of", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record Is Related To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record To Append To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record To Prepend To", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Record To Replace", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            // A filled Record To Rendition routes the upload to `UploadRendition`; Rendition
            // Description supplies that route's description text.
            upload_field_set.AddField("Record To Rendition", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Rendition Description", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Retention Schedule", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Security Caveat", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Security Level", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("TR5 File Name", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("TR5 Output Path", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Workflow Template", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Attach To Workflow", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);
            upload_field_set.AddField("Mail Message ID", "", false, FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired);

            // Success is the only result; the method has no failure path of its own.
            return new ActionResult(StatusCodes.Success);
        }

        /// <summary>
        /// Adds the selected record type's user-defined fields to the custom field list, mapping
        /// each server field type to an upload type and skipping names already present.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // The Record Type value comes from the current mapping, e.g. the builtin default
            // "Document", and it decides which user fields the server returns.
            string record_type = current_field_set.Fields["Record Type"].Value;

            // Record Type is required for this function
            if (string.IsNullOrWhiteSpace(record_type))
            {
                context.Logger.LogWarning("Record Type is required to auto populate custom fields");
                return new ActionResult(StatusCodes.UploadFailed, "Record Type is required to auto populate custom fields");
            }

            Connection connection;
            string client_error;
            // On a failed connect there is nothing to release, so the method returns before the
            // try block and its finally.
            if (!_connector.GetConnection(context, connection_settings, out connection, out client_error))
            {
                context.Logger.LogWarning("Connect failed - " + client_error);
                return new ActionResult(StatusCodes.ConnectFailed, client_error);
            }

            try
            {
                // A null result is treated as "no user fields" and still ends in Success.
                IEnumerable<FieldDefinitionInfo> temp_fields = connection.ClientProxy.GetRecordTypeUserFields(record_type);

                if (temp_fields != null)
                {
                    foreach (FieldDefinitionInfo temp_field in temp_fields)
                    {
                        // Mapping
                        string prirator_field_type = "String";
                        // The type starts as "String", so a server field type not matched by any
                        // case below keeps that default, e.g. a Number field becomes "Integer" and
                        // an unlisted type stays "String".
                        switch (temp_field.FieldType)
                        {
                            case UserFieldTypes.String:
                                prirator_field_type = "String";
                                break;
                            case UserFieldTypes.Number:
                                prirator_field_type = "Integer";
                                break;
                            case UserFieldTypes.Boolean:
                                prirator_field_type = "Boolean";
                                break;
                            case UserFieldTypes.Date:
                                prirator_field_type = "Date";
                                break;
                            case UserFieldTypes.DateTime:
                                prirator_field_type = "Date/Time";
                                break;
                            case UserFieldTypes.Decimal:
                                prirator_field_type = "Decimal";
                                break;
                            case UserFieldTypes.Text:
                                prirator_field_type = "Text";
                                break;
                            case UserFieldTypes.Currency:
                                prirator_field_type = "Currency";
                                break;
                            // Object fields are offered as locations, matching the builtin "Loc"
                            // fields.
                            case UserFieldTypes.Object:
                                prirator_field_type = "Location";
                                break;
                        }

                        // Add field if doesn't already exist
                        if (custom_fields.Contains(temp_field.Name))
                        {
                            context.Logger.LogInformation($"Skipping field '{temp_field.Name}', field already exists");
                            continue;
                        }

                        // Each added field accepts every upload type, is not required, and carries
                        // the server field's length as the seventh argument.
                        custom_fields.AddField(temp_field.Name, "", false, UploadFieldTypeNames.GetAllTypes(), prirator_field_type, 0, temp_field.Length, ValueRequiredTypes.NotRequired);
                    }
                }

                // Reached after every field is added or skipped; a field list that is empty or
                // null also gives Success.
                return new ActionResult(StatusCodes.Success);
            }
            catch (Exception processException)
            {
                context.Logger.LogWarning(processException, processException.ToString());
                return new ActionResult(StatusCodes.UploadFailed, processException.Message);
            }
            finally
            {
                // Runs after both the Success and the exception return, so the connection goes
                // back even when the server call throws.
                _connector.ReleaseConnection(context, connection);
            }
        }

        /// <summary>
        /// Runs one upload: it reads the action settings, converts the mapped fields, and either
        /// uploads the document along one of six routes or, with Bypass Document Upload set, only
        /// finds or creates the target container. Any exception becomes `UploadFailed` with the
        /// exception message, and the connection is always released.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            Connection connection;
            string client_error;
            if (!_connector.GetConnection(context, connection_settings, out connection, out client_error))
            {
                context.Logger.LogWarning("Connect failed - " + client_error);
                return new ActionResult(StatusCodes.ConnectFailed, client_error);
            }

            try
            {
                IRecordsManagerClient client_proxy = connection.ClientProxy;

                // The four settings are read once here and passed down unchanged to whichever
                // route runs; they use the keys declared in `SettingDefinitions`.
                string container_record_type = upload_settings[CONTAINER_RECORD_TYPE].Value;
                bool create_missing_containers = upload_settings[CREATE_MISSING_CONTAINERS].Checked;
                bool attach_document_to_record = upload_settings[ATTACH_DOCUMENT_TO_RECORD].Checked;
                bool latest_file_part_when_closed = upload_settings[LATEST_FILE_PART_WHEN_CLOSED].Checked;

                // The route helpers and the client proxy work on this converted dictionary, not on
                // the original target fields.
                IUploadFieldDictionary field_dictionary = ConvertUploadFields(upload_field_set.Fields);

                // With bypass off, exactly one upload route runs and its result is returned
                // directly, so the container-only code below is reached only when bypass is on.
                if (!upload_settings[BYPASS_DOCUMENT_UPLOAD].Checked)
                {
                    // Only the first filled, non-ignored record-reference field counts; a mapping
                    // with both Record and Record To Replace filled follows whichever appears
                    // first in the field order.
                    ITargetField parent_record_field = GetUploadParentRecordField(context, upload_field_set);
                    if (parent_record_field != null)
                    {
                        // Replace names go to UploadReplaceRecord and append names to
                        // UploadAppendRecord. Prepend names go to UploadPrependRecord. Record,
                        // Record Barcode and Container Barcode/Record Barcode names all go to
                        // UploadNewVersion.
                        switch (parent_record_field.Name)
                        {
                            // Replace passes true as the revision call's fourth argument, where
                            // every other revision route passes false.
                            case "Record To Replace":
                            case "Record Barcode To Replace":
                                return UploadReplaceRecord(context, client_proxy, field_dictionary, parent_record_field, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
                            case "Record To Append To":
                            case "Record Barcode To Append To":
                                return UploadAppendRecord(context, client_proxy, field_dictionary, parent_record_field, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
                            case "Record To Prepend To":
                            case "Record Barcode To Prepend To":
                                return UploadPrependRecord(context, client_proxy, field_dictionary, parent_record_field, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
                            case "Record":
                            case "Record Barcode":
                            case "Container Barcode/Record Barcode":
                                return UploadNewVersion(context, client_proxy, field_dictionary, parent_record_field, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
                            case "Record To Rendition":
                                // Rendition takes neither the container settings nor the attach
                                // flags; it needs only the parent record and the document.
                                return UploadRendition(context, client_proxy, field_dictionary, parent_record_field, document_path, document_references);
                        }
                    }

                    // Reached when no record-reference field is filled, or when a reference
                    // field's name matches none of the cases above.
                    return UploadNewRecord(context, client_proxy, field_dictionary, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
                }

                // Passed by ref: on failure the call leaves an error message in it, which is
                // logged and returned as the failure text.
                string target_container_uri = "";
                context.Logger.LogDebug("Calling ApplyContainer");
                // No document is uploaded on this path; the field dictionary and container
                // settings are used only to find or create the container.
                if (!client_proxy.GetOrCreateUploadContainer(field_dictionary, container_record_type, create_missing_containers, ref target_container_uri))
                {
                    context.Logger.LogWarning(target_container_uri);
                    return new ActionResult(StatusCodes.UploadFailed, target_container_uri);
                }

                // Container-only success; document references stay untouched and no related
                // records are created.
                return new ActionResult(StatusCodes.Success);
            }
            catch (Exception processException)
            {
                context.Logger.LogWarning(processException, processException.ToString());
                return new ActionResult(StatusCodes.UploadFailed, processException.Message);
            }
            finally
            {
                // Covers every return above, including the route helpers' results, because they
                // all run inside this try.
                _connector.ReleaseConnection(context, connection);
            }
        }

        /// <summary>
        /// Attaches the document as a rendition of an existing record, found from the reference
        /// field, and fills the references from that parent record.
        /// </summary>
        private ActionResult UploadRendition(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, ITargetField parent_field, string document_path, IDocumentReferenceCollection document_references)
        {
            RecordInfo parent_record;
            string action_error;
            if (!GetUploadParentRecord(context, client_proxy, parent_field, out parent_record, out action_error))
            {
                context.Logger.LogWarning(action_error);
                return new ActionResult(StatusCodes.UploadFailed, action_error);
            }

            // The default text is used when Rendition Description is empty or null, so a blank
            // mapping never sends an empty description.
            string rendition_description = "Rendition attached by PriraTor";
            if (!string.IsNullOrEmpty(field_dictionary["Rendition Description"].Value))
            {
                rendition_description = field_dictionary["Rendition Description"].Value;
            }

            // Preform the output function
            context.Logger.LogInformation("Preforming output method: Rendition");
            // The path is checked only after the parent record lookup, so a bad reference is
            // reported before a missing document.
            if (string.IsNullOrEmpty(document_path))
            {
                context.Logger.LogWarning("Upload Rendition Document Path was not provided");
                return new ActionResult(StatusCodes.UploadFailed, "Upload Rendition Document Path was not provided");
            }

            // Rejects a path that does not name an existing file before anything is sent to the
            // server.
            if (!System.IO.File.Exists(document_path))
            {
                context.Logger.LogWarning("Upload Rendition Document Path was not valid");
                return new ActionResult(StatusCodes.UploadFailed, "Upload Rendition Document Path was not valid");
            }

            RecordInfo attached_record;
            // `action_error` carries the earlier lookup's empty message in by ref and returns the
            // failure text if the attach fails.
            if (client_proxy.AttachRendition(0, document_path, parent_record.Uri, null, rendition_description, ref action_error, out attached_record))
            {
                context.Logger.LogInformation("Attach rendition completed");
                // References point at the parent record's number and URI, not at
                // `attached_record`.
                DocumentReferencesFactory.PopulateDocumentReferences(parent_record.Number, parent_record.Uri, client_proxy, document_references);
                // The result of creating related records is not checked, so a failure there is
                // only logged and the upload still returns Success.
                this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", parent_record.Number);
                return new ActionResult(StatusCodes.Success);
            }

            context.Logger.LogWarning(action_error);
            return new ActionResult(StatusCodes.UploadFailed, action_error);
        }

        /// <summary>
        /// Uploads the document as a new revision of an existing record, with a container found
        /// through "Container Barcode/Record Barcode" diverted to a new-record upload.
        /// </summary>
        private ActionResult UploadNewVersion(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, ITargetField parent_field, string document_path, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, IDocumentReferenceCollection document_references)
        {
            RecordInfo parent_record;
            string action_error;
            if (!GetUploadParentRecord(context, client_proxy, parent_field, out parent_record, out action_error))
            {
                context.Logger.LogWarning(action_error);
                return new ActionResult(StatusCodes.UploadFailed, action_error);
            }

            // A combined barcode field can name either a container or a record; only a container
            // sends the document into `UploadNewRecord`, where the field dictionary decides
            // placement.
            if (parent_field.Name == "Container Barcode/Record Barcode" && parent_record.IsContainer)
            {
                return this.UploadNewRecord(context, client_proxy, field_dictionary, document_path, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, document_references);
            }

            context.Logger.LogDebug("Calling UploadRevision");
            // `parent_record` is reused as the out value, so the references below come from the
            // record info the revision call returns.
            if (client_proxy.UploadRevision(document_path, field_dictionary, parent_record.Uri, false, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, out action_error, out parent_record))
            {
                context.Logger.LogInformation("New version completed");
                DocumentReferencesFactory.PopulateDocumentReferences(parent_record.Number, parent_record.Uri, client_proxy, document_references);
                this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", parent_record.Number);
                return new ActionResult(StatusCodes.Success);
            }

            context.Logger.LogWarning(action_error);
            return new ActionResult(StatusCodes.UploadFailed, action_error);
        }

        /// <summary>
        /// Appends the new pages after an existing electronic document: it checks the document out
        /// to a local file, merges the new file into it, and uploads the merged file as a revision.
        /// </summary>
        private ActionResult UploadAppendRecord(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, ITargetField parent_field, string document_path, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, IDocumentReferenceCollection document_references)
        {
            // `file_to_delete` is the file actually uploaded below; it is the checked-out copy for
            // electronic records and the original document otherwise.
            string file_to_delete = "";
            bool delete_file = true;

            try
            {
                RecordInfo parent_record;
                string action_error;
                if (!GetUploadParentRecord(context, client_proxy, parent_field, out parent_record, out action_error))
                {
                    context.Logger.LogWarning(action_error);
                    return new ActionResult(StatusCodes.UploadFailed, action_error);
                }

                // A non-electronic parent has no document to merge with, so the supplied file is
                // uploaded as it is and `delete_file` stays false so the caller's document is not
                // removed.
                if (!parent_record.IsElectronic)
                {
                    // This is only possible if a user has overridden a physical container
                    file_to_delete = document_path;
                    delete_file = false;
                }
                else
                {
                    context.Logger.LogDebug("Calling CheckOutDocument");
                    // On success the proxy writes the local path of the checked-out document into
                    // `file_to_delete` through the ref argument.
                    if (!client_proxy.CheckOutDocument(parent_record.Uri, ref file_to_delete, ref action_error))
                    {
                        context.Logger.LogWarning(action_error);
                        return new ActionResult(StatusCodes.UploadFailed, action_error);
                    }

                    context.Logger.LogDebug("Calling AppendPagesToDocument");
                    // Passing false appends; `UploadPrependRecord` makes the same call with true.
                    // The revision upload below sends `file_to_delete`, so the merge has to leave
                    // its combined pages in that file.
                    if (!this.AppendPagesToDocument(context, document_path, file_to_delete, false, ref action_error))
                    {
                        context.Logger.LogWarning(action_error);
                        return new ActionResult(StatusCodes.UploadFailed, action_error);
                    }
                }

                context.Logger.LogDebug("Calling UploadRevision");
                // Uploads `file_to_delete`, not `document_path`, so for electronic parents the
                // merged file becomes the revision.
                if (client_proxy.UploadRevision(file_to_delete, field_dictionary, parent_record.Uri, false, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, out action_error, out parent_record))
                {
                    context.Logger.LogInformation("Upload revision completed");
                    DocumentReferencesFactory.PopulateDocumentReferences(parent_record.Number, parent_record.Uri, client_proxy, document_references);
                    this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", parent_record.Number);
                    return new ActionResult(StatusCodes.Success);
                }

                context.Logger.LogWarning(action_error);
                return new ActionResult(StatusCodes.UploadFailed, action_error);
            }
            finally
            {
                // If the document was attatched and checked out this will be a temp file that needs deleting once uploaded
                if (delete_file)
                {
                    // Runs on every exit, including failed lookups, checkouts and merges, whenever
                    // `delete_file` is still true.
                    new LoggedSafeFileDeleter(context.Logger).Delete(file_to_delete);
                }
            }
        }

        /// <summary>
        /// Mirrors `UploadAppendRecord` except that the new pages are placed before the existing
        /// ones.
        /// </summary>
        private ActionResult UploadPrependRecord(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, ITargetField parent_field, string document_path, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, IDocumentReferenceCollection document_references)
        {
            string file_to_delete = "";
            bool delete_file = true;

            try
            {
                RecordInfo parent_record;
                string action_error;
                if (!GetUploadParentRecord(context, client_proxy, parent_field, out parent_record, out action_error))
                {
                    context.Logger.LogWarning(action_error);
                    return new ActionResult(StatusCodes.UploadFailed, action_error);
                }

                // Same non-electronic case as in append: no merge, and the supplied file is kept
                // after upload.
                if (!parent_record.IsElectronic)
                {
                    // This is only possible if a user has overridden a physical container
                    file_to_delete = document_path;
                    delete_file = false;
                }
                else
                {
                    context.Logger.LogDebug("Calling CheckOutDocument");
                    if (!client_proxy.CheckOutDocument(parent_record.Uri, ref file_to_delete, ref action_error))
                    {
                        context.Logger.LogWarning(action_error);
                        return new ActionResult(StatusCodes.UploadFailed, action_error);
                    }

                    context.Logger.LogDebug("Calling AppendPagesToDocument");
                    // Passing true selects `PrependDocuments` in `AppendPagesToDocument`.
                    if (!AppendPagesToDocument(context, document_path, file_to_delete, true, ref action_error))
                    {
                        context.Logger.LogWarning(action_error);
                        return new ActionResult(StatusCodes.UploadFailed, action_error);
                    }
                }

                context.Logger.LogDebug("Calling UploadRevision");
                // The merged, checked-out file is sent as a non-replacing revision, exactly as in
                // the append route.
                if (client_proxy.UploadRevision(file_to_delete, field_dictionary, parent_record.Uri, false, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, out action_error, out parent_record))
                {
                    context.Logger.LogInformation("Upload revision completed");
                    DocumentReferencesFactory.PopulateDocumentReferences(parent_record.Number, parent_record.Uri, client_proxy, document_references);
                    this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", parent_record.Number);
                    return new ActionResult(StatusCodes.Success);
                }

                context.Logger.LogWarning(action_error);
                return new ActionResult(StatusCodes.UploadFailed, action_error);
            }
            finally
            {
                // If the document was attatched and checked out this will be a temp file that needs deleting once uploaded
                if (delete_file)
                {
                    new LoggedSafeFileDeleter(context.Logger).Delete(file_to_delete);
                }
            }
        }

        /// <summary>
        /// Replaces an existing record's document by sending the supplied file as a revision with
        /// true as the fourth argument.
        /// </summary>
        private ActionResult UploadReplaceRecord(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, ITargetField parent_field, string document_path, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, IDocumentReferenceCollection document_references)
        {
            RecordInfo parent_record;
            string action_error;
            if (!GetUploadParentRecord(context, client_proxy, parent_field, out parent_record, out action_error))
            {
                context.Logger.LogWarning(action_error);
                return new ActionResult(StatusCodes.UploadFailed, action_error);
            }

            context.Logger.LogDebug("Calling UploadRevision");
            // Unlike append and prepend, no checkout or merge happens, so `document_path` goes up
            // unchanged.
            if (client_proxy.UploadRevision(document_path, field_dictionary, parent_record.Uri, true, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, out action_error, out parent_record))
            {
                context.Logger.LogInformation("Replace version completed");
                DocumentReferencesFactory.PopulateDocumentReferences(parent_record.Number, parent_record.Uri, client_proxy, document_references);
                this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", parent_record.Number);
                return new ActionResult(StatusCodes.Success);
            }
            context.Logger.LogWarning(action_error);
            return new ActionResult(StatusCodes.UploadFailed, action_error);
        }

        /// <summary>
        /// Creates a new record from the document and field dictionary; this is the default route
        /// and also the route for a combined barcode that resolves to a container.
        /// </summary>
        private ActionResult UploadNewRecord(IContext context, IRecordsManagerClient client_proxy, IUploadFieldDictionary field_dictionary, string document_path, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, IDocumentReferenceCollection document_references)
        {
            context.Logger.LogDebug("Calling UploadDocument");
            string action_error;
            RecordInfo record_info;
            // The new record's number and URI come back in `record_info` and drive both the
            // references and the related-record links.
            if (client_proxy.UploadDocument(document_path, field_dictionary, container_record_type, create_missing_containers, attach_document_to_record, latest_file_part_when_closed, out action_error, out record_info))
            {
                context.Logger.LogInformation("Upload document completed");
                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, client_proxy, document_references);
                this.CreateRelatedRecords(context, client_proxy, field_dictionary["Create Related Records"].Value, "", record_info.Number);
                return new ActionResult(StatusCodes.Success);
            }

            context.Logger.LogWarning(action_error);
            return new ActionResult(StatusCodes.UploadFailed, action_error);
        }

        #region Action Settings

        // Settings for this Upload action
        private const string CONTAINER_RECORD_TYPE = "ContainerRecordTypeName";
        /// <summary>
        /// These keys tie `SettingDefinitions` to the lookups in `UploadDocumentAsync`; renaming
        /// one here changes both ends together.
        /// </summary>
        private const string CREATE_MISSING_CONTAINERS = "CreateMissingContainers";
        private const string BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        private const string ATTACH_DOCUMENT_TO_RECORD = "AttachDocumentToRecord";
        private const string LATEST_FILE_PART_WHEN_CLOSED = "LatestFilePartWhenClosed";

        // Delimiters used in the related records string
        private const string RECORD_DELIMITER = "##";
        /// <summary>
        /// The same "||" delimiter separates both the name, type and container parts and the field
        /// mappings inside the fourth part.
        /// </summary>
        private const string RECORD_PART_DELIMITER = "||";
        private const string FIELD_DELIMITER = "::";

        /// <summary>
        /// Registers the five upload settings with their defaults: container type "Folder", create
        /// missing containers on, bypass off, attach document on, latest file part on. It always
        /// returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // The container record type name reaches every upload and container call as
            // `container_record_type`.
            upload_settings.AddTextSetting(CONTAINER_RECORD_TYPE, "Container Record Type Name", "The name of the Container Record Type used on this system (usually Folder unless its using a custom name). Only applies to Container Barocde mappings", TextBoxValidations.None, "Folder");
            // When on, the container lookup may create a container that does not yet exist instead
            // of failing.
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_CONTAINERS, "Create Missing Containers", "Set this to Yes to allow upload to create a new container when the New Container search finds no matched", "True", "False", true);
            // When on, `UploadDocumentAsync` skips every document route and only finds or creates
            // the container.
            upload_settings.AddCheckBoxSetting(BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Set this to Yes to ignore the document upload. This is used to create sub folders, without requiring a document to be uploaded", "True", "False", false);
            upload_settings.AddCheckBoxSetting(ATTACH_DOCUMENT_TO_RECORD, "Attach Document To Record", "Set this to Yes to attach the document when uploading to a new record, or No to not attach the document", "True", "False", true);
            upload_settings.AddCheckBoxSetting(LATEST_FILE_PART_WHEN_CLOSED, "Use latest file part when part closed", "Set this to use latest file part when part closed", "True", "False", true);

            return true;
        }

        #endregion

        #region Private functions

        // Retrieves the first matching field that looks like a Record Field from a field_set definition
        private ITargetField GetUploadParentRecordField(IContext context, IFieldSet upload_field_set)
        {
            // Walks the fields in their given order and stops at the first match, so field order
            // decides between several filled reference fields.
            foreach (ITargetField field in upload_field_set.Fields)
            {
                // Ignored fields and fields whose value is empty or whitespace never select a
                // route, even if their name matches.
                if (!field.IsIgnored && !string.IsNullOrWhiteSpace(field.Value))
                {
                    switch (field.Name)
                    {
                        case "Record":
                        case "Record Barcode":
                        case "Container Barcode/Record Barcode":
                        case "Record To Replace":
                        case "Record Barcode To Replace":
                        case "Record To Append To":
                        case "Record To Rendition":
                        case "Record Barcode To Append To":
                        case "Record To Prepend To":
                        case "Record Barcode To Prepend To":
                            context.Logger.LogInformation("Detected parent record field: " + field.Name);
                            // The returned field's name later selects both the upload route and
                            // how `GetUploadParentRecord` reads its value.
                            return field;
                    }
                }
            }
            // Null tells the caller to fall back to a new-record upload.
            return null;
        }

        // Retrieves target record info from the server
        private bool GetUploadParentRecord(IContext context, IRecordsManagerClient client_proxy, ITargetField upload_field, out RecordInfo parent_record, out string error_message)
        {
            // Starts as success; each failing branch sets false together with a message, and the
            // lookup below runs only while it is still true.
            bool return_value = true;
            parent_record = null;
            error_message = "";

            try
            {
                string record_number_uri = "";
                bool is_uri = false;

                // Plain record names hold a record number or a numeric URI; barcode names hold a
                // barcode that must decode to a record URI.
                switch (upload_field.Name)
                {
                    case "Record":
                    case "Record To Replace":
                    case "Record To Append To":
                    case "Record To Prepend To":
                    case "Record To Rendition":
                        context.Logger.LogInformation(string.Format("Extracting record uri from field = {0}, value = {1}", upload_field.Name, upload_field.Value));
                        // The helper returns the value to look up and sets `is_uri` by ref to say
                        // whether it is a URI or a record number.
                        record_number_uri = CommonFunctions.CalculateIfFieldValueIsNumericURI(upload_field.Value, ref is_uri);
                        break;
                    case "Record Barcode":
                    case "Record Barcode To Replace":
                    case "Record Barcode To Append To":
                    case "Container Barcode/Record Barcode":
                    case "Record Barcode To Prepend To":
                        string validation_error_message = "";
                        // Validate the barcode, making sure it is a record barcode
                        if (BarcodeUtil.Validate(upload_field.Value, "R", client_proxy.CurrentDatabaseID, ref validation_error_message))
                        {
                            context.Logger.LogInformation(string.Format("Extracting record uri from barcode field = {0}, value = {1}", upload_field.Name, upload_field.Value));
                            // A validated record barcode always yields a URI, so the lookup below
                            // goes by URI.
                            record_number_uri = BarcodeUtil.ExtractUri(upload_field.Value).ToString();
                            is_uri = true;
                        }
                        else
                        {
                            error_message = "TRIM barcode validation failed - " + validation_error_message;
                            return_value = false;
                        }
                        break;
                    // Reached only for a name outside both lists, which the routing in
                    // `UploadDocumentAsync` does not produce.
                    default:
                        error_message = "GetUploadParentRecord Error: field is not supported";
                        return_value = false;
                        break;
                }

                // Skips the server lookup when extraction or barcode validation already failed,
                // keeping that earlier message.
                if (return_value)
                {
                    if (is_uri)
                    {
                        context.Logger.LogInformation("Getting record info. Uri=" + record_number_uri);
                        // A URI string that is not a valid integer throws here and is turned into
                        // a false result by the catch below.
                        parent_record = client_proxy.GetRecordInfoByUri(int.Parse(record_number_uri));
                    }
                    else
                    {
                        context.Logger.LogInformation("Getting record info. Number=" + record_number_uri);
                        parent_record = client_proxy.GetRecordInfoByNumber(record_number_uri);
                    }

                    // A lookup that finds nothing returns null, which becomes a failure with its
                    // own message rather than an exception later.
                    if (parent_record != null)
                    {
                        context.Logger.LogInformation("Found record");
                        return_value = true;
                    }
                    else
                    {
                        error_message = "Invalid Record Type format, missing URI";
                        return_value = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Every exception from extraction, validation or lookup is reported through
                // `error_message` instead of escaping to the route methods.
                error_message = "GetUploadParentRecord Exception: " + Ex.Message;
                return_value = false;
            }

            return return_value;
        }

        /// <summary>
        /// Merges `source_file` into the existing document `target_file`, before or after its
        /// pages, and reports any problem through `error_message` instead of throwing.
        /// </summary>
        private bool AppendPagesToDocument(IContext context, string source_file, string target_file, bool prepend_pages, ref string error_message)
        {
            try
            {
                // Only TIF and PDF are allowed to be appended to
                if (!PathUtil.FileHasExtension(target_file, new string[] { "TIF", "PDF"}))
                {
                    error_message = "Append/Prepend functionality only supports TIF and PDF files.";
                    return false;
                }

                // Retrieve the current file format of the electronic document
                string document_extension = Path.GetExtension(target_file).TrimStart('.');
                // The existing document's extension, e.g. "pdf" from "x.pdf" after the dot is
                // trimmed, becomes the one format the new file must share.
                context.Logger.LogInformation("Existing document file type is " + document_extension.ToUpper());

                // Check if the source file extension matches the target file extension
                if (!PathUtil.FileHasExtension(source_file, document_extension))
                {
                    error_message = "Unable to Append/Prepend pages to existing document - file format does not match.";
                    return false;
                }

                if (prepend_pages)
                {
                    context.Logger.LogInformation("Prepending pages to existing document");

                    // Run the preprend functionality
                    if (!context.GetService<IDocumentCombiner>().MergeDocuments(source_file, target_file, MergeActions.PrependDocuments))
                    {
                        error_message = "Prepend pages to existing document failed";
                        return false;
                    }
                }
                else
                {
                    context.Logger.LogInformation("Appending pages to existing document");

                    // Load the documents and merge the existing document with the new document
                    if (!context.GetService<IDocumentCombiner>().MergeDocuments(source_file, target_file, MergeActions.AppendDocuments))
                    {
                        error_message = "Append pages to existing document failed";
                        return false;
                    }
                }

                // Reached only when the chosen merge reports success.
                return true;
            }
            catch (Exception Ex)
            {
                error_message = "AppendPagesToDocument Exception: " + Ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Parses the "Create Related Records" string, finds or creates each described record, and
        /// relates it to the parent record. For "A||Doc||Box||Ref::42::String||Note::x", the record
        /// is named "A" with type "Doc" and default container "Box", and two fields come out:
        /// Ref=42 typed String and Note=x, whose empty type defaults to String. Records are
        /// separated by "##".
        /// </summary>
        private bool CreateRelatedRecords(IContext context, IRecordsManagerClient client_proxy, string records_string, string relationship_type, string parent_document_number)
        {
            // An empty or null string means nothing to create, which counts as success.
            if (!string.IsNullOrEmpty(records_string))
            {
                // First split the concatanated records apart, all records and all fields are individual parts of the string
                string[] records = records_string.Split(new string[] { RECORD_DELIMITER }, StringSplitOptions.None);
                if (records != null)
                {
                    // Loop through all records and all fields
                    foreach (string record in records)
                    {
                        // Split the string into it's parts
                        string[] record_parts = record.Split(new string[] { RECORD_PART_DELIMITER }, 4, StringSplitOptions.None);

                        // Holds the related record's identifier from `RecordExists`, or the new
                        // record's number after creation, and is what the relationship below links
                        // to.
                        string new_record_uri = "";
                        context.Logger.LogInformation("Record Part count: " + record_parts.Length.ToString());
                        // If the total number of items is 4 (including name, recordtype, container and the entire fields string
                        if (record_parts.Length > 3)
                        {
                            // With a limit of 4 in the split, the fourth part keeps every
                            // remaining "||", so all field mappings stay together until they are
                            // split again below.
                            string record_name = record_parts[0];
                            string record_type = record_parts[1];
                            string container = record_parts[2];

                            // Loop through all fields (the field name, value and type are in 1 string separated by the field delimiter)
                            string[] mappings_parts = record_parts[3].Split(new string[] { RECORD_PART_DELIMITER }, StringSplitOptions.None);
                            // Collects all parsed fields; all of them are written to a newly
                            // created record, while only the first is used for the existence
                            // check.
                            List<CustomField> custom_fields = new List<CustomField>();
                            foreach (string mapping_string in mappings_parts)
                            {
                                // Split the field into it's parts                                    
                                string[] mapping = mapping_string.Split(new string[] { FIELD_DELIMITER }, 3, StringSplitOptions.None);
                                // A mapping without "::", such as "Ref", stops the whole parse and
                                // returns false, leaving relationships already added for earlier
                                // records in place.
                                if (mapping.Length < 2)
                                {
                                    context.Logger.LogWarning("Invalid field in related records string");
                                    return false;
                                }
                                CustomField custom_filed = new CustomField()
                                {
                                    Name = mapping[0],
                                    Value = mapping[1]
                                };
                                // Splitting with a limit of 3 keeps any further "::" inside the
                                // type, so "a::b::c::d" gives type "c::d".
                                if (mapping.Length > 2)
                                {
                                    custom_filed.Type = mapping[2];
                                }

                                // A missing or empty type falls back to "String".
                                if (string.IsNullOrEmpty(custom_filed.Type))
                                {
                                    custom_filed.Type = "String";
                                }

                                custom_fields.Add(custom_filed);

                            }
                            // Only the first field, e.g. Ref=42 from the example above, goes into
                            // the existence check alongside name and type.
                            CustomField[] user_fields = custom_fields.Take(1).ToArray();

                            // Does a record exist?
                            if (!client_proxy.RecordExists(record_name, record_type, null, user_fields, out new_record_uri))
                            {
                                // Create the record
                                context.Logger.LogInformation("Record not found - creating new record");
                                // Only a record that is not found is created, so an existing match
                                // is linked without its fields being rewritten.
                                CreateRecordOptions createRecordOptions = new CreateRecordOptions()
                                {
                                    DefaultContainer = container,
                                    DefaultTitle = record_name,
                                    RecordType = record_type
                                };


                                // Create the record
                                string error_message = "";
                                RecordInfo info;
                                // Creates the record with the name as title and the given
                                // container and type; any result other than Success stops the
                                // parse with false.
                                TrimActionResult action_result = client_proxy.CreateRecord(IntPtr.Zero, "", createRecordOptions, false, ref error_message, out info);

                                if (action_result == TrimActionResult.Success)
                                {
                                    // After creation the relationship is made to the record
                                    // number, and every parsed field, not just the first, is then
                                    // set on it.
                                    new_record_uri = info.Number;

                                    // Set the custom fields
                                    client_proxy.SetRecordCustomFields(custom_fields.ToArray(), new_record_uri, ref error_message);
                                }
                                else
                                {
                                    // Records handled before this one keep the relationships
                                    // already added.
                                    context.Logger.LogWarning("An error occurred while creating related record(s): " + error_message);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Fewer than four "||" parts, such as an empty record left by a
                            // trailing "##", stops the parse and returns false.
                            context.Logger.LogWarning("Invalid number of record parts in related records string");
                            return false;
                        }

                        context.Logger.LogInformation(string.Format("Adding relationship: Parent: {0}, Relation: {1}", parent_document_number, new_record_uri));
                        // Runs for both found and newly created records, linking each one to the
                        // uploaded or revised document.
                        client_proxy.AddRelationship(parent_document_number, new_record_uri);
                    }
                }
            }

            // True means every record parsed, was found or created, and was linked, or that there
            // was nothing to do.
            return true;
        }

        // Conversion helpers
        private static UploadFieldInfo ConvertUploadTargetField(ITargetField field)
        {
            // Copies the target field's name, types, selection, flags, value and length limits
            // into the form the client proxy takes.
            UploadFieldInfo return_value = new UploadFieldInfo();
            return_value.FieldName = field.Name;
            // The null-conditional keeps a missing type list as null instead of throwing.
            return_value.FieldTypes = field.Definition.FieldTypes?.ToArray();
            return_value.SelectedType = field.SelectedType;
            return_value.isUserCustom = field.Definition.IsUserCustom;
            return_value.isIgnored = field.IsIgnored;
            return_value.Value = field.Value;
            return_value.SystemMaxLength = field.Definition.SystemMaxLength;
            return_value.UserMaxLengthDefault = field.Definition.UserMaxLengthDefault;
            return return_value;
        }

        /// <summary>
        /// Builds the dictionary the client proxy and route helpers read by field name, e.g.
        /// "Create Related Records".
        /// </summary>
        private static IUploadFieldDictionary ConvertUploadFields(IEnumerable<ITargetField> upload_fields)
        {
            UploadFieldDictionary field_dictionary = new UploadFieldDictionary();

            // A null field list gives an empty dictionary, not null.
            if (upload_fields != null)
            {
                foreach (ITargetField field in upload_fields)
                {
                    UploadFieldInfo converted_field = ConvertUploadTargetField(field);
                    field_dictionary.Add(converted_field);
                }
            }

            return field_dictionary;
        }

        #endregion
    }
}
