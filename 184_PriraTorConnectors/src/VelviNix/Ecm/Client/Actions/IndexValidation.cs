/*
 * Validates a field by running a configured ECM view lookup and judging whether it returns rows.
 * SettingDefinitions offers the lookup query text and a list of validation modes built from each
 * mode's description, defaulting to SuccessWhenExists. ValidateValues loads those settings and
 * escapes and fills placeholders in the query. It then runs the query through SearchView on a
 * newly created client and sets is_valid according to the mode. The verdict comes from the query's
 * results alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

public class IndexValidation : IValidation
{
    private const string LOOKUP_QUERY = "LookupQuery";
    private const string VALIDATION_MODE = "ValidationMode";

    private readonly IClientConnector _connector;

    internal IndexValidation(IClientConnector connector)
    {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // Every enum member's description becomes a list choice, so a mode added to
        // IndexValidationModes appears here.
        var validationModes = Enum.GetValues(typeof(IndexValidationModes))
            .Cast<IndexValidationModes>()
            .Select(i => i.GetDescription())
            .ToArray();

        setting_definitions.AddTextSetting(LOOKUP_QUERY, "Lookup Query",
            "Lookup query to find an index if it exists");
        setting_definitions.AddListSetting(VALIDATION_MODE, "Validation Mode",
            "The validation mode to apply based on the lookup results",
            ConnectorEditModes.ReadAndWrite, IndexValidationModes.SuccessWhenExists.GetDescription(),
            validationModes);

        return true;
    }

    /// <summary>
    /// The mode list stores description text, so the saved value is converted back to the enum with
    /// GetValue.
    /// </summary>
    private static IndexValidationSettings LoadSettings(IContext context, ISettings validation_settings)
    {
        // Placeholders are left in place here; the query is escaped and replaced before it is
        // run.
        return new()
        {
            LookupQuery = validation_settings[LOOKUP_QUERY].Value,
            ValidationMode = validation_settings[VALIDATION_MODE].Value.GetValue<IndexValidationModes>()
        };
    }

    public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings,
        IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
    {
        // Set up front so every early return and the catch report invalid.
        is_valid = false;

        try
        {
            if (!_connector.CreateClient(context, connection_settings, out var client))
                return ActionResult.Error;

            var settings = LoadSettings(context, validation_settings);

            string lookupQuery = LookupQueryUtil.EscapeAndReplacePlaceholders(context, settings.LookupQuery);

            // Checked after escaping and replacement, so this tests the query that would actually
            // be sent.
            if (string.IsNullOrEmpty(lookupQuery))
            {
                context.Logger.LogWarning("Validation lookup must not be blank");
                validation_errors.Add("Validation lookup must not be blank");
                return ActionResult.Error;
            }

            context.Logger.LogInformation("Executing validation lookup");

            var lookupResult = client.SearchView(lookupQuery);

            // A failed query is an Error, distinct from a query that simply finds nothing.
            if (!lookupResult.Success)
            {
                context.Logger.LogInformation("Validation lookup query failed");
                context.LogUserErrorMessage("Validation lookup query failed.");
                return ActionResult.Error;
            }

            switch (settings.ValidationMode)
            {
                case IndexValidationModes.FailWhenExists:
                    // A null row set counts as no rows: zero matches gives is_valid true, two
                    // matches gives false.
                    is_valid = !(lookupResult.Value?.Any() ?? false);
                    return ActionResult.Success;

                case IndexValidationModes.SuccessWhenExists:
                // Any other mode value falls back to SuccessWhenExists, the same as the setting's
                // default.
                default:
                    is_valid = lookupResult.Value?.Any() ?? false;
                    return ActionResult.Success;
            }
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, while the user sees only its message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"ValidateValues Ex: {ex.Message}");

            return ActionResult.Error;
        }
    }
}
