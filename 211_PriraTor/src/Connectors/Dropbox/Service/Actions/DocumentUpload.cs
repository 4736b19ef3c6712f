using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Service.Actions
{
    /// <summary>
    /// Implements the document upload action
    /// </summary>
    internal class DocumentUpload : IUpload
    {
        /// <summary>
        /// The field name is shared by GetBuiltinUploadFieldsAsync, which declares it, and
        /// LoadFields, which reads it, so it must match in both.
        /// </summary>
        private const string FIELD_NAME_FOLDER = "Folder";

        private const string FIELD_TYPE_STRING = "String";

        /// <summary>
        /// String is the only type offered, so the folder and any field the user adds are always
        /// text.
        /// </summary>
        private static readonly string[] FIELD_TYPES = [FIELD_TYPE_STRING];

        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        #region Public Methods

        /// <summary>
        /// Get an upload settings collection defining the custom upload settings required by the connector
        /// for an upload action. The returned collection will be managed by the PriraTor connector host,
        /// including validation in respect of managed upload settings properties, such as whether a value is
        /// required or should be constrained to a list of static values.
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="upload_settings">The upload settings collection to be configured</param>
        /// <returns>true to proceed if no errors, otherwise false</returns>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Upload needs no settings of its own, so the collection is left unchanged and true
            // lets the host proceed.
            return true;
        }

        /// <summary>
        /// Get a field set definition defining the custom upload fields required by the connector
        /// for an upload action. The returned collection will be managed by the PriraTor connector host,
        /// including validation in respect of managed upload field properties, such as whether a value is
        /// required or should be constrained to a list of static values.
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="connection_settings">The connection settings collection that has been configured for the
        /// connection</param>
        /// <param name="client_authorisation">Authorisation information and credentials for the connection</param>
        /// <param name="upload_settings">The upload settings collection that has been configured for
        /// the upload operation</param>
        /// <param name="upload_field_set">The uploaded field set to be configured with custom upload
        /// fields</param>
        /// <param name="cancellation_token">A token that may be used to request cancellation of the
        /// asynchronous operation</param>
        /// <returns>A task encapsulating the result of the operation, including whether it
        /// succeeded or failed and the definition of the custom fields required by the upload</returns>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings upload_settings,
            IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Free field name entry lets users add their own fields, and only the Folder field is
            // declared by the connector.
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            // The folder field starts empty and is passed true as a flag, and both its allowed
            // types and its default type are String.
            upload_field_set.AddField(
                FIELD_NAME_FOLDER,
                string.Empty,
                true,
                FIELD_TYPES,
                FIELD_TYPE_STRING);

            // A null message with Ok means success with nothing to report.
            return Task.FromResult(new ActionResult(StatusCodes.Ok, (string)null));
        }

        /// <summary>
        /// Get an field set definition defining any additional custom metadata fields required by the
        /// upload when uploading is not in simple mode. These fields are typically declared in the
        /// client_authorisation.Additional property when Authorise is called.
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="connection_settings">The connection settings that have been configured for the
        /// connection</param>
        /// <param name="client_authorisation">Authorisation information and credentials for the
        /// connection</param>
        /// <param name="upload_settings">The upload settings collection that has been configured for
        /// the upload operation</param>
        /// <param name="current_field_set">The field set that has been populated with values, prior to
        /// allowing the user to edit optional settings where edit is permitted, to be configured with custom
        /// upload fields</param>
        /// <param name="custom_fields">The collection of custom fields to be added to.</param>
        /// <param name="cancellation_token">A token that may be used to request cancellation of the
        /// asynchronous operation</param>
        /// <returns>The result of the action, including whether it succeeded or failed and the definition
        /// of the custom fields added to the collection that are required by the upload</returns>
        public Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            // No custom metadata fields are added, so the collection stays as the host supplied
            // it.
            return Task.FromResult(new ActionResult(StatusCodes.Ok, (string)null));
        }

        /// <summary>
        /// Load upload fields
        /// </summary>
        /// <param name="action_field_set"></param>
        /// <returns>The loaded fields</returns>
        private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
        {
            // A folder that is empty or missing becomes null rather than an empty string, and any
            // other value is trimmed. A value of only spaces therefore ends up as an empty string,
            // not null.
            return new DocumentUploadFields
            {
                Folder = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, null)?.Trim()
            };
        }

        /// <summary>
        /// Returns the text value of a field
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="action_field_set"></param>
        /// <param name="default_value"></param>
        /// <returns>The field value</returns>
        private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
        {
            // The indexer is used without a check, so the field must exist in the set, and
            // LoadFields only asks for the Folder field that GetBuiltinUploadFieldsAsync declares.
            var field_value = action_field_set.Fields[field_name].Value;
            // Null and empty are treated alike and both fall back to the caller's default.
            if (string.IsNullOrEmpty(field_value))
            {
                field_value = default_value;
            }

            return field_value;
        }

        /// <summary>
        /// Upload a document from PriraTor to the archive
        /// </summary>
        /// <param name="context">The connector invocation context</param>
        /// <param name="connection_settings">The connection settings collection that has been configured for the
        /// connection</param>
        /// <param name="client_authorisation">Authorisation information, credentials and additional
        /// declared fields for the connection</param>
        /// <param name="upload_settings">The upload settings collection that has been configured for
        /// the upload operation</param>
        /// <param name="upload_field_set">The upload field set that is configured with custom upload
        /// fields and populated with mandatory and any custom field values</param>
        /// <param name="document_path">The path of the document file in the file system to be uploaded</param>
        /// <param name="index_file_path">The path of the index file in the file system to be uploaded</param>
        /// <param name="document_references">The collection to which to add references to upload
        /// documents</param>
        /// <param name="cancellation_token">A token that may be used to request cancellation of the
        /// asynchronous operation</param>
        /// <returns>A task encapsulating the result of the operation, including whether it succeeded or
        /// failed</returns>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set,
            string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            try
            {
                // Fields are read before logon, so an exception from a missing Folder field is
                // caught below and reported as Error.
                var fields = LoadFields(upload_field_set);

                var logon_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var dropbox);
                if (logon_result.Status != StatusCodes.Ok)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new ActionResult(logon_result.Status, new[] { "Error logging on" }.Concat(logon_result.Errors));
                }

                context.Logger.LogInformation($"Uploading document to Dropbox");

                // fields.Folder may be null here, and the client call receives it unchanged.
                var client_result = await dropbox
                    .UploadFileAsync(document_path, fields.Folder).ConfigureAwait(false);

                // Check if document upload succeeded
                if (client_result.Success)
                {
                    context.Logger.LogInformation($"Uploading document completed");

                    context.Logger.LogDebug($"Adding document reference: DocumentId={client_result.Value.Id}");

                    // The Dropbox id is passed as three separate arguments of the DOCID reference,
                    // which is added only after a successful upload.
                    document_references.Add(
                        "DOCID",
                        "Document ID",
                        client_result.Value.Id,
                        client_result.Value.Id,
                        client_result.Value.Id,
                        DocumentReferenceTypes.Id);
                }

                // Every outcome, success or not, goes through ToActionResult so the client's
                // status reaches the host.
                return client_result.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Error, ex.Message);
            }
        }

        #endregion
    }
}
