/*
 * Callback raised when an integration, identified by id and display name, is refused
 * authorisation.
 */
namespace PriraTor.Core.Integrations
{
    public interface IIntegrationEvents
    {
        public void OnUnauthorised(string integration_id, string display_name);
    }
}
