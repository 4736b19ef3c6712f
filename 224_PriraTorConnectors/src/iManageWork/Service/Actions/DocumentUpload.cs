// The service connector's upload (registered by Service/Connector.cs, which no file of this part held):
// 264's web-app upload (264_PriraTorConnectorsiManageWork/src/Actions/DocumentUpload.cs) on the service SDK.
using PriraTor.Connectors.iManageWork.Common;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Document = PriraTor.iManageWork.RestApi.Models.Document;
using UploadDocument = PriraTor.iManageWork.RestApi.Models.UploadDocument;
using Folder = PriraTor.iManageWork.RestApi.Models.Folder;
using SupervisedImport = PriraTor.iManageWork.RestApi.Models.SupervisedImport;
using SecurityTrustee = PriraTor.iManageWork.RestApi.Models.SecurityTrustee;
using SupervisedHistory = PriraTor.iManageWork.RestApi.Models.SupervisedHistory;

namespace PriraTor.Connectors.iManageWork.Service.Actions
{
    /// <summary>
    /// Class for handling a Document Upload
    /// </summary>
    class DocumentUpload : IUpload, IActionProvider
    {
        private const string CUSTOM_FIELD_PREFIX = "Custom";
        private const int MAX_WORKSITE_CUSTOM_FIELDS = 30;
        /// <summary>
        /// Built-in fields accept only strings, while custom fields also accept the other listed
        /// types.
        /// </summary>
        private static readonly string[] STRING_FIELD_TYPES = { FIELD_TYPE_STRING };  // Other field types aren't supported
        private static readonly string[] CUSTOM_FIELD_TYPES = { FIELD_TYPE_STRING, FIELD_TYPE_BOOLEAN, FIELD_TYPE_CURRENCY, FIELD_TYPE_DATE, FIELD_TYPE_NUMBER };

        // Builtin Field Names
        private const string FIELD_NAME_DESCRIPTION = "Description";
        private const string FIELD_NAME_AUTHOR = "Author";
        private const string FIELD_NAME_CLASS = "Class";
        private const string FIELD_NAME_COMMENTS = "Comments";
        private const string FIELD_NAME_DATABASE = "Database";
        private const string FIELD_NAME_DECLARE_AS_RECORD = "Declare As Record";
        private const string FIELD_NAME_FOLDER = "Folder";
        private const string FIELD_NAME_LOCATION = "Location";
        private const string FIELD_NAME_OPERATOR = "Operator";
        private const string FIELD_NAME_POPULATE_CLIENT_USING_MATTER = "Populate Client Using Matter";
        private const string FIELD_NAME_PRIVATE_SEARCH_FOLDER = "Private Search Folder";
        private const string FIELD_NAME_PUBLIC_SEARCH_FOLDER = "Public Search Folder";
        private const string FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION = "Parent Document New Version";
        private const string FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION = "Parent Document Replace Version";
        private const string FIELD_NAME_SECURITY_DEFAULT_VISIBILITY = "Security Default Visibility";
        private const string FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS = "Security Include External Users/Groups";
        private const string FIELD_NAME_SECURITY_INHERITED = "Security Inherited";
        private const string FIELD_NAME_SECURITY_USER_ACL = "Security User ACL";
        private const string FIELD_NAME_SECURITY_GROUP_ACL = "Security Group ACL";
        private const string FIELD_NAME_SHAREDAS = "SharedAs";
        private const string FIELD_NAME_SUBCLASS = "SubClass";
        private const string FIELD_NAME_SUB_FOLDER = "Sub Folder";
        private const string FIELD_NAME_WORKSPACE_TAB = "Workspace Tab";
        private const string FIELD_NAME_TYPE = "Type";
        private const string FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY = "Workspace By Custom Property";
        private const string FIELD_NAME_WORKSPACE_BY_DESCRIPTION = "Workspace By Description";
        private const string FIELD_NAME_WORKSPACE_BY_NAME = "Workspace By Name";
        private const string FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT = "Copy Profile From Document";
        private const string FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT = "Copy Security From Document";

        // Built-in Field Types
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_CURRENCY = "Currency";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_NUMBER = "Number";

        // Setting Ids
        private const string PARAM_ID_CLIENT_ATTRIBUTE = "ClientAttribute";
        private const string PARAM_ID_MATTER_ATTRIBUTE = "MatterAttribute";
        private const string PARAM_ID_CREATE_MISSING_FOLDERS = "CreateMissingFolders";
        private const string PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD = "BypassDocumentUpload";
        private const string AUTO_SEARCH = "AutoSearch";
        private const string MAX_RESULTS = "MaxResults";
        private const string SUPERVISED_IMPORT_MODE = "SupervisedImportMode";

        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // The setting ids here must match the keys read in LoadSettings.
            upload_settings.AddTextSetting(PARAM_ID_CLIENT_ATTRIBUTE, "Client Attribute", "The WorkSite Client Attribute. Default is 1", TextBoxValidations.Numeric, "1");
            upload_settings.AddTextSetting(PARAM_ID_MATTER_ATTRIBUTE, "Matter Attribute", "The WorkSite Matter Attribute. Default is 2", TextBoxValidations.Numeric, "2");
            upload_settings.AddCheckBoxSetting(PARAM_ID_CREATE_MISSING_FOLDERS, "Create Missing Folders", "Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing", "true", "false", false);
            upload_settings.AddCheckBoxSetting(PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD, "Bypass Document Upload", "Set this option to not upload the document. This option is intended for chaining together Uploads for creating sub folders", "true", "false", false);
            upload_settings.AddCheckBoxSetting(AUTO_SEARCH, "Auto Search", "Check this option to automatically run a search when this field is browsed", "true", "false", true);
            upload_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Numeric, "200");
            upload_settings.AddCheckBoxSetting(SUPERVISED_IMPORT_MODE, "Supervised Import Mode", "Upload document to folder in supervised import mode. Allows readonly properties such as Operator to be overriden. The authenticated user must have NRTADMIN access permission to use this feature.", "true", "false", false);

            return true;
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Arbitrary field names are allowed, so custom numbers outside the listed 30 can reach
            // ParseCustomPropertyFields.
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // Add the Built-ins
            upload_field_set.AddField(FIELD_NAME_DESCRIPTION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_CLASS, "DOC", true, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_COMMENTS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_DATABASE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_DECLARE_AS_RECORD, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_LOCATION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_OPERATOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_POPULATE_CLIENT_USING_MATTER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_PRIVATE_SEARCH_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_PUBLIC_SEARCH_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SECURITY_DEFAULT_VISIBILITY, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SECURITY_INHERITED, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SECURITY_USER_ACL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SECURITY_GROUP_ACL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SHAREDAS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SUBCLASS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_SUB_FOLDER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_WORKSPACE_TAB, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_TYPE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_DESCRIPTION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_WORKSPACE_BY_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            upload_field_set.AddField(FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);

            // Add the customs
            foreach (var i in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
            {
                upload_field_set.AddField($"{CUSTOM_FIELD_PREFIX}{i}", "", false, CUSTOM_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.UserMandatory);
            }

            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(new ActionResult(StatusCodes.Success));
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                var settings = LoadSettings(upload_settings);
                var fields = LoadFields(upload_field_set);
                var upload_modifiers = LoadUploadModifiers(settings, fields);

                // Revise is tested before replace when choosing the upload path, so if both parent
                // document fields are filled, a new version is made and the replacement target is
                // ignored.
                var document_replace = !string.IsNullOrEmpty(upload_modifiers.DocumentForReplacement);
                var document_revise = !string.IsNullOrEmpty(upload_modifiers.DocumentForIncrement);

                IShortcut parent_container = null;

                // Create the client
                var status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message, 0, fields.Database);
                if (status_code != StatusCodes.Success)
                {
                    return new ActionResult(status_code, error_message);
                }

                // The target folder is resolved only for a brand new document. For a new version
                // or a replacement, parent_container stays null, so only CreateDocumentAsync may
                // rely on it.
                if (document_revise == false && document_replace == false)
                {
                    var folder_options_builder = new UploadFolderOptionsBuilder(context.Logger);
                    var folder_options = folder_options_builder.BuildFromFields(settings, fields);

                    var parent_resolver = new UploadFolderResolver(context.Logger, client);
                    var parents_result = await parent_resolver.ResolveAsync(folder_options).ConfigureAwait(false);
                    if (parents_result.Item1 == null)
                    {
                        return new ActionResult(StatusCodes.InternalError, parents_result.Item2);
                    }

                    parent_container = parents_result.Item1.Folder;
                }

                // This check comes after folder resolution on purpose. A bypassed upload still
                // finds or creates the folders, which lets chained uploads build sub folders
                // without sending a file.
                if (settings.BypassDocumentUpload)
                {
                    context.Logger.LogInformation("Ignore Document mode detected. Exiting upload");
                    return new ActionResult(StatusCodes.Success);
                }

                using (var upload_file = UploadDocumentManager.GetUploadFile(context, document_path))
                {
                    Document document;
                    if (document_revise)
                    {
                        document = await ReviseDocumentAsync(context.Logger, client, fields, upload_modifiers, upload_file).ConfigureAwait(false);
                    }
                    else if (document_replace)
                    {
                        document = await ReplaceDocumentAsync(client, upload_modifiers, upload_file).ConfigureAwait(false);
                    }
                    else
                    {
                        document = await CreateDocumentAsync(context.Logger, client, fields, upload_modifiers, upload_file, parent_container).ConfigureAwait(false);
                    }

                    context.Logger.LogDebug($"Adding document reference: DocumentId={document.Id}");
                    // The returned document id is recorded under "DOCID" for all three upload
                    // paths.
                    document_references.Add("DOCID", "Document ID", document.Id, document.Id, document.Id, DocumentReferenceTypes.Id);

                    return new ActionResult(StatusCodes.Success);
                }
            }
            catch (ApiException iManageApiException)
            {
                context.Logger.LogWarning(iManageApiException, iManageApiException.ToString());

                List<string> error_messages = new() { iManageApiException.Message };
                foreach (var error in iManageApiException.AdditionalMessages)
                {
                    context.Logger.LogWarning(error);
                    error_messages.Add(error);
                }
                return new ActionResult(iManageApiException.GetServiceStatusCode(), error_messages);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.InternalError, "UploadDocumentAsync Ex: " + ex.Message);
            }
        }

        private async Task<DocumentProfile> CreateDocumentProfileRequestAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, string parent_folder_id)
        {
            var document_profile = CreateDocumentProfileRequestCore(fields);
            var inherit_metadata = LoadUploadInheritFlags(fields);

            if (string.IsNullOrWhiteSpace(document_profile.Database))
                logger.LogInformation("Database upload field is blank, using Database client setting instead");

            // A copied profile is applied before folder inheritance. Any field marked
            // INHERIT_FROM_FOLDER is then overwritten again from the folder, so the folder value
            // wins over the copied document.
            if (string.IsNullOrEmpty(modifiers.CopyProfileFromDocument) == false)
            {
                var source_metadata_result = await client.GetDocumentAsync(modifiers.CopyProfileFromDocument).ConfigureAwait(false);
                var source_metadata = source_metadata_result.Data;
                document_profile.Class = source_metadata.Class;
                document_profile.SubClass = source_metadata.SubClass;
                document_profile.Author = source_metadata.Author;
                document_profile.Comment = source_metadata.Comment;
                document_profile.Location = source_metadata.Location;
                document_profile.Operator = source_metadata.Operator;

                // All 30 custom slots are overwritten from the source document, including slots
                // the upload fields had already set. Copying therefore replaces explicit custom
                // values rather than filling gaps.
                foreach (var custom_number in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
                    document_profile.Customs[custom_number] = source_metadata.Customs[custom_number];
            }

            if (UploadDocumentManager.IsInheritMetadataSet(inherit_metadata) && parent_folder_id != null)
            {
                // parent_folder_id is null on the revise path. This request is made only when an
                // inherit flag is set and a parent folder is known.
                var source_metadata_result = await client.GetFolderAsync(parent_folder_id).ConfigureAwait(false);
                var source_metadata = source_metadata_result.Data;
                // If the folder has no profile, inherited Author, Class and SubClass become null
                // rather than keeping any earlier value.
                if (inherit_metadata.Author) document_profile.Author = source_metadata.Profile?.Author;
                if (inherit_metadata.Class) document_profile.Class = source_metadata.Profile?.Class;
                // Operator is taken from the folder's Owner, not from its profile, so it is still
                // set when the folder profile is null.
                if (inherit_metadata.Operator) document_profile.Operator = source_metadata.Owner;
                if (inherit_metadata.SubClass) document_profile.SubClass = source_metadata.Profile?.SubClass;
                // Custom values are inherited only when the folder has a profile. Otherwise the
                // inherit-marked custom slots keep whatever the copy step or the fields left in
                // them.
                if (source_metadata.Profile != null)
                {
                    foreach (var custom_number in Enumerable.Range(1, MAX_WORKSITE_CUSTOM_FIELDS))
                    {
                        if (inherit_metadata.Customs[custom_number])
                            document_profile.Customs[custom_number] = source_metadata.Profile.Customs[custom_number];
                    }
                }
            }

            return document_profile;
        }

        private async Task<DocumentSecurityTrustees> BuildDocumentSecurityTrustees(ILogger logger, IRestClient client, DocumentUploadFields fields, IShortcut parent)
        {
            // The resolved parent folder is passed only when inheritance is on. Copied and
            // appended trustees are handled by DocumentSecurityBuilder.
            var document_security_options = new DocumentSecurityBuilderOptions
            {
                InheritFromParent = fields.SecurityInherited ? parent : null,
                CopyFromDocument = fields.CopySecurityFromDocument,
                AppendGroupTrustees = fields.SecurityGroupAcls,
                AppendUserTrustees = fields.SecurityUserAcls
            };
            var document_security_builder = new DocumentSecurityBuilder(logger, client, document_security_options);
            var document_security_trustees = await document_security_builder.BuildAsync();
            return document_security_trustees;
        }

        private async Task<Document> CreateDocumentAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, RestFile upload_file, IShortcut parent_container)
        {
            var document_profile = await CreateDocumentProfileRequestAsync(logger, client, fields, modifiers, parent_container.Id).ConfigureAwait(false);
            var document_security_trustees = await BuildDocumentSecurityTrustees(logger, client, fields, parent_container).ConfigureAwait(false);
            // In supervised mode the profile dates and last user are stamped after copy and
            // inheritance have run. This means the operator used here is the final one, whether it
            // came from a field, a copied document or the folder owner.
            if (modifiers.SupervisedImportMode)
            {
                // The same local timestamp is used for the create date, the edit date and the
                // history entry, so all three always match.
                var timestamp = DateTime.Now;
                var supervised_user = document_profile.Operator;
                document_profile.CreateDate = timestamp;
                document_profile.EditDate = timestamp;
                document_profile.LastUser = supervised_user;
                var supervised_import_request = new SupervisedImport
                {
                    SupervisedImportType = SupervisedImportTypes.Attachment,
                    DocumentProfile = document_profile,
                    GroupTrustees = document_security_trustees.GroupTrustees?.ToArray(),
                    UserTrustees = document_security_trustees.UserTrustees?.ToArray(),
                    WarningsForRequiredAndDisabledFields = true,
                    SupervisedHistory = new[]
                    {
                        new SupervisedHistory
                        {
                            Activity = "new_version",
                            ActivityCode = 6,
                            ActivityDate = timestamp,
                            ApplicationName= "PriraTor",
                            Comments = "Imported from PriraTor in supervised mode",
                            Duration = 0,
                            User = supervised_user
                        }
                    }
                };

                // The last argument is true for new documents and false for revisions and
                // replacements. This flag is the only difference in how the file is attached to
                // the profile.
                UploadDocumentManager.SetUploadSettingsProfileFile(supervised_import_request, upload_file, true);
                var supervised_import_result = await client.SupervisedImportAsync(parent_container.Id, supervised_import_request, upload_file).ConfigureAwait(false);
                return supervised_import_result.Data;
            }

            var create_document_request = new UploadDocument
            {
                DocumentProfile = document_profile,
                GroupTrustees = document_security_trustees.GroupTrustees?.ToArray(),
                UserTrustees = document_security_trustees.UserTrustees?.ToArray(),
                WarningsForRequiredAndDisabledFields = true,
            };

            UploadDocumentManager.SetUploadSettingsProfileFile(create_document_request, upload_file, true);
            var create_document_result = await client.CreateDocumentAsync(parent_container.Id, create_document_request, upload_file).ConfigureAwait(false);
            return create_document_result.Data;
        }

        private async Task<Document> ReviseDocumentAsync(ILogger logger, IRestClient client, DocumentUploadFields fields, UploadDocumentModifiers modifiers, RestFile upload_file)
        {
            // Revisions use the field and copy values but no folder and no security trustees; the
            // existing document keeps its own security.
            var document_profile = await CreateDocumentProfileRequestAsync(logger, client, fields, modifiers, null).ConfigureAwait(false);
            var revise_document_request = new UploadDocument
            {
                DocumentProfile = document_profile,
                WarningsForRequiredAndDisabledFields = true,
            };
            UploadDocumentManager.SetUploadSettingsProfileFile(revise_document_request, upload_file, false);
            var revise_document_result = await client.ReviseDocumentAsync(modifiers.DocumentForIncrement, revise_document_request, upload_file).ConfigureAwait(false);
            return revise_document_result.Data;
        }

        private async Task<Document> ReplaceDocumentAsync(IRestClient client, UploadDocumentModifiers modifiers, RestFile upload_file)
        {
            // A replacement sends an empty profile, so no upload field, copy or inheritance
            // affects the replaced document; only the file content changes.
            var upload_document = new UploadDocument
            {
                DocumentProfile = new DocumentProfile(),
            };

            UploadDocumentManager.SetUploadSettingsProfileFile(upload_document, upload_file, false);
            var replace_document_result = await client.ReplaceDocumentAsync(modifiers.DocumentForReplacement, upload_document, upload_file).ConfigureAwait(false);
            var document = replace_document_result.Data;
            return document;
        }

        private static string GetFieldValue(IFieldSet upload_fieldset, string field_name, string default_value = null)
        {
            // An empty field value is replaced by default_value, so an empty string and a missing
            // value look the same to every caller.
            string field_value = upload_fieldset.Fields[field_name].Value;
            if (string.IsNullOrEmpty(field_value)) field_value = default_value;
            return field_value;
        }

        /// <summary>
        /// Converts a currency string into a decimal
        ///
        /// This removes all characters other than digits, the decimal point and the minus sign
        /// </summary>
        /// <param name="input_value"></param>
        /// <returns></returns>
        private static decimal ConvertCurrencyString(string input_value)
        {
            return decimal.Parse(Regex.Replace(input_value, @"[^\d\.-]", ""));
        }

        /// <summary>
        /// Converts the built-in value into a WorkSite consumable value.
        /// </summary>
        /// <param name="upload_field"></param>
        /// <returns></returns>
        private static string ConvertUploadFieldValue(ITargetField upload_field)
        {
            return upload_field.Name switch
            {
                FIELD_TYPE_BOOLEAN => StringConverter.ConvertToBoolean(upload_field.Value).ToString(),
                FIELD_TYPE_CURRENCY => ConvertCurrencyString(upload_field.Value).ToString(),
                FIELD_TYPE_DATE => StringConverter.ConvertToDate(upload_field.Value).ToString(),
                FIELD_TYPE_NUMBER => StringConverter.ConvertToInteger(upload_field.Value).ToString(),
                _ => string.IsNullOrEmpty(upload_field.Value) ? null : upload_field.Value.ToString(),
            };
        }

        private static bool ShouldInheritValueFromFolder(string value_to_test)
        {
            if (!string.IsNullOrWhiteSpace(value_to_test))
            {
                return value_to_test.StartsWith("INHERIT_FROM_FOLDER",
                    StringComparison.CurrentCultureIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// The fallbacks 1, 2 and 200 match the defaults shown in SettingDefinitions. Keep both
        /// places in step if either changes.
        /// </summary>
        private static DocumentUploadSettings LoadSettings(ISettings action_settings) => new()
        {
            AutoSearch = action_settings[AUTO_SEARCH].Checked,
            ClientAttribute = action_settings[PARAM_ID_CLIENT_ATTRIBUTE].ValueAsInt32(1),
            MatterAttribute = action_settings[PARAM_ID_MATTER_ATTRIBUTE].ValueAsInt32(2),
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
            CreateMissingFolders = action_settings[PARAM_ID_CREATE_MISSING_FOLDERS].Checked,
            BypassDocumentUpload = action_settings[PARAM_UPLOAD_PARAM_BYPASS_DOCUMENT_UPLOAD].Checked,
            SupervisedImportMode = action_settings[SUPERVISED_IMPORT_MODE].Checked
        };

        private static DocumentUploadFields LoadFields(IFieldSet action_field_set) => new ()
        {
            Description = GetFieldValue(action_field_set, FIELD_NAME_DESCRIPTION),
            Author = GetFieldValue(action_field_set, FIELD_NAME_AUTHOR),
            Class = GetFieldValue(action_field_set, FIELD_NAME_CLASS),
            Comments = GetFieldValue(action_field_set, FIELD_NAME_COMMENTS),
            Database = GetFieldValue(action_field_set, FIELD_NAME_DATABASE),
            DeclareAsRecord = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_DECLARE_AS_RECORD)),
            Folder = GetFieldValue(action_field_set, FIELD_NAME_FOLDER),
            Location = GetFieldValue(action_field_set, FIELD_NAME_LOCATION),
            Operator = GetFieldValue(action_field_set, FIELD_NAME_OPERATOR),
            PopulateClientUsingMatter = GetFieldValue(action_field_set, FIELD_NAME_POPULATE_CLIENT_USING_MATTER),
            PrivateSearchFolder = GetFieldValue(action_field_set, FIELD_NAME_PRIVATE_SEARCH_FOLDER),
            PublicSearchFolder = GetFieldValue(action_field_set, FIELD_NAME_PUBLIC_SEARCH_FOLDER),
            ParentDocumentNewVersion = GetFieldValue(action_field_set, FIELD_NAME_PARENT_DOCUMENT_NEW_VERSION),
            ParentDocumentReplaceVersion = GetFieldValue(action_field_set, FIELD_NAME_PARENT_DOCUMENT_REPLACE_VERSION),
            SecurityDefaultVisibility = DefaultSecurityParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_DEFAULT_VISIBILITY)),
            SecurityIncludeExternalMembers = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_SECUIRTY_INCLUDE_EXTERNAL_MEMBERS)),
            SecurityInherited = StringConverter.ConvertToBoolean(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_INHERITED, "True")),
            SecurityUserAcls = SecurityAclsParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_USER_ACL)),
            SecurityGroupAcls = SecurityAclsParser.ParseOrNull(GetFieldValue(action_field_set, FIELD_NAME_SECURITY_GROUP_ACL)),
            SharedAs = GetFieldValue(action_field_set, FIELD_NAME_SHAREDAS),
            SubClass = GetFieldValue(action_field_set, FIELD_NAME_SUBCLASS),
            SubFolder = GetFieldValue(action_field_set, FIELD_NAME_SUB_FOLDER),
            WorkspaceTab = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_TAB),
            Type = GetFieldValue(action_field_set, FIELD_NAME_TYPE),
            WorkspaceByCustomProperty = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_CUSTOM_PROPERTY),
            WorkspaceByDescription = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_DESCRIPTION),
            WorkspaceByName = GetFieldValue(action_field_set, FIELD_NAME_WORKSPACE_BY_NAME),
            CopyProfileFromDocument = GetFieldValue(action_field_set, FIELD_NAME_COPY_PROFILE_FROM_DOCUMENT),
            CopySecurityFromDocument = GetFieldValue(action_field_set, FIELD_NAME_COPY_SECURITY_FROM_DOCUMENT),
            CustomProperties = ParseCustomPropertyFields(action_field_set)
        };

        private static IReadOnlyDictionary<int, CustomPropertyValue> ParseCustomPropertyFields(IFieldSet field_set)
        {
            // The regex accepts one or two digits, so Custom0 and Custom31 to Custom99 also match
            // when typed as arbitrary field names. Those numbers reach the Customs indexers
            // unchanged. Because matching ignores case, "custom1" and "Custom1" map to the same
            // number, and Add throws if both carry values.
            var regex = new Regex($"^Custom(?<number>[0-9]{{1,2}})$", RegexOptions.IgnoreCase);
            var result = new Dictionary<int, CustomPropertyValue>();
            foreach (var field in field_set.Fields)
            {
                // Empty custom fields are skipped entirely, so they are neither written nor
                // inherited, and any copied or inherited value for that slot stays in place.
                if (string.IsNullOrEmpty(field.Value))
                    continue;

                var match = regex.Match(field.Name);
                if (!match.Success)
                    continue;

                // The pattern guarantees one or two digits, so int.Parse cannot fail here.
                var property_number = int.Parse(match.Groups["number"].Value);
                if (ShouldInheritValueFromFolder(field.Value))
                {
                    result.Add(property_number, new()
                        {PropertyNumber = property_number, InheritFromFolder = true, Value = null});
                }
                else
                {
                    result.Add(property_number, new()
                        {PropertyNumber = property_number, InheritFromFolder = false, Value = ConvertUploadFieldValue(field)});
                }
            }

            return result;
        }

        private static UploadDocumentModifiers LoadUploadModifiers(DocumentUploadSettings document_upload_settings, DocumentUploadFields document_upload_fields) => new()
        {
            ClientAttributeNumber = document_upload_settings.ClientAttribute,
            MatterAttributeNumber = document_upload_settings.MatterAttribute,
            CreateMissingFolders = document_upload_settings.CreateMissingFolders,
            SupervisedImportMode = document_upload_settings.SupervisedImportMode,
            DeclareAsRecord = document_upload_fields.DeclareAsRecord,
            PopulateClientUsingMatter = document_upload_fields.PopulateClientUsingMatter,
            DocumentForIncrement = document_upload_fields.ParentDocumentNewVersion,
            DocumentForReplacement = document_upload_fields.ParentDocumentReplaceVersion,
            CopyProfileFromDocument = document_upload_fields.CopyProfileFromDocument
        };

        private static DocumentProfile CreateDocumentProfileRequestCore(DocumentUploadFields document_upload_fields)
        {
            // Fields marked for inheritance are left null here and filled later from the folder by
            // CreateDocumentProfileRequestAsync. Description is sent as the profile Name.
            var result = new DocumentProfile
            {
                Name = document_upload_fields.Description,
                Author = ShouldInheritValueFromFolder(document_upload_fields.Author) ? null : document_upload_fields.Author,
                Class = ShouldInheritValueFromFolder(document_upload_fields.Class) ? null : document_upload_fields.Class,
                Comment = document_upload_fields.Comments,
                Database = document_upload_fields.Database,
                DefaultSecurity = document_upload_fields.SecurityDefaultVisibility,
                Location = document_upload_fields.Location,
                Operator = ShouldInheritValueFromFolder(document_upload_fields.Operator) ? null : document_upload_fields.Operator,
                SubClass = ShouldInheritValueFromFolder(document_upload_fields.SubClass) ? null : document_upload_fields.SubClass,
                Type = document_upload_fields.Type,
            };

            // Only explicit custom values go into the profile; inherit-marked ones are recorded by
            // LoadUploadInheritFlags instead. Each custom number lands in exactly one of the two
            // places.
            foreach (var property in document_upload_fields.CustomProperties.Values)
                if (!property.InheritFromFolder)
                    result.Customs[property.PropertyNumber] = property.Value;

            return result;
        }

        private static DocumentProfileInheritFlags LoadUploadInheritFlags(DocumentUploadFields document_upload_fields)
        {
            var result = new DocumentProfileInheritFlags
            {
                Author = ShouldInheritValueFromFolder(document_upload_fields.Author),
                Class = ShouldInheritValueFromFolder(document_upload_fields.Class),
                Operator = ShouldInheritValueFromFolder(document_upload_fields.Operator),
                SubClass = ShouldInheritValueFromFolder(document_upload_fields.SubClass),
            };

            // The flags must mirror CreateDocumentProfileRequestCore. A field left null there but
            // not flagged here would never be filled.
            foreach (var property in document_upload_fields.CustomProperties.Values)
                if (property.InheritFromFolder)
                    result.Customs[property.PropertyNumber] = true;

            return result;
        }
    }
}
