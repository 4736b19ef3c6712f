/*
 * Validates a field value by asking an external integration. It picks the integration from the
 * field's alternative setting or from the KFI's default, builds an integration context, loads
 * connection and action settings, and calls the validation provider chosen by the field's action
 * id with the single input value. The provider's outcome, whether the value passed, and any
 * messages are then turned into one InputTextValidationResult. On a rejected value the field can
 * substitute a configured text, show a configured message, or fall back to provider or generic
 * messages. No state is kept between calls.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class IntegrationValidationValidator : IInputTextValidator
{
    private readonly IntegrationManager _integrationManager;
    private readonly IIntegrationEvents _integrationEvents;
    private readonly ILogger _logger;

    public IntegrationValidationValidator(IntegrationManager integration_manager, IIntegrationEvents integration_events, ILogger logger)
    {
        _integrationManager = integration_manager;
        _integrationEvents = integration_events;
        _logger = logger;
    }

    public string Name => "IntegrationValidation";

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        var field_config = context.Field;
        string integration_id;
        bool field_uses_multiple_integrations;
        // A non-empty AlternativeEdrms overrides the KFI's integration type and marks the field as
        // using its own integration. LoadKfiOrFieldConnectionSettings receives that mark as
        // field_uses_multiple_integrations.
        if (string.IsNullOrEmpty(field_config.AlternativeEdrms))
        {
            integration_id = context.Kfi.EdrmsIntegrationType ?? string.Empty;
            field_uses_multiple_integrations = false;
        }
        else
        {
            integration_id = field_config.AlternativeEdrms;
            field_uses_multiple_integrations = true;
        }

        var integrationName = _integrationManager.IdToName(integration_id);
        var values_to_validate = new List<string>();
        values_to_validate.Add(input_text);
        // This starting value is replaced on each branch below before the switch reads it.
        var result = IntegrationActionResult.UserCancelled;
        var value_validated = false;
        var extra_messages = new List<string>();
        // The integration must both exist and support KFI validation; otherwise the result is
        // Error with an explanatory message.
        if (_integrationManager.IntegrationExistsFiltered(integration_id, IntegrationFilters.SupportsKfiValidation))
        {
            var intContext = new IntegrationContext(context.AppContext, context.OwnerWindow, context.ItemProgressFactory, context.PlaceholderReplacer, context.IsHeadless);
            //transfer down the adhoc system properties from Email/Qu configs etc.
            intContext.PluginAdhocSettings = field_config.PluginSettings.SystemProperties;
            var integration = _integrationManager.GetIntegration(context.AppContext, integration_id, intContext, IntegrationFilters.SupportsKfiValidation, _integrationEvents);
            var settings = IntegrationManager.LoadKfiOrFieldConnectionSettings(intContext, integration, context.Kfi, context.Field, field_uses_multiple_integrations, _logger);
            var validateActionParamSetName = context.Field.ConnectorValidationActionId;
            // The action name is passed by ref and may be changed by the lookup. The error message
            // below uses the value as it stands after the lookup.
            var validationProvider = IntegrationManager.GetActionProviderByName(integration.ValidationProviders, ref validateActionParamSetName, _logger);
            if (validationProvider != null)
            {
                // Action settings come from the field configuration, while the connection settings
                // loaded above come from the KFI or the field.
                var settings_container = new ActionSettingsContainerBuilder().ForValidation(field_config);
                var action_settings = validationProvider.LoadSettings(intContext, settings_container, null);
                result = validationProvider.ValidateValues(intContext, settings, action_settings, values_to_validate, out value_validated, extra_messages);
            }
            else
            {
                var err = $"Could not find action type '{validateActionParamSetName}' for integration '{integrationName}'";
                extra_messages.Add(err);
                _logger.LogError("IsFieldValueValidInternal() - " + err);
                result = IntegrationActionResult.Error;
            }
        }
        else
        {
            var err = "Integration " + integrationName + " not found or does not support validation";
            extra_messages.Add(err);
            _logger.LogError("ValidateValue() - " + err);
            result = IntegrationActionResult.Error;
        }

        // Empty messages are dropped so that First() below picks a message that has text.
        extra_messages.RemoveAll(item => string.IsNullOrEmpty(item));
        switch (result)
        {
            case IntegrationActionResult.UserAccepted:
                // UserAccepted means only that the lookup ran; value_validated says whether the
                // value was found valid.
                if (value_validated)
                {
                    return InputTextValidationResult.Success();
                }
                else
                {
                    //check if we should substitute a value for validation failure
                    if (context.Field.EnableOdbcValidationErrorSubstitutionText)
                    {
                        _logger.LogInformation(integrationName + " Validate value '" + input_text + "' failed, using substitution value instead");
                        var substitutedOutcome = InputTextValidationResult.Success();
                        substitutedOutcome.ChangeInputText(InputTextSourceTypes.Automatic, context.PlaceholderReplacer.Replace(field_config.OdbcValidationErrorSubstitutionText));
                        return substitutedOutcome;
                    }

                    // Failure messages are tried in this order: the configured fail message after
                    // placeholder replacement and trimming, then the first provider message, then
                    // a generic message naming the integration and the value.
                    if (!string.IsNullOrWhiteSpace(field_config.ValidateOdbcFailMessage))
                    {
                        return InputTextValidationResult.Failure(
                            context.PlaceholderReplacer.Replace(field_config.ValidateOdbcFailMessage).Trim(),
                            ValidationErrorCodes.Fail
                        );
                    }

                    if (extra_messages.Any())
                    {
                        return InputTextValidationResult.Failure(extra_messages.First(), ValidationErrorCodes.Fail);
                    }

                    return InputTextValidationResult.Failure(integrationName + " Validate value '" + input_text + "' failed", ValidationErrorCodes.Fail);
                }

            case IntegrationActionResult.UserCancelled:
                return InputTextValidationResult.Failure(integrationName + " Validation Lookup Was Cancelled", ValidationErrorCodes.Fail);
            // Error, and any result other than UserAccepted or UserCancelled, logs a warning and
            // reports the first message or "Validation error".
            default:
                if (extra_messages.Any())
                {
                    _logger.LogWarning("Integration validation lookup failed. Error = " + extra_messages.First());
                    return InputTextValidationResult.Failure(extra_messages.First(), ValidationErrorCodes.Fail);
                }

                _logger.LogWarning("Integration validation lookup failed");
                return InputTextValidationResult.Failure("Validation error", ValidationErrorCodes.Fail);
        }
    }
}
