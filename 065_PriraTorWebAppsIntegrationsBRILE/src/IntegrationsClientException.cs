// Written for the build: the base of the integration client's exceptions (ForbiddenIntegrationException,
// SearchNotFoundException), which was not shipped.
namespace PriraTor.WebApps.Integrations.BRILELIN
{
    public class IntegrationsClientException : Exception
    {
        public IntegrationsClientException()
        {
        }

        public IntegrationsClientException(string message) : base(message)
        {
        }
    }
}
