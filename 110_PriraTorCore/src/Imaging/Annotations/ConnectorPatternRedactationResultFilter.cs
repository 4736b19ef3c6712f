/*
 * Filters pattern-redaction matches by sending each matched text, one at a time, to a connector
 * validation action and keeping only the matches reported valid. The constructor stores the
 * connector and action ids, the two settings stores, the placeholder replacer and the UI context,
 * and every request reuses them. Filter builds one executor per call, waits synchronously for each
 * validation, and stops at the first cancel or failure, discarding any matches kept so far.
 */
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Imaging.Annotations;

class ConnectorPatternRedactationResultFilter : IPatternRedactionResultFilter
{
    private readonly ConnectorActionExecutorFactory _connectorActionExecutorFactory;

    private readonly string _connectorId;

    private readonly string _actionId;

    private readonly IConnectorSettingsStore _connectionSettingsStore;

    private readonly IConnectorSettingsStore _validationSettingsStore;

    private readonly PlaceholderReplacer _placeholderReplacer;

    private readonly ConnectorUIContext _uiContext;

    private ILogger _logger;

    public ConnectorPatternRedactationResultFilter(
        ConnectorActionExecutorFactory connector_action_executor_factory, string connector_id, string action_id, IConnectorSettingsStore connector_settings_store, IConnectorSettingsStore validation_settings_store, PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, ILogger logger)
    {
        _connectorActionExecutorFactory = connector_action_executor_factory;
        _connectorId = connector_id;
        _actionId = action_id;
        _connectionSettingsStore = connector_settings_store;
        _validationSettingsStore = validation_settings_store;
        _placeholderReplacer = placeholder_replacer;
        _uiContext = ui_context;
        _logger = logger;
    }

    /// <summary>
    /// An empty input list makes no connector calls and returns success with an empty list, and
    /// kept matches stay in input order. Example: with three matches where the second is reported
    /// invalid, two are returned; if the third call fails instead, the whole call returns that
    /// error and nothing is kept.
    /// </summary>
    public RedactionPatternFilterResult Filter(IReadOnlyList<PatternRedactionResult> results)
    {
        List<PatternRedactionResult> filtered_list = [];

        var action_handler = new ValidateValuesHandler();
        var action_executor = _connectorActionExecutorFactory.Create<IValidation, ValidateValuesRequest, ValidateValuesResult>(action_handler);

        foreach (var result in results)
        {
            _logger.LogDebug("Checking pattern redaction result '{RedactText}' is valid", result.RedactedText);

            var validate_request = CreateValidationRequest(result.RedactedText);

            // Blocks on the async call with no cancellation token, so the calling thread waits
            // until the connector responds for this match.
            var result2 = action_executor.ExecuteAsync(validate_request, default).GetAwaiter().GetResult();

            // User OK'd data and it's valid
            switch (result2.Result)
            {
                case ActionProviderResult.Ok:
                    if (result2.ValuesAreValid)
                    {
                        _logger.LogInformation("Found valid pattern redaction result '{RedactText}'", result.RedactedText);
                        filtered_list.Add(result);
                    }

                    break;
                // A cancel from the connector aborts the whole filter, not just this match, and
                // returns an error with a fixed message.
                case ActionProviderResult.Cancel:
                    return RedactionPatternFilterResult.Error("User cancelled operation.");

                default:
                    return RedactionPatternFilterResult.Error(result2.ErrorMessage);
            }
        }

        return RedactionPatternFilterResult.Success(filtered_list);
    }

    /// <summary>
    /// Each request validates exactly one value and uses a fresh default connection profile
    /// reference with no local connection id.
    /// </summary>
    private ValidateValuesRequest CreateValidationRequest(string validate_text)
    {
        var validate_request = new ValidateValuesRequest()
        {
            ConnectorId = _connectorId,
            ConnectionProfileReference = new ConnectionProfileReference(),
            LocalConnectionId = null,
            LocalConnectionSettingsStore = _connectionSettingsStore,
            ActionId = _actionId,
            ActionSettingsStore = _validationSettingsStore,
            PlaceholderReplacer = _placeholderReplacer,
            UIContext = _uiContext,
            ValuesToValidate = [validate_text],
        };

        return validate_request;
    }
}
