/*
 * Ignores unauthorised-integration notifications; the private constructor leaves the shared
 * Instance as the only object.
 */
namespace PriraTor.Core.Integrations;

public class NullIntegrationEvents : IIntegrationEvents
{
    private NullIntegrationEvents() { }

    public static NullIntegrationEvents Instance { get; } = new NullIntegrationEvents();

    public void OnUnauthorised(string integration_id, string display_name) { }
}
