/*
 * Runs the upload-document action against the records manager. It defines four upload settings and
 * publishes builtin fields from the UploadFieldNames constants, plus custom fields from the user
 * fields of the chosen record type. It also opens browse dialogs for field values and performs the
 * upload itself. Every client use goes through WithClient, which gets a connection from the
 * connector and runs the call. WithClient turns exceptions into logged Error results and releases
 * the connection on every path after a successful connect. UploadDocument first copies the field
 * set into an UploadFieldDictionary. It then either revises the record named by the Record field
 * or creates a new record, and on success fills the document references from the resulting
 * record's number and URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Uploads a document as a new record with the upload fields (the client's builtin field names and the record
    /// type's user fields), or as a revision of the record the Record field names.
    /// </summary>
    internal class UploadDocumentProvider : IUploadDocument
    {
        /// <summary>
        /// Setting keys, read back as values or check states in UploadDocument.
        /// </summary>
        private const string CONTAINER_RECORD_TYPE = "ContainerRecordType";
        private const string CREATE_MISSING_CONTAINERS = "CreateMissingContainers";
        private const string ATTACH_DOCUMENT = "AttachDocument";
        private const string LATEST_FILE_PART = "LatestFilePartWhenClosed";

        /// <summary>
        /// The first entry of each array becomes the field's default type in
        /// GetBuiltinUploadFields, so location fields default to LOCATION.
        /// </summary>
        private static readonly string[] TextTypes = { UploadFieldTypeNames.STRING };
        private static readonly string[] LocationTypes = { UploadFieldTypeNames.LOCATION, UploadFieldTypeNames.LOCATION_BARCODE };

        private readonly Connector _connector;

        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddTextSetting(CONTAINER_RECORD_TYPE, "Container Record Type", "The record type of the containers made for the Container New field");
            upload_settings.AddCheckBoxSetting(CREATE_MISSING_CONTAINERS, "Create Missing Containers", "Check to make the container when none is found");
            upload_settings.AddCheckBoxSetting(ATTACH_DOCUMENT, "Attach Document", "Uncheck to make the record without the document", checked_by_default: true);
            upload_settings.AddCheckBoxSetting(LATEST_FILE_PART, "Latest File Part When Closed", "Check to file into the container's latest part when it is closed");
            return true;
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Every public static field of UploadFieldNames must be a string constant:
            // GetRawConstantValue throws for a field that is not a constant, and the cast needs a
            // string.
            foreach (var name in typeof(UploadFieldNames).GetFields().Select(f => (string)f.GetRawConstantValue()))
            {
                // The type choice goes by suffix: a name ending in "Loc" gets both location types,
                // and every other name gets only STRING.
                var types = name.EndsWith("Loc") ? LocationTypes : TextTypes;
                upload_field_set.AddField(name, "", false, types, types[0]);
            }
            return ActionResult.Success;
        }

        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            // Without a record type value no user fields can be looked up, so the method returns
            // Success without opening a connection.
            var record_type = current_field_set.BuiltinFields.Contains(UploadFieldNames.RECORD_TYPE) ? current_field_set.BuiltinFields[UploadFieldNames.RECORD_TYPE].Value : null;
            if (string.IsNullOrEmpty(record_type))
                return ActionResult.Success;

            return WithClient(context, connection_settings, "Get user fields", client =>
            {
                // Each user field gets one type, mapped by TypeName; a non-empty LookupSet marks
                // it as a custom lookup.
                foreach (var field in client.GetRecordTypeUserFields(record_type))
                {
                    var type = TypeName(field.FieldType);
                    custom_fields.AddField(field.Name, "", false, new[] { type }, type, field.Length, is_custom_lookup: !string.IsNullOrEmpty(field.LookupSet));
                }
                return ActionResult.Success;
            });
        }

        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // A ref parameter cannot be captured by a lambda, so the browsed value goes into this
            // local and is copied out afterwards.
            string value = null;
            var result = WithClient(context, connection_settings, "Browse", client =>
            {
                var owner = context.OwnerWindowHandle;
                // Every dialog gives null when the user cancels. An unmatched field name also
                // gives null, so both cases end as Cancelled.
                value = field_name switch
                {
                    UploadFieldNames.RECORD_TYPE => client.BrowseRecordTypes(RecordTypeFilters.DocumentTypes, owner)?.Name,
                    UploadFieldNames.CONTAINER or UploadFieldNames.ALTERNATIVE_CONTAINER => client.BrowseContainers(owner)?.Number,
                    UploadFieldNames.RECORD or UploadFieldNames.RECORD_TO_REPLACE => client.BrowseRecords("", owner)?.Number,
                    UploadFieldNames.CLASSIFICATION or UploadFieldNames.CONTAINER_NEW_CLASSIFICATION => client.BrowseClassifications(owner, null)?.Name,
                    UploadFieldNames.RETENTION_SCHEDULE or UploadFieldNames.CONTAINER_RETENTION_SCHEDULE => client.BrowseRetentionSchedules(owner)?.Name,
                    UploadFieldNames.SECURITY_LEVEL => client.BrowseSecurityLevels(owner)?.Name,
                    UploadFieldNames.SECURITY_CAVEAT => client.BrowseSecurityCaveats(owner) is { Length: > 0 } caveats ? string.Join("|||", caveats.Select(c => c.Name)) : null,
                    UploadFieldNames.WORKFLOW_TEMPLATE => client.BrowseWorkflowTemplates(owner)?.Name,
                    UploadFieldNames.RECORD_ACTION => client.BrowseActions(owner)?.ActionName,
                    _ when field_name.EndsWith("Loc") => client.BrowseLocations(new LocationDialogOptions { ShowActiveLocations = true, ShowInternalLocations = true, ShowExternalLocations = true }, owner)?.SortName,
                    _ => null
                };
                return value == null ? ActionResult.Cancelled : ActionResult.Success;
            });
            // field_value is overwritten only on Success; on Cancelled or Error the caller keeps
            // its old value.
            if (result == ActionResult.Success)
                field_value = value;
            return result;
        }

        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path,
            string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            // The field set is copied before connecting, so the client works on this snapshot and
            // not on the live set.
            var fields = new UploadFieldDictionary();
            foreach (var field in upload_field_set.Fields)
            {
                fields.Add(new UploadFieldInfo
                {
                    FieldName = field.Name,
                    Value = field.Value,
                    SelectedType = field.SelectedType ?? field.Definition?.DefaultFieldType,
                    FieldTypes = field.Definition?.FieldTypes?.ToArray(),
                    IsCustomLookup = field.Definition?.IsCustomLookup ?? false,
                    isIgnored = field.IsIgnored,
                    isUserCustom = upload_field_set.CustomFields.Contains(field.Name)
                });
            }

            return WithClient(context, connection_settings, "Upload document", client =>
            {
                var container_record_type = upload_settings[CONTAINER_RECORD_TYPE].Value;
                var create_containers = upload_settings[CREATE_MISSING_CONTAINERS].Checked;
                var attach = upload_settings[ATTACH_DOCUMENT].Checked;
                var latest_part = upload_settings[LATEST_FILE_PART].Checked;
                string error_message;
                IRecordInfo record_info;
                bool uploaded;

                var revised = fields[UploadFieldNames.RECORD].Value;
                // A blank or whitespace-only Record value means a new record; any other value
                // picks the revision path.
                if (!string.IsNullOrWhiteSpace(revised))
                {
                    var record = client.GetRecordInfoByNumber(revised);
                    // The record number must resolve before anything is uploaded; an unknown
                    // number ends with Error and no upload.
                    if (record == null)
                    {
                        context.LogUserErrorMessage($"Upload document failed - record '{revised}' not found");
                        return ActionResult.Error;
                    }
                    uploaded = client.UploadRevision(document_path, fields, record.Uri, false, container_record_type, create_containers, attach, latest_part, out error_message, out record_info);
                }
                else
                {
                    uploaded = client.UploadDocument(document_path, fields, container_record_type, create_containers, attach, latest_part, out error_message, out record_info);
                }

                // Both upload paths report failure through the bool and error_message; record_info
                // is read only after success.
                if (!uploaded)
                {
                    context.LogUserErrorMessage($"Upload document failed - {error_message}");
                    return ActionResult.Error;
                }

                context.Logger.LogInformation($"Uploaded as record {record_info.Number}");
                // The references come from the revised or newly created record, using its number
                // and URI.
                SettingsUtil.PopulateDocumentReferences(record_info.Number, record_info.Uri, client, document_references);
                return ActionResult.Success;
            });
        }

        /// <summary>
        /// Maps user field types onto upload type names. Number and BigNumber both become INTEGER,
        /// Text and Xml both become TEXT, and Object becomes LOCATION. Any other value, including
        /// members added later, falls back to STRING.
        /// </summary>
        private static string TypeName(UserFieldTypes type) => type switch
        {
            UserFieldTypes.Number or UserFieldTypes.BigNumber => UploadFieldTypeNames.INTEGER,
            UserFieldTypes.Boolean => UploadFieldTypeNames.BOOLEAN,
            UserFieldTypes.Date => UploadFieldTypeNames.DATE,
            UserFieldTypes.DateTime => UploadFieldTypeNames.DATE_TIME,
            UserFieldTypes.Decimal => UploadFieldTypeNames.DECIMAL,
            UserFieldTypes.Currency => UploadFieldTypeNames.CURRENCY,
            UserFieldTypes.Text or UserFieldTypes.Xml => UploadFieldTypeNames.TEXT,
            UserFieldTypes.Object => UploadFieldTypeNames.LOCATION,
            _ => UploadFieldTypeNames.STRING
        };

        /// <summary>
        /// Wraps one client operation. The action string only labels the user message if the call
        /// throws.
        /// </summary>
        private ActionResult WithClient(IContext context, ISettings connection_settings, string action, Func<IRecordsManagerClient, ActionResult> call)
        {
            // If the connection fails, no connection was taken, so nothing is released and the
            // call never runs.
            if (!_connector.GetConnection(context, connection_settings, out var connection, out var error_message))
            {
                context.LogUserErrorMessage($"Connect failed - {error_message}");
                return ActionResult.Error;
            }

            try
            {
                return call(connection.ClientProxy);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log as a warning, while the user sees only the
                // action name and the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"{action} failed - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // The finally block runs after both the returned result and the caught exception,
                // so a connection is never kept once a call has run.
                _connector.ReleaseConnection(context, connection);
            }
        }
    }
}
