/*
 * Lets the user pick an enterprise metadata template and returns that template's key as the field
 * value. ShowBrowseDialogAsync creates a client from the connection settings and fetches the
 * templates. It shows their display names in a choose-from-list form and maps the chosen row back
 * to a template key. The other members give fixed answers: no hidden data, a single-line text
 * field type, and a field-value fetch that just succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Client.Actions;

/// <summary>
/// Box function to allow the user to select the Box metadata type to be used for metadata.
/// </summary>
internal class BrowseMetadataType : IAsyncKfiBrowse
{
    private readonly Connector _connector;

    /// <summary>
    /// Constructor.
    /// </summary>
    public BrowseMetadataType(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        return false;
    }

    /// <inheritdoc />
    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        returns_hidden_data = false;

        return ActionResult.SUCCESS;
    }

    /// <inheritdoc />
    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        field_type = KfiFieldTypes.SingleLineText;

        return ActionResult.SUCCESS;
    }

    /// <inheritdoc />
    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            // If no client can be created, the method aborts at once, without logging anything
            // here.
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.ABORT;
            }

            // The null-forgiving operator relies on CreateClient having returned true.
            var result = await client!.GetEnterpriseMetadataTemplatesAsync(cancellation_token);
            if (!result.Success)
            {
                // A cancelled fetch is not logged as a warning, but it still goes through
                // ToActionResult.
                if (!result.Cancelled)
                {
                    context.Logger.LogWarning(result.ErrorMessage);
                }

                return result.ToActionResult();
            }

            // Keys and display names come from the same sequence in the same order, so display row
            // i matches templatesKeys[i].
            var templatesKeys = result.Value.Select(x => x.TemplateKey).ToArray();
            var display = result.Value.Select(x => x.DisplayName).ToList();

            IFormTools tools = context.GetService<IFormTools>();
            var action_result = tools.ShowChooseFromListForm("Choose Metadata Type", string.Empty, display, (IEnumerable<int>?)null, false, out var selectedRows, null, context.OwnerWindowHandle);

            if (action_result == ActionResult.SUCCESS)
            {
                // Only the first selected row is used; picking row 2 returns templatesKeys[2]. The
                // list is cleared so it holds exactly one key, and hidden_values is left
                // untouched.
                var templateKey = templatesKeys[selectedRows.First()];
                display_values.Clear();
                display_values.Add(templateKey);

                context.Logger.LogInformation("Item returned = " + templateKey);

                return ActionResult.SUCCESS;
            }

            // Any result from the form other than SUCCESS is reported as CANCEL.
            return ActionResult.CANCEL;
        }
        catch (Exception ex)
        {
            // An exception is logged in full and shown to the user as a message, then the browse
            // is aborted.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
            return ActionResult.ABORT;
        }
    }

    /// <inheritdoc />
    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        => Task.FromResult(ActionResult.SUCCESS);
}
