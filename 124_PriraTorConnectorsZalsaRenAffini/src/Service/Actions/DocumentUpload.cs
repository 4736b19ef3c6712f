/*
 * Uploads a local file to a document system through an AffinityClient that the shared Connector
 * builds. Fields are defined in two stages: GetBuiltinUploadFieldsAsync declares a fixed set of
 * built-in fields, then GetCustomUploadFieldsAsync reads the chosen profile's definition from the
 * target and adds its extra fields as custom fields. At upload time, LoadSettings and LoadFields
 * turn the settings and field values into typed data. BuildCreateDocumentRequest maps that data
 * onto a CreateDocumentRequest, which UploadDocumentAsync sends along with the file path. Both
 * async actions create a new client on each call and catch every exception, returning an
 * ActionResult status code.
 */
using System.Collections.Generic;
using System.IO;

using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Apis;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions
{
    /// <summary>
    /// Holds no per-call state beyond the Connector, so each action method rebuilds its settings
    /// and client from its own arguments.
    /// </summary>
    public class DocumentUpload : IUpload
    {
        #region Data Types  

        /// <summary>
        /// Lowercase names of profile fields that the built-in fields already cover. Only the
        /// incoming name is lowercased before the lookup, so entries here must stay lowercase. For
        /// example, a profile field "FileId" becomes "fileid" and is not offered as a custom field.
        /// </summary>
        private static readonly HashSet<string> INBUILT_FIELD_NAMES = [
            "nprofile", "path", "dmfilenameinfo", "fileid", "search", "description", "emaildescr", "d_create",
            "d_mailed", "auth", "operator", "clinet", "sender", "npreccategory", "dept", "branch", "dmfolder"
        ];

        /// <summary>
        /// These single-entry arrays limit each built-in field to one type, so a user cannot retype
        /// it.
        /// </summary>
        private static readonly string[] STRING_FIELD_TYPES = ["String"];
        private static readonly string[] DATE_FIELD_TYPES = ["Date"];

        private static readonly string[] NUMBER_FIELD_TYPES = ["Integer"];
        /// <summary>
        /// Lists the types allowed for the whole field set and for every custom field. These are
        /// the same four types MapCustomDocumentFieldTypes can return.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = ["String", "Date", "Integer", "Boolean"];

        #endregion

        #region Fields

        /// <summary>
        /// These display names both declare the built-in fields and key the BuiltinFields lookups
        /// in LoadFields. Renaming one changes both places together.
        /// </summary>
        private const string PROFILE = "Profile";
        private const string DOCUMENT_NAME = "Document Name";
        private const string MATTER_ID = "Matter Id";
        private const string PHONEBOOK = "PhoneBook";
        private const string DESCRIPTION = "Description";
        private const string EMAIL_DESCRIPTION = "Email Description";
        private const string DATE_CREATED = "Date Created";
        private const string DATE_MAILED = "Date Mailed";
        private const string AUTHOR = "Author";
        private const string OPERATOR = "Operator";
        private const string SHOW_ON_CLIENT_PORTAL = "Show on Client Portal";
        private const string SENDER = "Sender";
        private const string PRECEDENT_CATEGORY = "Precedent Category";
        private const string DEPARTMENT = "Department";
        private const string BRANCH = "Branch";
        private const string FOLDERS = "Folders";

        /// <summary>
        /// Each of these names has to appear in the matching type array above, because it is passed
        /// as a field's default type.
        /// </summary>
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_INTEGER = "Integer";

        /// <summary>
        /// Settings key under which SettingDefinitions stores the value and LoadSettings reads it
        /// back.
        /// </summary>
        private const string MAX_RESULTS = "MaxResults";

        #endregion

        /// <summary>
        /// Supplies CreateClient, which each action calls to get an AffinityClient and a status
        /// code.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the single numeric-only "Max Results" text setting with a default of "200". It
        /// always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            _ = upload_settings.AddTextSetting(MAX_RESULTS,
                "Max Results",
                "Specify the maximum number of results that search can return",
                TextBoxValidations.NumericOnly,
                "200");

            return true;
        }

        private static DocumentUploadSettings LoadSettings(ISettings action_settings)
        {
            // The fallback of 200 passed to ValueAsInt32 matches the default declared in
            // SettingDefinitions. MaxResults is later handed to CreateClient.
            return new()
            {
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
            };
        }


        /// <summary>
        /// Only declares fields and never contacts the target, so it returns an already-completed
        /// task.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

            // Documemt Details
            upload_field_set.AddField(PROFILE, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: NUMBER_FIELD_TYPES, defaultFieldType: FIELD_TYPE_INTEGER);
            // In every call here, the third positional argument is true when the field is
            // RequiredAtImport and false when it is NotRequired.
            upload_field_set.AddField(DOCUMENT_NAME, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(MATTER_ID, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(PHONEBOOK, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(DESCRIPTION, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(EMAIL_DESCRIPTION, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            // Date fields accept only the Date type. LoadFields parses their values with
            // DateTime.TryParse.
            upload_field_set.AddField(DATE_CREATED, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: DATE_FIELD_TYPES, defaultFieldType: FIELD_TYPE_DATE);
            upload_field_set.AddField(DATE_MAILED, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: DATE_FIELD_TYPES, defaultFieldType: FIELD_TYPE_DATE);
            upload_field_set.AddField(AUTHOR, "", true, isRequired: ValueRequiredTypes.RequiredAtImport, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(OPERATOR, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            // Declared as a string. BuildCreateDocumentRequest copies it into the request's Clinet
            // property.
            upload_field_set.AddField(SHOW_ON_CLIENT_PORTAL, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(SENDER, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(PRECEDENT_CATEGORY, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(DEPARTMENT, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            upload_field_set.AddField(BRANCH, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);
            // Mapped to DmFolder in BuildCreateDocumentRequest.
            upload_field_set.AddField(FOLDERS, "", false, isRequired: ValueRequiredTypes.NotRequired, availableFieldTypes: STRING_FIELD_TYPES, defaultFieldType: FIELD_TYPE_STRING);

            return Task.FromResult(new ActionResult(StatusCodes.OperationCompleted));
        }

        /// <summary>
        /// Adds the custom fields defined on the document profile that the user selected in the
        /// Profile field. To do this it needs a client and the Profile value from the current field
        /// set.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(upload_settings);

                // CreateClient
                var statusCode = _connector.CreateClient(context, connection_settings, out AffinityClient aff_client, out string statusMessage, settings.MaxResults);
                // If client creation fails, its own code and message are returned and no request
                // reaches the target.
                if (statusCode != StatusCodes.OperationCompleted)
                    return new ActionResult(statusCode, statusMessage);

                // Determine n_profile
                if (current_field_set.Fields?.Contains(PROFILE) == true && !current_field_set.Fields[PROFILE].IsIgnored)
                {
                    // Get custom document profiles for target system.  
                    var n_profile = current_field_set.Fields[PROFILE].Value;
                    // The lookup can return several profiles, so the result is filtered again
                    // below.
                    var listDocumentProfilesResult = await aff_client.ReadDocumentProfileAsync(n_profile).ConfigureAwait(false);
                    // Continues only when the call succeeded and returned at least one profile.
                    if (listDocumentProfilesResult.Success && listDocumentProfilesResult.Value?.Any() == true)
                    {
                        // Picks the profile whose Nprofile equals the chosen value. If none
                        // matches, execution falls through to RequestForInvalidObject.
                        var document_profile = listDocumentProfilesResult.Value.Where(x => x.Nprofile == n_profile).FirstOrDefault();

                        if (document_profile != null)
                        {
                            // Process fields
                            foreach (DocumentProfileField? field in document_profile.Fields)
                            {
                                // Lowercases the name so that inbuilt fields are skipped
                                // regardless of how the target capitalises them.
                                if (!INBUILT_FIELD_NAMES.Contains(field.Name.ToLowerInvariant()))
                                {
                                    // Turns the profile's field definition into a type, a maximum
                                    // length and a required flag.
                                    var (type, length, required) = MapCustomDocumentFieldTypes(field);

                                    // A custom field may take any of the four types. The mapped
                                    // type is only the default, and the length and required flag
                                    // come from the profile.
                                    custom_fields.AddField(field.Name, "", false, availableFieldTypes: CUSTOM_FIELD_TYPES, defaultFieldType: type, length, isRequired: required);
                                    context.Logger.LogInformation($"Added custom field: {field.Description}");
                                }
                            }

                            // Returns success once the matching profile is found, even when every
                            // one of its fields was inbuilt and nothing was added.
                            return new ActionResult(StatusCodes.OperationCompleted);
                        }
                    }
                }
                // Reached when Profile is absent or ignored, or when the lookup failed, came back
                // empty or held no matching profile.
                return new ActionResult(StatusCodes.RequestForInvalidObject);
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown during client creation, is logged and
                // reported as ConnectionError with its message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.ConnectionError, ex.Message);
            }
        }

        /// <summary>
        /// Builds the typed upload data from the field set. It passes null as the default so that
        /// empty built-in values become null rather than empty strings.
        /// </summary>
        private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
        {
            var n_profile_val = GetBuiltinFieldsValue(PROFILE, action_field_set, null);
            int? n_profile = null;
            // Profile becomes an int only if it parses, so "12" gives 12, while "abc" or a missing
            // value gives null.
            if (int.TryParse(n_profile_val, out int result))
            {
                n_profile = result;
            }

            var date_created_val = GetBuiltinFieldsValue(DATE_CREATED, action_field_set, null);
            DateTime? date_created = null;
            // Parses with the current culture. A value that fails to parse leaves null instead of
            // failing the upload.
            if (DateTime.TryParse(date_created_val, out DateTime result2))
            {
                date_created = result2;
            }

            var date_mailed_val = GetBuiltinFieldsValue(DATE_MAILED, action_field_set, null);
            DateTime? date_mailed = null;
            if (DateTime.TryParse(date_mailed_val, out DateTime result3))
            {
                date_mailed = result3;
            }

            var customFields = new Dictionary<string, string>();

            // Custom fields may be null or empty, and in that case the dictionary stays empty.
            if (action_field_set?.CustomFields?.Any() == true)
            {
                foreach (var field in action_field_set.CustomFields)
                {
                    if (!field.IsIgnored)
                    {
                        // Ignored custom fields are left out. A duplicate name would make Add
                        // throw, and UploadDocumentAsync's general catch turns that into a
                        // ConnectionError result.
                        customFields.Add(field.Name, field.Value);
                    }
                }
            }

            return new DocumentUploadFields()
            {
                DocumentName = GetBuiltinFieldsValue(DOCUMENT_NAME, action_field_set, null),
                MatterId = GetBuiltinFieldsValue(MATTER_ID, action_field_set, null),
                PhoneBook = GetBuiltinFieldsValue(PHONEBOOK, action_field_set, null),
                Description = GetBuiltinFieldsValue(DESCRIPTION, action_field_set, null),
                EmailDescription = GetBuiltinFieldsValue(EMAIL_DESCRIPTION, action_field_set, null),
                Author = GetBuiltinFieldsValue(AUTHOR, action_field_set, null),
                Operator = GetBuiltinFieldsValue(OPERATOR, action_field_set, null),
                Profile = n_profile,
                DateCreated = date_created,
                DateMailed = date_mailed,
                CustomFields = customFields,
                ShowOnClientPortal = GetBuiltinFieldsValue(SHOW_ON_CLIENT_PORTAL, action_field_set, null),
                Sender = GetBuiltinFieldsValue(SENDER, action_field_set, null),
                PrecedentCategory = GetBuiltinFieldsValue(PRECEDENT_CATEGORY, action_field_set, null),
                Department = GetBuiltinFieldsValue(DEPARTMENT, action_field_set, null),
                Branch = GetBuiltinFieldsValue(BRANCH, action_field_set, null),
                Folders = GetBuiltinFieldsValue(FOLDERS, action_field_set, null),
            };
        }

        /// <summary>
        /// Indexes BuiltinFields by the display name and replaces a null or empty value with
        /// default_value. That default is "" unless the caller supplies one.
        /// </summary>
        static string GetBuiltinFieldsValue(string field_name, IFieldSet action_field_set, string default_value = "")
        {
            var value = action_field_set.BuiltinFields[field_name].Value;
            if (string.IsNullOrEmpty(value))
                value = default_value;
            return value;
        }

        private static CreateDocumentRequest BuildCreateDocumentRequest(DocumentUploadFields document_upload_fields, string filename_extension)
        {
            // Appends the source file's extension to the name, so "Letter" plus ".pdf" gives
            // "Letter.pdf". A null name yields just ".pdf", because C# concatenation treats null
            // as empty.
            var doc_name = document_upload_fields.DocumentName + filename_extension;
            return new CreateDocumentRequest()
            {
                Profile = document_upload_fields.Profile,
                Path = doc_name,
                DmFilenameInfo = doc_name,
                MatterId = document_upload_fields.MatterId,
                ClientPhonebookSearchkey = document_upload_fields.PhoneBook,
                Description = document_upload_fields.Description,
                EmailDescription = document_upload_fields.EmailDescription,
                DateCreated = document_upload_fields.DateCreated,
                DateMailed = document_upload_fields.DateMailed,
                Author = document_upload_fields.Author,
                Operator = document_upload_fields.Operator,
                Clinet = document_upload_fields.ShowOnClientPortal,
                Sender = document_upload_fields.Sender,
                PrecedentCategory = document_upload_fields.PrecedentCategory,
                Department = document_upload_fields.Department,
                Branch = document_upload_fields.Branch,
                DmFolder = document_upload_fields.Folders,
                CustomFields = document_upload_fields.CustomFields
            };
        }

        /// <summary>
        /// Runs a single upload: create the client, load the fields, build the request, then send
        /// it together with the file path. It returns a status instead of throwing.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                // Settings are loaded first because MaxResults is needed to create the client.
                var settings = LoadSettings(upload_settings);

                // Create Client
                var statusCode = _connector.CreateClient(context, connection_settings, out AffinityClient aff_client, out string statusMessage, settings.MaxResults);
                // Stops before reading any fields if no client could be created.
                if (statusCode != StatusCodes.OperationCompleted)
                    return new ActionResult(statusCode, statusMessage);

                // Load Fields
                var document_upload_fields = LoadFields(upload_field_set);

                // Create DocumentProfileData request
                var extension = Path.GetExtension(document_path);
                // Path.GetExtension includes the leading dot and returns "" for a path without an
                // extension.
                var docProfileData = BuildCreateDocumentRequest(document_upload_fields, extension);

                // Upload.
                ClientResult<CreateDocumentResponse> uploadResult = await aff_client.CreateDocumentAsync(docProfileData, document_path).ConfigureAwait(false);
                // Only a non-null result with Success set to true counts as completed.
                if (uploadResult?.Success == true)
                {
                    return new ActionResult(StatusCodes.OperationCompleted);
                }
                else
                {
                    // Logs the target's error message and passes it back with ConnectionError.
                    context.Logger.LogWarning(uploadResult.ErrorMessage);
                    return new ActionResult(StatusCodes.ConnectionError, uploadResult.ErrorMessage);
                }
            }
            catch (ApiException aex)
            {
                // An ApiException gets its status code from GetServiceStatusCode rather than a
                // fixed ConnectionError.
                context.Logger.LogWarning(aex, aex.ToString());
                return new ActionResult(aex.GetServiceStatusCode(), new List<string>() { aex.Message });
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // Any other exception is reported as ConnectionError, with its message prefixed by
                // the method name.
                return new ActionResult(StatusCodes.ConnectionError, $"UploadDocumentAsync Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Maps a profile field to a field type, a length and a required flag. For example, Type
        /// "Num", MaxLength "10" and Mandatory "Y" give ("Integer", 10, RequiredAtImport).
        /// </summary>
        internal static (string type, int length, ValueRequiredTypes required) MapCustomDocumentFieldTypes(DocumentProfileField field)
        {
            // A missing or non-numeric MaxLength gives a length of 0.
            if (!int.TryParse(field.MaxLength, out int length))
                length = 0;

            // Only an exact "Y" marks the field required, so "y" or "N" both give NotRequired.
            var required = field.Mandatory == "Y" ? ValueRequiredTypes.RequiredAtImport : ValueRequiredTypes.NotRequired;

            // Lowercases the type before matching, so "Checkbox" and "CHECKBOX" map the same way.
            switch (field.Type.ToLowerInvariant())
            {
                // Checkbox fields become Boolean, the only type in this switch that maps to it.
                case "checkbox":
                    return (type: FIELD_TYPE_BOOLEAN, length, required);
                case "custom":
                    return (type: FIELD_TYPE_STRING, length, required);
                case "date":
                    return (type: FIELD_TYPE_DATE, length, required);
                case "num":
                    return (type: FIELD_TYPE_INTEGER, length, required);
                case "text":
                    return (type: FIELD_TYPE_STRING, length, required);
                // Any type not listed above, such as a new kind the target adds later, becomes
                // String.
                default:
                    // Default to string for unknown types
                    return (type: FIELD_TYPE_STRING, length, required);
            }
        }
    }
}
