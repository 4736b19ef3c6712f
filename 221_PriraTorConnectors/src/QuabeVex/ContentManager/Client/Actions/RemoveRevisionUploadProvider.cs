/*
 * Deletes a single revision, identified by its numeric unique identifier, through the upload
 * action interface. GetBuiltinUploadFields exposes one required Revision field limited to the
 * "Unique Identifier" type and disallows arbitrary field names. UploadDocumentAsync parses that
 * value as a long, then opens a TrimClient and calls DeleteRevisionAsync. The document path, index
 * file and document references are never used. An invalid identifier or any thrown exception
 * yields ActionResult.Failed with a message for the user.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions
{
    internal class RemoveRevisionUploadProvider : IAsyncUploadDocument
    {
        /// <summary>
        /// REVISION names the only built-in field and must match the key that UploadDocumentAsync
        /// reads.
        /// </summary>
        private const string REVISION = "Revision";
        private const string URI_FIELD_TYPE = "Unique Identifier";

        private readonly Connector _connector;

        public RemoveRevisionUploadProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public ActionResult BrowseStaticFieldValue(IContext context
            , ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name
            , ref string field_value)
        {
            return ActionResult.Success;
        }

        public ActionResult GetBuiltinUploadFields(IContext context
            , ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // 'Revision' field
            upload_field_set.AddField(REVISION, "", true, [URI_FIELD_TYPE], URI_FIELD_TYPE, 0, 0, ValueRequiredTypes.Required);

            // With arbitrary names turned off, Revision is the only field a user can fill, so no
            // custom fields reach the upload call.
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = [URI_FIELD_TYPE];

            return ActionResult.Success;
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context
            , ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set
            , ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.NotSupported);
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context
            , ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set
            , string document_path, string index_file_path, IDocumentReferenceCollection document_references
            , IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var uriValue = upload_field_set.BuiltinFields[REVISION].Value;
                // Rejects blank input and anything long.TryParse refuses, such as "12a" or a
                // number beyond the long range, while "42" parses to 42. The check runs before the
                // client is created, so a bad value never contacts the service.
                if (string.IsNullOrWhiteSpace(uriValue) || !long.TryParse(uriValue, out var revision_uri))
                {
                    context.Logger.LogWarning("Revision is not a valid unique identitier. Value='{Uri}'", uriValue);
                    context.LogUserErrorMessage("Revision is not a valid unique identitier. Value='" + uriValue + "'");
                    return ActionResult.Failed;
                }

                using TrimClient client = _connector.CreateServiceClient(context, connection_settings);

                // Success is reported as soon as this call returns without throwing, and no
                // document references are added.
                await client.DeleteRevisionAsync(revision_uri, cancellation_token).ConfigureAwait(false);
                context.Logger.LogInformation("Revision {Uri} successfully deleted", revision_uri);
                return ActionResult.Success;
            }
            catch (Exception e)
            {
                // The exception object is passed as a log argument, and the user sees only its
                // Message.
                context.Logger.LogWarning("Delete revision failed. Ex={ex}", e);
                context.LogUserErrorMessage("Delete revision failed. Error=" + e.Message);
                return ActionResult.Failed;
            }
        }
    }
}
