/*
 * Asynchronous form of IKfiBrowse for a browsable field. The hidden-data flag and the
 * KfiFieldTypes value still come back synchronously through out parameters. The dialog and
 * value-list calls return tasks, take a cancellation token and work on display and hidden value
 * lists that the caller supplies.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    public interface IAsyncKfiBrowse : IActionProvider
    {
        ActionResult FieldReturnsHiddenData( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data );

        ActionResult GetKfiFieldType( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type );

        Task<ActionResult> ShowBrowseDialogAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token );

        /// <summary>
        /// Unlike IKfiBrowse.GetFieldValues, this has no default body, so every implementer must
        /// supply it.
        /// </summary>
        Task<ActionResult> GetFieldValuesAsync( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token );
    }
}
