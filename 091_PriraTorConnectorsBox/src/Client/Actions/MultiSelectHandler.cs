/*
 * Lets the user pick several values for a "multiSelect" field from a list and returns them joined
 * into a single string. GetItems shows a multi-select list form and maps the chosen indices back
 * to the option strings.
 */
namespace PriraTor.Connectors.Box.Client.Actions;

using Library;
using Microsoft.Extensions.Logging;
using Sdk.Client;
using Sdk.UI;

public class MultiSelectHandler : ISelectHandler
{
    /// <summary>
    /// Gets the Field type to handle
    /// </summary>
    public string FieldType
    {
        get
        {
            // The field type string this handler is registered for; it must match the type name
            // used by the fields it serves.
            return "multiSelect";
        }
    }

    #region ISelectHandler

    /// <summary>
    /// Returns the items available to select from
    /// </summary>
    /// <returns>The action result and the selected values.</returns>
    public (ActionResult Result, string[] Items) GetItems(
     IContext context,
     string[] options
)
    {
        // Show the choose from list form
        var action_result = context.GetService<IFormTools>()
                                             .ShowChooseFromListForm(
                                                                     "Choose field value",
                                                                     /*label:*/ string.Empty,
                                                                     options,
                                                                     /*selected:*/ (IEnumerable<int>?)null,
                                                                     /*multi_select:*/ true,
                                                                     out var multiple_selected_indices,
                                                                     /*display_member:*/ null,
                                                                     context.OwnerWindowHandle);


        // Any result other than Ok returns that result with an empty array, so callers get no
        // value to apply.
        if (action_result == ActionResult.Ok)
        {
            // Indices index straight into options. For example, options ["A","B","C"] with indices
            // 0 and 2 give "A" and "C", joined with the upload delimiter into one string. Choosing
            // nothing but pressing OK yields an array holding one empty string.
            var selectedValues = multiple_selected_indices.Select(x => options[x]);
            var allSelected = string.Join(BoxConstants.UPLOAD_MULTI_FIELD_DELIMITER, selectedValues);
            context.Logger.LogInformation($"Item returned = {allSelected}");

            return (action_result, new[] { allSelected });
        }

        return (action_result, Array.Empty<string>());
    }

    #endregion
}
