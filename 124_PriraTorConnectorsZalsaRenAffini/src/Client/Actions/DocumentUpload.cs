/*
 * Defines the upload action's dialog setting, built-in fields and profile-driven custom fields,
 * and uploads a file as a new document built from those field values. SettingDefinitions and
 * LoadSettings share the MaxResults key. GetBuiltinUploadFields declares the fixed fields that
 * LoadFields later reads back by the same display names. GetCustomUploadFieldsAsync takes the
 * Profile value, fetches that document profile, and adds its fields that no built-in already
 * covers. UploadDocumentAsync turns the field set into a CreateDocumentRequest and sends it with
 * the file. The only state kept between calls is the connector, so each public method creates its
 * own client first.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Parameters;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static PriraTor.Connectors.Sdk.Extensions.IFieldObjectDisplayExtensions;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions
{
    /// <summary>
    /// Document Upload Action Implementation.
    /// </summary>
    public class DocumentUpload : IAsyncUploadDocument
    {
        #region Private Constants

        /// <summary>
        /// Display names of the built-in upload fields. The same constant is used to declare a
        /// field and to read its value back in LoadFields, so changing one string changes both the
        /// dialog label and the lookup key.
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
        /// Field type names handed to the field set. GetProfileFieldType maps each profile field
        /// type onto one of these four.
        /// </summary>
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_INTEGER = "Integer";

        /// <summary>
        /// Key of the only action setting. SettingDefinitions declares it and LoadSettings reads
        /// it.
        /// </summary>
        private const string MAX_RESULTS = "MaxResults";

        /// <summary>
        /// Lower-case names of profile fields that the built-in fields already cover.
        /// GetCustomUploadFieldsAsync lower-cases each profile field name with ToLowerInvariant
        /// before testing it here. The set compares case-sensitively, so an entry written with
        /// capitals would never match. For example, "Description" becomes "description" and is
        /// skipped, while "Matter Ref" becomes "matter ref" and is added as a custom field.
        /// </summary>
        private static readonly HashSet<string> INBUILT_FIELD_NAMES =
        [
            "nprofile",
            "path",
            "dmfilenameinfo",
            "fileid",
            "search",
            "description",
            "emaildescr",
            "d_create",
            "d_mailed",
            "auth",
            "operator",
            "clinet",
            "sender",
            "npreccategory",
            "dept",
            "branch",
            "dmfolder"
        ];

        /// <summary>
        /// Single-type lists passed as the allowed types of built-in fields, so each of those
        /// fields stays fixed to one type.
        /// </summary>
        private static readonly string[] STRING_FIELD_TYPES =
        [
            FIELD_TYPE_STRING,
        ];

        private static readonly string[] DATE_FIELD_TYPES =
        [
            FIELD_TYPE_DATE,
        ];

        private static readonly string[] NUMBER_FIELD_TYPES =
        [
            FIELD_TYPE_INTEGER,
        ];

        /// <summary>
        /// All four types. This list becomes AvailableFieldTypes and is the allowed list for every
        /// custom field, while the field's default type comes from GetProfileFieldType.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES =
        [
            FIELD_TYPE_STRING,
            FIELD_TYPE_DATE,
            FIELD_TYPE_INTEGER,
            FIELD_TYPE_BOOLEAN,
        ];

        #endregion

        #region Private Fields
        /// <summary>
        /// Used by every public method to create a fresh client. No client is held between calls.
        /// </summary>
        private readonly Connector _connector;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connector">Connector</param>
        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }
        #endregion

        #region IAsyncUploadDocument Members

        /// <summary>
        /// Called when the Upload dialog is displayed.
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="setting_definitions">Setting Definition to add settings to.</param>
        /// <returns>True if contents of dialog is valid.</returns>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The default text "200" matches the fallback that LoadSettings passes, and
            // RequiredInteger validation makes the dialog insist on an integer.
            setting_definitions.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", ConnectorTextBoxValidations.RequiredInteger, "200");

            return true;
        }

        private static DocumentUploadSettings LoadSettings(ISettings action_settings)
        {
            // 200 is passed to ValueAsInt32 as the default, the same figure the dialog shows by
            // default.
            var settings = new DocumentUploadSettings
            {
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
            };

            return settings;
        }

        /// <summary>
        /// Returns the inbuilt upload fields.
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="connection_settings">Connection ISettings</param>
        /// <param name="upload_settings">Upload ISettings</param>
        /// <param name="upload_field_set">IFieldSetDefinition to be populated with Upload fields.</param> 
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Field types the user may pick for fields beyond the built-in ones.
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

            // Profile is the only built-in field declared as an integer. Its value drives both the
            // custom field lookup and the profile browse.
            upload_field_set.AddField(PROFILE, "", true, NUMBER_FIELD_TYPES, FIELD_TYPE_INTEGER, 0, 0, ValueRequiredTypes.Required, true);
            upload_field_set.AddField(DOCUMENT_NAME, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
            upload_field_set.AddField(MATTER_ID, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
            upload_field_set.AddField(PHONEBOOK, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
            upload_field_set.AddField(DESCRIPTION, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
            // Fields declared with false and Optional are the ones that may be left blank. The
            // fields above rely on AddField's defaults for the remaining arguments.
            upload_field_set.AddField(EMAIL_DESCRIPTION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(DATE_CREATED, "", true, DATE_FIELD_TYPES, FIELD_TYPE_DATE);
            upload_field_set.AddField(DATE_MAILED, "", false, DATE_FIELD_TYPES, FIELD_TYPE_DATE, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(AUTHOR, "", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
            upload_field_set.AddField(OPERATOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(SHOW_ON_CLIENT_PORTAL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(SENDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(PRECEDENT_CATEGORY, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(DEPARTMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(BRANCH, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(FOLDERS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, required: ValueRequiredTypes.Optional);
            // Updated tells the caller that the field set has been filled in.
            return ActionResult.Updated;
        }

        /// <summary>
        /// Returns the custom upload fields.
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="connection_settings">Connection ISettings</param>
        /// <param name="upload_settings">Upload ISettings</param>
        /// <param name="current_field_set">Current fields</param>
        /// <param name="custom_fields">ICustomFieldSetDefinition to be populated with Upload fields.</param> 
        /// <param name="cancellation_token">Cancellation Token.</param>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(upload_settings);

                // The result cap comes from the action setting here, whereas the browse and upload
                // paths pass a fixed 200.
                if (!_connector.CreateClient(context, connection_settings, out var client, settings.MaxResults)) return ActionResult.Error;

                // Profile fields are fetched only when a Profile field exists and is not ignored.
                // The null-conditional check also covers a null Fields collection, which falls
                // through to OK.
                if (current_field_set.Fields?.Contains(PROFILE) == true && !current_field_set.Fields[PROFILE].IsIgnored)
                {
                    var n_profile = current_field_set.Fields[PROFILE].Value;

                    // The raw string entered in the Profile field is passed to the read, which
                    // returns a list that may hold several profiles.
                    var lst_doc_profiles = await client.ReadDocumentProfileAsync(n_profile).ConfigureAwait(false);

                    // A failed read or an empty list adds no fields and falls through to return
                    // OK.
                    if (lst_doc_profiles.Success && lst_doc_profiles.Value?.Any() == true)
                    {
                        // Keeps only the profile whose Nprofile equals the entered value. This is
                        // exact, case-sensitive string equality, so a value with extra spaces
                        // would find no match.
                        var sel_doc_profile = lst_doc_profiles.Value.Where(x => x.Nprofile == n_profile).FirstOrDefault();

                        if (sel_doc_profile != null)
                        {
                            foreach (var field in sel_doc_profile.Fields)
                            {
                                // Skips profile fields that duplicate a built-in field, so the
                                // same value is not asked for twice.
                                if (!INBUILT_FIELD_NAMES.Contains(field.Name.ToLowerInvariant()))
                                {
                                    // The profile field's type, length and mandatory flag become
                                    // the custom field's default type, maximum length and required
                                    // state.
                                    var (field_type, max_length, required) = GetProfileFieldType(field);

                                    // The profile field's Name becomes the custom field name, and
                                    // LoadFields later uses it as the key in the request's
                                    // CustomFields dictionary.
                                    custom_fields.AddField(field.Name, "", false,
                                        CUSTOM_FIELD_TYPES, field_type, max_length,
                                        required: required);

                                    context.Logger.LogInformation("Added custom field: " + field.Description);
                                }
                            }

                            // Updated is returned whenever a matching profile is found, even when
                            // all of its fields were built-in and none were added.
                            return ActionResult.Updated;
                        }
                    }
                }

                // Reached when there is no usable Profile value, when the read fails or returns
                // nothing, or when no profile matches.
                return ActionResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception is logged in full and reported to the user as a short message, and
                // the method returns Error instead of throwing.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Called when a file browse is requested on a upload field.
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="connection_settings">Connection ISettings</param>
        /// <param name="upload_settings">Upload ISettings</param>
        /// <param name="current_field_set">Current fields</param>
        /// <param name="field_name">The field require a value.</param>
        /// <param name="field_value">When the operation completes this value will be the value of the field.</param>
        /// <returns>Updated, Cancelled, Error, OK</returns>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // Browsing uses a fixed cap of 200 results rather than the MaxResults setting.
                if (!_connector.CreateClient(context, connection_settings, out var client, 200)) return ActionResult.Error;

                // Only the Profile field can be browsed. For any other field, OK is returned and
                // field_value is left as it was.
                if (field_name == PROFILE)
                {
                    // Opens a document-profile search form, and the rows the user selects come
                    // back through values.
                    var search = new Search(_connector, new SearchDocumentProfiles());
                    var result = search.ShowSearchForm(context, client, null, null, out IEnumerable<object> values);

                    if (result == ActionResult.Updated && values is not null && values.Any())
                    {
                        // The first selected row is taken as a DocumentProfile. Any other item
                        // type makes Cast throw, and the catch below handles that. A null Nprofile
                        // becomes an empty string.
                        field_value = values.Cast<DocumentProfile>().FirstOrDefault()?.Nprofile ?? "";
                    }

                    // The form's result is returned as it stands, so a cancelled search reaches
                    // the caller as the form reported it.
                    return result;
                }

                return ActionResult.OK;
            } 
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Turns the upload field set into a DocumentUploadFields. Every built-in value is read
        /// with a null default, so blank entries reach the request as null rather than as empty
        /// strings.
        /// </summary>
        private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
        {
            // A blank Profile comes back as null, TryParse fails, and profile stays null. For
            // example, "12" gives 12, while "abc" gives null instead of raising an error.
            var profile_str = GetBuiltinFieldsValue(PROFILE, action_field_set, null);

            int? profile = null;
            if (int.TryParse(profile_str, out var profile_int))
            {
                profile = profile_int;
            }


            var date_created_str = GetBuiltinFieldsValue(DATE_CREATED, action_field_set, null);

            DateTime? date_created = null;
            // DateTime.TryParse uses the current culture's formats. A value it cannot read leaves
            // the date null, so a bad date is dropped quietly rather than failing the upload.
            if (DateTime.TryParse(date_created_str, out var date_created_value))
            {
                date_created = date_created_value;
            }

            var date_mailed_str = GetBuiltinFieldsValue(DATE_MAILED, action_field_set, null);

            DateTime? date_mailed = null;
            if (DateTime.TryParse(date_mailed_str, out var date_mailed_value))
            {
                date_mailed = date_mailed_value;
            }

            var custom_fields = new Dictionary<string, string>();

            // CustomFields may be null or empty, in which case the request carries an empty
            // dictionary.
            if (action_field_set?.CustomFields?.Any() == true)
            {
                foreach (var field in action_field_set.CustomFields)
                {
                    // Ignored custom fields are left out so they never reach the request.
                    if (field.IsIgnored)
                        continue;

                    // Custom values are passed through as they are, with no null substitution.
                    // Dictionary.Add throws ArgumentException on a duplicate name, and the
                    // upload's catch handles it.
                    custom_fields.Add(field.Name, field.Value);
                }
            }


            var upload_fields = new DocumentUploadFields
            {
                DocumentName = GetBuiltinFieldsValue(DOCUMENT_NAME, action_field_set, null),
                MatterId = GetBuiltinFieldsValue(MATTER_ID, action_field_set, null),
                PhoneBook = GetBuiltinFieldsValue(PHONEBOOK, action_field_set, null),
                Description = GetBuiltinFieldsValue(DESCRIPTION, action_field_set, null),
                EmailDescription = GetBuiltinFieldsValue(EMAIL_DESCRIPTION, action_field_set, null),
                Author = GetBuiltinFieldsValue(AUTHOR, action_field_set, null),
                Operator = GetBuiltinFieldsValue(OPERATOR, action_field_set, null),
                Profile = profile,
                DateCreated = date_created,
                DateMailed = date_mailed,
                CustomFields = custom_fields,
                ShowOnClientPortal = GetBuiltinFieldsValue(SHOW_ON_CLIENT_PORTAL, action_field_set, null),
                Sender = GetBuiltinFieldsValue(SENDER, action_field_set, null),
                PrecedentCategory = GetBuiltinFieldsValue(PRECEDENT_CATEGORY, action_field_set, null),
                Department = GetBuiltinFieldsValue(DEPARTMENT, action_field_set, null),
                Branch = GetBuiltinFieldsValue(BRANCH, action_field_set, null),
                Folders = GetBuiltinFieldsValue(FOLDERS, action_field_set, null),
            };

            return upload_fields;
        }

        /// <summary>
        /// Looks up the built-in field by its display name and replaces a null or empty value with
        /// default_value. Every call in this class passes null.
        /// </summary>
        private static string GetBuiltinFieldsValue(string field_name, IFieldSet action_field_set, string default_value = "")
        {
            var value = action_field_set.BuiltinFields[field_name].Value;
            if (string.IsNullOrEmpty(value))
            {
                value = default_value;
            }
            return value;
        }

        private static CreateDocumentRequest BuildCreateDocumentRequest(DocumentUploadFields document_upload_fields, string filename_extension)
        {
            // The stored file name is the document name plus the source extension, for example
            // "Letter" + ".pdf" gives "Letter.pdf". A null DocumentName concatenates as empty,
            // giving just ".pdf".
            var filename = document_upload_fields.DocumentName + filename_extension;
            // The same file name fills both Path and DmFilenameInfo. Several dialog names map to
            // differently named request properties: PhoneBook to ClientPhonebookSearchkey,
            // ShowOnClientPortal to Clinet and Folders to DmFolder.
            var request = new CreateDocumentRequest
            {
                Profile = document_upload_fields.Profile,
                Path = filename,
                DmFilenameInfo = filename,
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

            return request;
        }


        /// <summary>
        /// Upload document using Async/Await
        /// </summary>
        /// <param name="context">IContext</param>
        /// <param name="connection_settings">Connection ISettings</param>
        /// <param name="upload_settings">Upload ISettings</param>
        /// <param name="upload_field_set">Upload fields</param>
        /// <param name="document_path">Document Path.</param>
        /// <param name="index_file_path">Index File Path.</param>
        /// <param name="document_references">IDocumentReferenceCollection to add document references to.</param>
        /// <param name="document_info">IDocumentInfo addition info about document.</param>
        /// <param name="cancellation_token">Cancellation Token.</param> 
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                // The upload creates its client with a fixed cap of 200, the same as browsing.
                if (!_connector.CreateClient(context, connection_settings, out var client, 200)) return ActionResult.Error;
                
                var document_upload_fields = LoadFields(upload_field_set);

                // Path.GetExtension returns the extension with its leading dot, such as ".pdf"
                // from "scan.pdf", or an empty string when there is none.
                var filename_extension = Path.GetExtension(document_path);

                var request = BuildCreateDocumentRequest(document_upload_fields, filename_extension);

                // Upload
                var response = await client.CreateDocumentAsync(request, document_path).ConfigureAwait(false);

                // Success must be exactly true. Otherwise the response's error message is written
                // to the log and shown to the user.
                if (response?.Success == true)
                {
                    return ActionResult.Updated;
                }
                else
                {
                    context.Logger.LogWarning(response.ErrorMessage);
                    context.LogUserErrorMessage(response.ErrorMessage);
                    return ActionResult.Error;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step are caught here, including parse, cast, duplicate-key
                // and client failures, and the user sees only the message text.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
        #endregion


        /// <summary>
        /// Maps a document profile field to an upload field type, maximum length and required
        /// state. A MaxLength that is not an integer becomes 0. Only a Mandatory value of exactly
        /// "Y" makes the field required, so "y" stays Optional. The type is matched
        /// case-insensitively, and any unknown type becomes String. For example, Type "NUM",
        /// MaxLength "10" and Mandatory "Y" give ("Integer", 10, Required).
        /// </summary>
        internal static (string field_type, int max_length, ValueRequiredTypes required) GetProfileFieldType(DocumentProfileField field)
        {
            if (!int.TryParse(field.MaxLength, out var max_length))
            {
                max_length = 0;
            }

            var required = field.Mandatory == "Y" ? ValueRequiredTypes.Required : ValueRequiredTypes.Optional;

            var x = field.Type.ToLowerInvariant() switch
            {
                "checkbox" => (field_type: FIELD_TYPE_BOOLEAN, max_length, required),
                "custom" => (field_type: FIELD_TYPE_STRING, max_length, required),
                "date" => (field_type: FIELD_TYPE_DATE, max_length, required),
                "num" => (field_type: FIELD_TYPE_INTEGER, max_length, required),
                "text" => (field_type: FIELD_TYPE_STRING, max_length, required),
                _ => (field_type: FIELD_TYPE_STRING, max_length, required),
            };

            return x;
        }
    }
}
