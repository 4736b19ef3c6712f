/*
 * Runs a validation action through the base ExecuteAsync and reports whether the connector
 * accepted the settings. The mapped status, errors and authorisation flag come back with the
 * verdict.
 */
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Validation;
using PriraTor.WebApps.Integrations.Abstractions;
using IntegrationClient = PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors.Actions;

/// <summary>
/// Runs one validation action of a connector instance; the values pass when the connector
/// answers Ok.
/// </summary>
internal class ValidationActionProvider : ConnectorActionProvider<IValidator>, IIntegrationValidationActionProvider
{
    public ValidationActionProvider(ConnectorInstance instance, ConnectorExecutor executor, IValidator provider, IntegrationOptions? options, SettingValueMapper settingValueMapper)
        : base(instance, executor, provider, options, settingValueMapper)
    {
    }

    /// <summary>
    /// Unlike the other providers, definitions come back directly as a read-only list rather than a
    /// task.
    /// </summary>
    public IReadOnlyList<IntegrationClient.Setting> SettingsDefinitions(CancellationToken cancellationToken) => GetSettingsDefinitions();

    public async ValueTask<ValidationResult> Validate(IDictionary<string, string> validationSettings, CancellationToken cancellationToken)
    {
        return await ExecuteAsync(validationSettings, async (context, connectionSettings, clientAuthorisation, settings) =>
        {
            var result = await Provider.ValidateAsync(context, connectionSettings, clientAuthorisation, settings, cancellationToken);
            // Succeeded compares the connector's raw status with StatusCodes.Ok before any
            // mapping, so any status other than Ok yields false whatever StatusCode maps it to.
            return new ValidationResult
            {
                Succeeded = result.Status == StatusCodes.Ok,
                StatusCode = StatusCodeMapper.Map(result.Status),
                InteractiveAuthorisationRequired = result.InteractiveAuthorisationRequired,
                Errors = Errors(result)
            };
        });
    }
}
