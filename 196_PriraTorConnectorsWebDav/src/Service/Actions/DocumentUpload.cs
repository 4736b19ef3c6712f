/*
 * Implements the connector's upload action: it declares the fields a user can map, then turns the
 * mapped values into a target folder, a file name and WebDAV properties and passes them to
 * WebDavClient.UploadFile. The four DAV: fields become D:-prefixed properties, and any other field
 * that is not ignored is sent as a property under its own name after conversion by its selected
 * type. A successful upload records the resulting document URI as a document reference, while
 * every failure is reported as a Failure ActionResult rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client.Annotations;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;

namespace PriraTor.Connectors.WebDav.Service.Actions
{
    /// <summary>
    /// Provides the extension methods for the 'Document Upload' functionality of the PriraTor Connector
    /// </summary>
    /// <seealso cref="PriraTor.Connectors.Sdk.Service.Actions.IUpload" />
    class DocumentUpload : IUpload
    {
        // The names of the built-in upload fields
        private static readonly string[] FIELD_NAMES =
        {
            "Collection Path",
            "Name",
            "DAV:author",
            "DAV:description",
            "DAV:displayname",
            "DAV:ishidden"
        };

        // The available field types
        private static readonly string[] FIELD_TYPES =
        {
            "String",
            "Boolean",
            "DateTime"
        };

        /// <summary>
        /// Type list passed for each built-in field.
        /// </summary>
        private static readonly string[] SYSTEM_FIELD_TYPES = new string[] { "String" };
        
        /// <summary>
        /// These constants repeat the entries of FIELD_NAMES and FIELD_TYPES: the arrays drive the
        /// custom-field filter and the type list, and the constants drive single lookups and switch
        /// cases, so renaming a field means changing both.
        /// </summary>
        private const string FIELD_NAME_COLLECTION_PATH = "Collection Path";

        private const string FIELD_NAME_NAME = "Name";

        private const string FIELD_NAME_AUTHOR = "DAV:author";

        private const string FIELD_NAME_DESCRIPTION = "DAV:description";

        private const string FIELD_NAME_DISPLAYNAME = "DAV:displayname";

        private const string FIELD_NAME_ISHIDDEN = "DAV:ishidden";

        private const string FIELD_TYPE_STRING = "String";

        private const string FIELD_TYPE_BOOLEAN = "Boolean";

        private const string FIELD_TYPE_DATE_TIME = "DateTime";

        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Adds no upload settings and returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// Declares the built-in fields; because arbitrary names are also allowed, any extra field
        /// a user maps becomes a custom WebDAV property at upload time.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AddField(FIELD_NAME_NAME, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, maxLength: 255, valueMaxLength: 255, valueRequiredType: ValueRequiredTypes.OptionalWithPrompt);
            // Collection Path is the only field marked Required; UploadDocumentAsync still checks
            // for an empty value.
            upload_field_set.AddField(FIELD_NAME_COLLECTION_PATH, "", true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, valueRequiredType: ValueRequiredTypes.Required);
            upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, maxLength: 255, valueMaxLength: 255, valueRequiredType: ValueRequiredTypes.OptionalWithPrompt);
            upload_field_set.AddField(FIELD_NAME_DESCRIPTION, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, maxLength: 255, valueMaxLength: 255, valueRequiredType: ValueRequiredTypes.OptionalWithPrompt);
            upload_field_set.AddField(FIELD_NAME_DISPLAYNAME, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, maxLength: 255, valueMaxLength: 255, valueRequiredType: ValueRequiredTypes.OptionalWithPrompt);
            upload_field_set.AddField(FIELD_NAME_ISHIDDEN, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_BOOLEAN, valueRequiredType: ValueRequiredTypes.OptionalWithPrompt);

            return Task.FromResult(new ActionResult());
        }

        /// <summary>
        /// No custom fields are added.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(new ActionResult());
        }
        
        /// <summary>
        /// Returns null for an ignored field so callers can tell "not mapped" from "empty"; a
        /// mapped field with no value returns default_value, which is "" unless given. Null
        /// suppresses a property downstream, while "" still sends it with an empty value.
        /// </summary>
        private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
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
            string is_hidden_str = GetFieldValue(action_field_set, FIELD_NAME_ISHIDDEN);
            if (is_hidden_str != null)
            {
                // Only a leading uppercase Y, 1 or T counts as true: "Yes", "1" and "True" give
                // true, while "no", "false" and an empty value give false. An ignored field leaves
                // is_hidden null, so no ishidden property is sent.
                is_hidden = is_hidden_str.StartsWith("Y") || is_hidden_str.StartsWith("1") || is_hidden_str.StartsWith("T");
            }

            DocumentUploadFields document_upload_fields = new DocumentUploadFields()
            {
                CollectionPath = GetFieldValue(action_field_set, FIELD_NAME_COLLECTION_PATH),
                Name = GetFieldValue(action_field_set, FIELD_NAME_NAME),
                Author = GetFieldValue(action_field_set, FIELD_NAME_AUTHOR),
                Description = GetFieldValue(action_field_set, FIELD_NAME_DESCRIPTION),
                DisplayName = GetFieldValue(action_field_set, FIELD_NAME_DISPLAYNAME),
                IsHidden = is_hidden
            };

            return document_upload_fields;
        }

        /// <summary>
        /// Builds the PROPPATCH list: each built-in DAV field that is not null becomes a
        /// D:-prefixed property, because UpdateDocumentProperties declares D for the DAV:
        /// namespace, and the custom properties follow. IsHidden is sent as "1" or "0", the same
        /// text ExtractNodeInfo reads back.
        /// </summary>
        private static List<Models.PropValue> LoadUploadProps(DocumentUploadFields document_upload_fields, List<Models.PropValue> other_props = null)
        {
            var upload_props = new List<Models.PropValue>();

            if (document_upload_fields.DisplayName != null)
            {
                upload_props.Add(new Models.PropValue("D:displayname", document_upload_fields.DisplayName));
            }

            if (document_upload_fields.Description != null)
            {
                upload_props.Add(new Models.PropValue("D:description", document_upload_fields.Description));
            }

            if (document_upload_fields.Author != null)
            {
                upload_props.Add(new Models.PropValue("D:author", document_upload_fields.Author));
            }

            if (document_upload_fields.IsHidden != null)
            {
                upload_props.Add(new Models.PropValue("D:ishidden", document_upload_fields.IsHidden.Value ? "1" : "0"));
            }

            if (other_props != null)
            {
                upload_props.AddRange(other_props);
            }

            return upload_props;
        }

        /// <summary>
        /// Picks every field that is neither built-in nor ignored and converts it; OfType drops the
        /// null that ConvertFieldToProp returns for an unparseable date, so such a field is skipped
        /// without error.
        /// </summary>
        private static List<Models.PropValue> ConvertFieldToProps(IFieldSet action_field_set)
        {
            var props = action_field_set.Fields.Where(x => !FIELD_NAMES.Contains(x.Name) && !x.IsIgnored).Select(ConvertFieldToProp).OfType<Models.PropValue>().ToList() ?? new List<Models.PropValue>();

            return props;
        }

        /// <summary>
        /// Converts one custom field's text according to its selected type.
        /// </summary>
        private static Models.PropValue ConvertFieldToProp(ITargetField field)
        {
            string value = null;
            switch (field.SelectedType)
            {
                case FIELD_TYPE_BOOLEAN:
                    // Boolean uses the same leading-character rule as ishidden and always yields
                    // "1" or "0".
                    value = (field.Value.StartsWith("Y") || field.Value.StartsWith("T") || field.Value.StartsWith("1")) ? "1" : "0";
                    break;
                case FIELD_TYPE_DATE_TIME:
                    // Parsing uses the current culture; the value is rewritten as year-month-day
                    // and 24-hour hours:minutes:seconds, and unparseable text leaves value null.
                    if (DateTime.TryParse(field.Value, out DateTime date_time_value))
                    {
                        value = date_time_value.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    break;
                // String and any other type pass the text through unchanged.
                default:
                    value = field.Value;
                    break;
            }

            if (value != null)
            {
                // The field name is used unchanged as the XML element name in the PROPPATCH body.
                return new Models.PropValue(field.Name, value);
            }

            return null;
        }

        /// <summary>
        /// Runs synchronously and returns completed tasks. It reads fields and builds properties,
        /// derives the file name, creates a client, resolves the folder and uploads; the document
        /// reference is added only after UploadFile succeeds.
        /// </summary>
        public Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var fields = LoadFields(upload_field_set);
                var other_props = ConvertFieldToProps(upload_field_set);
                var props = LoadUploadProps(fields, other_props);

                var extension = Path.GetExtension(document_path);
                // The mapped Name takes the document's extension: Name "report" with document
                // "scan.pdf" gives "report.pdf", and a Name ending in ".txt" has it replaced. A
                // null or empty Name stays null or empty and is handled by the fallback below.
                var name = Path.ChangeExtension(fields.Name, extension);
                if(_connector.CreateClient(context.Logger, connection_settings, out WebDavClient client).Success == false)
                {
                    context.Logger.LogWarning("Error logging on");
                    return Task.FromResult(new ActionResult(StatusCodes.Failure, "Error logging on"));
                }
                // An empty path only logs a warning; the upload continues, and
                // GetFullRemotePath("") resolves it to the server root.
                if(string.IsNullOrEmpty(fields.CollectionPath))
                {
                    context.Logger.LogWarning("The collection path was not specified");
                }
                if (string.IsNullOrEmpty(name))
                {
                    // Falls back to the local document's own file name.
                    name = Path.GetFileName(document_path);
                }
                // Turns the relative collection path into the full path that UploadFile expects:
                // "/docs" becomes Server + "/docs".
                var remote_path = client.GetFullRemotePath(fields.CollectionPath);
                context.Logger.LogInformation("Attempting to upload document to path: " + remote_path);
                var upload_result = client.UploadFile(document_path, remote_path, name, props);
                if (upload_result.Success)
                {
                    var uri = upload_result.Value;
                    context.Logger.LogInformation("Successfully uploaded file to WebDAV Server");
                    context.Logger.LogDebug($"Adding document reference: DocumentId={uri}");
                    // The URI returned by UploadFile is passed as all three value arguments of the
                    // DOCID reference.
                    document_references.Add("DOCID", "Document ID", uri, uri, uri);
                    return Task.FromResult(new ActionResult());
                }
                else
                {
                    // UploadFile's own message is appended so that the cause reaches the action
                    // result.
                    return Task.FromResult(new ActionResult(StatusCodes.Failure, "Unable to save document to WebDAV Server! - " + upload_result.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                // Anything thrown outside UploadFile's own handling, such as while reading fields,
                // becomes a Failure result carrying the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                var action_result = new ActionResult(StatusCodes.Failure, ex.Message);

                return Task.FromResult(action_result);
            }
        }
    }
}
