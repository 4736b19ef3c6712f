/*
 * Provides a validation action that checks each field value against the custom attribute list for
 * one configured custom number. For each non-empty value it runs a REST search using the value as
 * the query, and the value passes only if a returned row has exactly that Id. Checking stops at
 * the first failing value, which adds an error message and yields Success with is_valid false.
 * Empty input gives is_valid true, and a client that can't be created gives Error.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

[Action("1b9c00c2-86cc-4de1-b008-b13ed4515ed4", DisplayName = "Validate Custom Attribute", Description = "Validates that a Custom Attribute Value ID exists for the specified Custom Number.",
    ResultSetting = typeof(Result), Browsing = ActionBrowsing.Instant)]
class CustomAttributeValidation : IValidation
{
    /// <summary>
    /// Key used both to define and to read the custom number setting.
    /// </summary>
    const string CUSTOM_NUMBER = "CustomNumber";

    private readonly Connector _connector;

    public CustomAttributeValidation(Connector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        // The default `$"{1}"` gives the text "1", in line with the fallback of 1 in LoadSettings.
        kfi_field_settings.AddTextSetting(CUSTOM_NUMBER, "Custom Number", 
            $"Custom Number to validate against.", 
            ConnectorTextBoxValidations.Number, 
            $"{1}");
        return true;
    }

    private CustomAttributeValidationSettings LoadSettings(ISettings action_settings)
    {
        // Passes 1 as the fallback to ValueAsInt32, the same as the setting's default.
        return new CustomAttributeValidationSettings
        {
            CustomNumber = action_settings[CUSTOM_NUMBER].ValueAsInt32(1)
        };
    }

    public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
    {
        // is_valid starts false so that an early Error return, from the catch or a failed client,
        // never reports a pass.
        is_valid = false;
        try
        {
            var settings = LoadSettings(validation_settings);
            // A value passes only if one of the returned rows has an Id equal to it.
            if (_connector.CreateClient(context, connection_settings, out var restClient))
            {
                // An empty sequence skips this loop and falls through to is_valid true.
                foreach (var value in values_to_validate)
                {
                    // Null or empty values are skipped and neither pass nor fail.
                    if (!String.IsNullOrEmpty(value))
                    {
                        var param = new CustomsQueryParams() { Query = value };
                        
                        // The async search is blocked on synchronously, because this interface
                        // method returns its result directly.
                        var customs = restClient!.SearchCustomAttributesAsync(settings.CustomNumber, param, "").GetAwaiter().GetResult().Data;
                        // When nothing is returned, this message is added and the else branch
                        // below then fails the value without adding a second message, because its
                        // own message needs a non-empty result.
                        if (customs is null || !customs.Any())
                        {
                            context.Logger?.LogWarning($"Search for Custom attribute '{value}' yielded no results");
                            validation_errors.Add($"Search for Custom attribute '{value}' yielded no results");
                        }
                        // Example: for the value "A1", rows with Ids "A1" and "A10" pass through
                        // the exact string match on "A1". If only "A10" is returned, "A1" fails
                        // even though the search found rows.
                        if (customs is not null && customs.Select(x => x.Id).Contains(value))
                        {
                            context.Logger?.LogInformation($"Found Custom: Number={settings.CustomNumber}, Id={value}");
                            is_valid = true;
                        }
                        else
                        {
                            if (customs is not null && customs.Any())
                            {
                                context.Logger?.LogWarning($"Custom attribute '{value}' was not found for Custom Number {settings.CustomNumber}");
                                validation_errors.Add($"Custom attribute '{value}' was not found for Custom Number {settings.CustomNumber}");
                            }
                            is_valid = false;
                            // Returns on the first failing value, so later values are not searched
                            // and add no messages.
                            return ActionResult.Success;
                        }
                    }
                }
                // Reached only when every non-empty value matched, or there were none.
                is_valid = true;
                return ActionResult.Success;
            }
            // Reached when CreateClient returns false; is_valid is still false.
            return ActionResult.Error;
        }
        catch (Exception ex)
        {
            context.Logger?.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ValidateValues Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }   
}

internal record CustomAttributeValidationSettings
{
    public int CustomNumber { get; init; }
}
