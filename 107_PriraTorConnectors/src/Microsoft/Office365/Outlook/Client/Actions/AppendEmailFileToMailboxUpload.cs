/*
 * Appends the file at a document path to a Graph mailbox folder as an upload action, taking the
 * mailbox and folder from built-in upload fields instead of action settings.
 * GetBuiltinUploadFields declares those two fields, BrowseStaticFieldValue lets the folder field
 * be picked from the mailbox named in the mailbox field, and UploadDocumentAsync reads both
 * through LoadFields before appending asynchronously. Action settings hold only the browse-window
 * settings, registered and read under the same prefix. Custom upload fields are not supported.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using File = System.IO.File;
using Sdk = PriraTor.Connectors.Sdk.Client;
using SdkActions = PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions
{
    // Inside this namespace "Sdk" would name the PriraTor.Connectors.Sdk namespace before the file's alias.
    using Sdk = global::PriraTor.Connectors.Sdk.Client;

    /// <summary>
    /// Only _connector is held on the instance; each browse or upload creates its own client
    /// through it.
    /// </summary>
    public class AppendEmailFileToMailboxUpload : SdkActions.IAsyncUploadDocument
    {
        public AppendEmailFileToMailboxUpload(Connector connector)
        {
            _connector = connector;
        }


        public bool SettingDefinitions(Sdk.IContext context, Sdk.ISettings setting_definitions)
        {
            setting_definitions.AddBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);

            return true;
        }


        #region Upload Document

        private const string BROWSE_MAILBOXES_PREFIX = "BrowseMailboxes";

        private const string MAILBOX = "Mailbox";
        private const string FOLDER = "Folder";

        private const string STRING_FIELD_TYPE = "String";
        /// <summary>
        /// The only field type offered; it serves both as the allowed-types list and as each
        /// field's type.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new string[] { STRING_FIELD_TYPE };


        private readonly Connector _connector;


        private static AppendEmailFileToMailboxUploadSettings LoadSettings(Sdk.ISettings action_settings)
        {
            var browse_window_settings = action_settings.LoadBrowseWindowSettings(BROWSE_MAILBOXES_PREFIX);

            var settings = new AppendEmailFileToMailboxUploadSettings()
            {
                BrowseWindowSettings = browse_window_settings
            };

            return settings;
        }


        /// <summary>
        /// Both fields use a null default, so an empty mailbox field reaches GetMailboxClient as
        /// null and an empty folder field reaches the deserialiser as null.
        /// </summary>
        private static AppendEmailFileToMailboxUploadFields LoadFields(Sdk.Actions.Upload.IFieldSet action_field_set)
        {
            var mailbox_id = GetFieldValue(MAILBOX, action_field_set, null);

            var folder_serializer = new MailFolderIdentitySettingSerialiser();
            var folder_serialized = GetFieldValue(FOLDER, action_field_set, null);
            var folder = folder_serializer.Deserialise(folder_serialized);

            var settings = new AppendEmailFileToMailboxUploadFields
            {
                MailboxId = mailbox_id,
                Folder = folder
            };

            return settings;
        }


        /// <summary>
        /// Null or empty values are replaced by default_value; for example a "Mailbox" value of ""
        /// with default null returns null, while a non-empty value is returned unchanged.
        /// </summary>
        private static string GetFieldValue(string field_name, Sdk.Actions.Upload.IFieldSet action_field_set, string default_value="")
        {
            var field_value = action_field_set.Fields[field_name].Value;
            if (string.IsNullOrEmpty(field_value))
                field_value = default_value;

            return field_value;
        }


        public Sdk.ActionResult GetBuiltinUploadFields(Sdk.IContext context,
            Sdk.ISettings connection_settings, Sdk.ISettings upload_settings,
            Sdk.Actions.Upload.IFieldSetDefinition upload_field_set)
        {
            // Both fields are registered as strings with DEFAULT_VALUE_ONLY and differ only in the
            // final boolean argument, which is true for FOLDER.
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;

            upload_field_set.AddField(MAILBOX, string.Empty, true,
                FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, Sdk.Actions.Upload.ValueRequiredTypes.DEFAULT_VALUE_ONLY, false);

            upload_field_set.AddField(FOLDER, string.Empty, true,
                FIELD_TYPES, STRING_FIELD_TYPE, 0, 0, Sdk.Actions.Upload.ValueRequiredTypes.DEFAULT_VALUE_ONLY, true);

            return Sdk.ActionResult.SUCCEEDED;
        }


        public Task<Sdk.ActionResult> GetCustomUploadFieldsAsync(Sdk.IContext context,
            Sdk.ISettings connection_settings, Sdk.ISettings upload_settings,
            Sdk.Actions.Upload.IFieldSet current_field_set, Sdk.Actions.Upload.ICustomFields custom_fields,
            System.Threading.CancellationToken cancellation_token)
        {
            // An already completed task, so callers get NOT_IMPLEMENTED without any work being
            // done.
            return Task.FromResult(Sdk.ActionResult.NOT_IMPLEMENTED);
        }


        public Sdk.ActionResult BrowseStaticFieldValue(Sdk.IContext context,
            Sdk.ISettings connection_settings, Sdk.ISettings upload_settings,
            Sdk.Actions.Upload.IFieldSet current_field_set, string field_name,
            ref string field_value)
        {
            try
            {
                // Only browse-window settings are needed here; the mailbox comes from the field
                // set.
                var settings = LoadSettings(upload_settings);

                var create_client_result = _connector.CreateClient(context, connection_settings, out var client);
                if (!create_client_result)
                    return Sdk.ActionResult.FATAL_ERROR;

                if (field_name == FOLDER)
                {
                    // The raw built-in mailbox value is used, without the empty-to-null mapping
                    // LoadFields applies, so browsing follows whatever mailbox the user has
                    // entered.
                    var mailbox_id = current_field_set.BuiltinFields[MAILBOX].Value;
                    var mailbox_client = client.GetMailboxClient(mailbox_id);

                    // field_value is passed by ref so the chosen folder is written back to the
                    // caller, and the browse helper's result is returned as is.
                    return ClientUtils.BrowseMailboxes(context, mailbox_client, ref field_value, settings.BrowseWindowSettings);
                }

                return Sdk.ActionResult.NOT_IMPLEMENTED;    // Unknown field / no browsing
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + e.Message);
                return Sdk.ActionResult.FATAL_ERROR;
            }
        }


        public async Task<Sdk.ActionResult> UploadDocumentAsync(Sdk.IContext context,
            Sdk.ISettings connection_settings, Sdk.ISettings upload_settings,
            Sdk.Actions.Upload.IFieldSet upload_field_set, string document_path, string index_file_path,
            IDocumentReferenceCollection document_references, Sdk.IDocumentInfo document_info,
            System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                // The client is created before the fields are read, so a connection failure
                // returns FATAL_ERROR whatever the field values are.
                var create_client_result = _connector.CreateClient(context, connection_settings, out var client);
                if (!create_client_result)
                    return Sdk.ActionResult.FATAL_ERROR;

                var fields = LoadFields(upload_field_set);

                // ConfigureAwait(false) resumes without the captured context; the remaining steps
                // only log, add a reference and map the result.
                var append_result = await client.GetMailboxClient(fields.MailboxId)
                    .AppendEmlToMailboxAsync(document_path, fields.Folder.Id).ConfigureAwait(false);
                if (append_result.Success)
                {
                    context.Logger.LogDebug("Adding document reference: DocumentId=" + append_result.Value.Id);
                    document_references.Add("DOCID", "Document ID", append_result.Value.Id, append_result.Value.Id, append_result.Value.Id, DocumentReferenceTypes.DocumentId);
                }
                else if (!append_result.Cancelled)
                {
                    // Cancelled results return without any message; other failures are shown to
                    // the user before being mapped through ToActionResult.
                    context.Logger.LogWarning(append_result.ErrorMessage);
                    context.LogUserErrorMessage(append_result.ErrorMessage);
                }

                return append_result.ToActionResult();
            }
            catch (Exception e)
            {
                // Any exception from creating the client, loading fields or appending ends here as
                // FATAL_ERROR; the user message carries no method prefix, unlike the browse path.
                context.Logger.LogWarning(e, e.ToString());
                context.LogUserErrorMessage(e.Message);
                return Sdk.ActionResult.FATAL_ERROR;
            }
        }

        #endregion
    }


    /// <summary>
    /// Holds only the browse-window settings that LoadSettings reads.
    /// </summary>
    record AppendEmailFileToMailboxUploadSettings
    {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }


    /// <summary>
    /// Values read from the built-in upload fields; MailboxId is null when the mailbox field is
    /// empty.
    /// </summary>
    record AppendEmailFileToMailboxUploadFields
    {
        public string MailboxId { get; init; }
        public MailFolderIdentity Folder { get; init; }
    }
}
