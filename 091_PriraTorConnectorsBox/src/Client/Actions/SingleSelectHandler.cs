/*
 * Shows the options in a single-choice list form owned by the context's window, with nothing
 * preselected. It returns the form's result together with the chosen option as a one-element
 * array, or an empty array when the form is not confirmed or nothing was picked.
 */
namespace PriraTor.Connectors.Box.Client.Actions;

using Microsoft.Extensions.Logging;
using Sdk.Client;
using Sdk.UI;

/// <summary>
/// Handles fields whose type is "enum" by letting the user pick one of the options.
/// </summary>
public class SingleSelectHandler : ISelectHandler
{
    public string FieldType => "enum";

    public (ActionResult Result, string[] Items) GetItems(IContext context, string[] options)
    {
        var action_result = context.GetService<IFormTools>()
                                   .ShowChooseFromListForm("Choose field value", string.Empty, options, (IEnumerable<int>?)null, false,
                                                           out IEnumerable<int> selected_indices, null, context.OwnerWindowHandle);

        if (action_result == ActionResult.Ok && selected_indices.Any())
        {
            // Only the first selected index is used, and it indexes straight into options, so the
            // form's indices must be positions in that array.
            var selected = options[selected_indices.First()];
            context.Logger.LogInformation($"Item returned = {selected}");
            return (action_result, new[] { selected });
        }

        return (action_result, Array.Empty<string>());
    }
}
