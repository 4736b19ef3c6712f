/*
 * Presents a synchronous IUploadDocument as IAsyncUploadDocument by forwarding every member to the
 * wrapped instance. Members that are sync in both interfaces pass through unchanged. The async
 * members run the sync call to completion and wrap its result in a finished task. The cancellation
 * tokens are accepted but not consulted, so a running upload can't be cancelled through this
 * adapter.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using IClientContext = PriraTor.Connectors.Sdk.Client.IContext;
// There's a conflicting 'IContext' in the SDK, so be explicit about which this refers to

namespace PriraTor.Connectors.Manifest.Client.Adapters
{
    public class AsyncUploadDocumentAdapter : IAsyncUploadDocument
    {
        /// <summary>
        /// The wrapped sync provider, set in the constructor and never replaced.
        /// </summary>
        private readonly IUploadDocument _instance;

        public AsyncUploadDocumentAdapter(IUploadDocument instance)
        {
            _instance = instance;
        }

        public ActionResult BrowseStaticFieldValue(IClientContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set,
            string field_name, ref string field_value)
        {
            // field_value is passed on by ref, so a value the wrapped browse writes reaches the
            // caller directly.
            return _instance.BrowseStaticFieldValue(context, connection_settings, upload_settings, current_field_set, field_name, ref field_value);    
        }

        public ActionResult GetBuiltinUploadFields(IClientContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            return _instance.GetBuiltinUploadFields(context, connection_settings, upload_settings, upload_field_set);
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IClientContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // Exceptions from the sync call are thrown before any task exists, not returned as a
            // faulted task.
            return Task.FromResult(_instance.GetCustomUploadFields(context, connection_settings, upload_settings, current_field_set, custom_fields));
        }

        public bool SettingDefinitions(IClientContext context, ISettings setting_definitions)
        {
            return _instance.SettingDefinitions(context, setting_definitions);
        }

        public Task<ActionResult> UploadDocumentAsync(IClientContext context, ISettings connection_settings, ISettings upload_settings,
            IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info,
            CancellationToken cancellation_token)
        {
            // The whole upload runs synchronously on the calling thread. The returned task is
            // already complete when the caller receives it.
            return Task.FromResult(_instance.UploadDocument(context, connection_settings, upload_settings, upload_field_set, document_path, index_file_path,
                document_references, document_info));
        }
    }
}
