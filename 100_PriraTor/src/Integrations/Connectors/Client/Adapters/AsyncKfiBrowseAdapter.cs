/*
 * Exposes a synchronous KFI browse provider through the asynchronous IAsyncKfiBrowse interface, so
 * awaiting callers can use it unchanged. Every member forwards its arguments to the wrapped
 * instance. The synchronous members pass straight through, and the two Async methods run the
 * wrapped call to completion on the caller's thread and return its result in an already completed
 * task.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.Connectors.Client.Adapters
{
    public class AsyncKfiBrowseAdapter : IAsyncKfiBrowse
    {
        /// <summary>
        /// Wrapped provider, stored as given without a null check; every member calls it.
        /// </summary>
        private readonly IKfiBrowse _instance;
        
        public AsyncKfiBrowseAdapter(IKfiBrowse instance)
        {
            _instance = instance;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return _instance.SettingDefinitions(context, setting_definitions);
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            return _instance.FieldReturnsHiddenData(context, connection_settings, kfi_field_settings, out returns_hidden_data);
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = default(KfiFieldTypes);
            return _instance.GetKfiFieldType(context, connection_settings, kfi_field_settings, out field_type);
        }

        
        /// <summary>
        /// The cancellation token is not passed on, so cancelling has no effect once this call
        /// starts; any changes the wrapped call makes to the two lists are in place before the task
        /// is returned.
        /// </summary>
        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            return Task.FromResult(_instance.ShowBrowseDialog(context, connection_settings, kfi_field_settings, display_values, hidden_values));
        }

        
        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            return Task.FromResult(_instance.GetFieldValues(context, connection_settings, kfi_field_settings, display_values, hidden_values));
        }
    }
}
