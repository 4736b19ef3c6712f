/*
 * SettingsDefinitions is synchronous and returns a list, while Validate returns a ValueTask.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Integrations.Abstractions;

public interface IIntegrationValidationActionProvider
{
    IReadOnlyList<Setting> SettingsDefinitions(CancellationToken cancellationToken);

    ValueTask<ValidationResult> Validate(IDictionary<string, string> validationSettings,
        CancellationToken cancellationToken);
}
