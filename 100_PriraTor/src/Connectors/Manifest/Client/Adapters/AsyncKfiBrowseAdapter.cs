/*
 * Presents a synchronous IKfiBrowse as IAsyncKfiBrowse by forwarding each call to the wrapped
 * instance. The sync members, including their out parameters, pass straight through. The async
 * members make the sync call on the caller's thread and return an already completed task. The
 * cancellation token is not used.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IClientContext = PriraTor.Connectors.Sdk.Client.IContext;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;
using System.Threading;

namespace PriraTor.Connectors.Manifest.Client.Adapters
{
    public class AsyncKfiBrowseAdapter : IAsyncKfiBrowse
    {
        /// <summary>
        /// Set once in the constructor and used by every member.
        /// </summary>
        private readonly IKfiBrowse _instance;

        public AsyncKfiBrowseAdapter(IKfiBrowse instance)
        {
            _instance = instance;
        }

        public bool SettingDefinitions(IClientContext context, ISettings setting_definitions)
        {
            return _instance.SettingDefinitions(context, setting_definitions);
        }

        public ActionResult FieldReturnsHiddenData(IClientContext context, ISettings connection_settings, ISettings kfi_field_settings,
            out bool returns_hidden_data)
        {
            return _instance.FieldReturnsHiddenData(context, connection_settings, kfi_field_settings, out returns_hidden_data);
        }

        public ActionResult GetKfiFieldType(IClientContext context, ISettings connection_settings, ISettings kfi_field_settings,
            out KfiFieldTypes field_type)
        {
            return _instance.GetKfiFieldType(context, connection_settings, kfi_field_settings, out field_type);
        }

        public Task<ActionResult> ShowBrowseDialogAsync(IClientContext context, ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // The sync call finishes before Task.FromResult runs. Any exception it throws
            // therefore surfaces at the call itself, not as a faulted task.
            return Task.FromResult(_instance.ShowBrowseDialog(context, connection_settings, kfi_field_settings, display_values, hidden_values));
        }

        public Task<ActionResult> GetFieldValuesAsync(IClientContext context, ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // The lists are passed by reference, so any values the wrapped call adds to
            // display_values and hidden_values are visible to the caller once the completed task
            // is returned.
            return Task.FromResult(_instance.GetFieldValues(context, connection_settings, kfi_field_settings, display_values, hidden_values));
        }
    }
}
