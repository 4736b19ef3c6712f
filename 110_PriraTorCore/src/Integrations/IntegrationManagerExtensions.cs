// Written for the build: the extension forms of IntegrationManager's static helpers that the KFI code
// (FieldProcessing) calls on an IntegrationContext and on a provider list; they forward unchanged.
using PriraTor.Core.Integrations.Wrappers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

public static class IntegrationManagerExtensions
{
    public static IIntegrationSettings LoadKfiOrFieldConnectionSettings(this IntegrationContext context,
        IIntegrationWrapper integration,
        PriraTor.Configuration.Models.KfiConfiguration kfi,
        PriraTor.Configuration.Models.KfiFieldConfiguration field,
        bool using_alternative_edrms, ILogger logger,
        bool raise_initialised_event = true) =>
        IntegrationManager.LoadKfiOrFieldConnectionSettings(context, integration, kfi, field, using_alternative_edrms, logger, raise_initialised_event);

    public static T GetActionProviderByName<T>(this IEnumerable<T> action_providers, ref string action_id, ILogger logger)
        where T : IIntegrationActionProvider =>
        IntegrationManager.GetActionProviderByName(action_providers, ref action_id, logger);
}
