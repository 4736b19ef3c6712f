/*
 * Applies a list field's configured default value after placeholder substitution. A "#n" form
 * selects the nth item, counting from one. Any other non-empty text selects the item with that
 * text. Returns true only when a selection succeeds; every failure is logged and returns false.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Kfis;

using Microsoft.Extensions.Logging;

using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

internal static class FieldListValue
{
    public static bool SelectDefaultItem(KfiFieldContext field_context, FieldValueManager field_value_manager,
        PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        var field_configuration = field_context.FieldConfiguration;
        if (!string.IsNullOrEmpty(field_configuration.ListDefaultValue))
        {
            var default_value = placeholder_replacer.Replace(field_configuration.ListDefaultValue);

            // With ListCount 5, "#3" selects index 2, while "#0", "#6" or "#x" are rejected.
            // Parsing uses the replaced text, but the malformed-position log shows the raw
            // configured value.
            if (default_value.StartsWith("#"))
            {
                var str_value = default_value[1..].Trim();
                if (int.TryParse(str_value, out var list_sequence))
                {
                    if (list_sequence <= field_context.State.ListCount && list_sequence > 0)
                    {
                        logger.LogInformation("Selecting list item #{default_value}", list_sequence);
                        return field_value_manager.SelectListItemAtIndex(list_sequence - 1, FieldSourceInformation.Automatic(AutomaticValueSources.Default));
                    }

                    logger.LogInformation("Unable to select list value at position {pos}, there are not that many entries in the list", list_sequence);
                }
                else
                {
                    logger.LogInformation("Unable to select list value at position '{value}', should be like #1, #2 or #3", field_configuration.ListDefaultValue);
                }
            }
            else if (!string.IsNullOrEmpty(default_value))
            {
                logger.LogInformation("Selecting list item '{value}'", default_value);

                if (field_value_manager.SelectListItemByText(default_value, FieldSourceInformation.Automatic(AutomaticValueSources.Default)))
                {
                    return true;
                }

                logger.LogInformation("Could not find item in list");
            }
        }

        return false;
    }
}
