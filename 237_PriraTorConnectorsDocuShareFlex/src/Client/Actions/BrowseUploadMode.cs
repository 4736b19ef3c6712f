/*
 * Lets the user pick an upload mode name through a window-type field. It adds no settings of its
 * own and returns no hidden data. The dialog call puts the picked name into display values as the
 * only entry. The field-values call always reports failure, so that path yields nothing.
 */
using PriraTor.Connectors.DocuShare.Flex.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions; 

internal class BrowseUploadMode : IAsyncKfiBrowse
{
    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings) => false;

    /// <inheritdoc />
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    /// <inheritdoc />
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        // Reports a window-style field, which fits the dialog-based picking in
        // ShowBrowseDialogAsync.
        field_type = KfiFieldTypes.Window;

        return ActionResult.Success;
    }

    /// <inheritdoc />
    public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            var selectedMode = context.PickUploadModeName();

            // A null name leaves display_values unchanged and reports Failed.
            if (selectedMode != null)
            {
                // Clearing first leaves exactly one display value: the picked mode name.
                display_values.Clear();
                display_values.Add(selectedMode);
                return Task.FromResult(ActionResult.Success);
            }

            return Task.FromResult(ActionResult.Failed);
        }
        catch (System.Exception ex)
        {
            // Any exception is logged and shown to the user, then returned as FatalFail instead of
            // faulting the task.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
            return Task.FromResult(ActionResult.FatalFail);
        }
    }

    /// <inheritdoc />
    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
        List<string> hidden_values, CancellationToken cancellation_token)
    {
        return Task.FromResult(ActionResult.Failed);
    }
}
