/*
 * Adapts a synchronous document upload provider to the asynchronous IAsyncUploadDocument
 * interface, and every member forwards to the wrapped instance. Settings, static field browsing
 * and built-in field definitions pass straight through. Custom field retrieval and the upload
 * itself run synchronously and come back as completed tasks, so awaiting them does not yield
 * before the work is done.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Connectors.Client.Adapters
{
    public class AsyncUploadDocumentAdapter : IAsyncUploadDocument
    {
        /// <summary>
        /// Wrapped provider; the adapter keeps no other state.
        /// </summary>
        private readonly IUploadDocument _instance;
        
        public AsyncUploadDocumentAdapter(IUploadDocument instance)
        {
            _instance = instance;
        }

        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // field_value is passed by ref, so whatever the wrapped provider writes back reaches
            // the caller unchanged.
            return _instance.BrowseStaticFieldValue(context, connection_settings, upload_settings, current_field_set, field_name, ref field_value);
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            return _instance.GetBuiltinUploadFields(context, connection_settings, upload_settings, upload_field_set);
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(_instance.GetCustomUploadFields(context, connection_settings, upload_settings, current_field_set, custom_fields));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return _instance.SettingDefinitions(context, setting_definitions);
        }

        public Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            // The upload finishes or throws before any task exists, so an exception reaches the
            // caller directly rather than through the awaited task; the cancellation token is
            // ignored.
            return Task.FromResult(_instance.UploadDocument(context, connection_settings, upload_settings, upload_field_set, document_path, index_file_path, document_references, document_info));
        }
    }
}
