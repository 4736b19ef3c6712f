// Written for the build: the factory 089's BrilelinModule resolves for the integration-services client. The client
// talks to the configured endpoint, each request signed by the authentication handler the settings call for (the
// API key, or none); certificate errors are ignored only where the endpoint says so.
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.BRILELIN.Authentication;

namespace PriraTor.WebApps.Integrations.BRILELIN;

public class ClientFactory
{
    private readonly Func<Endpoint> _endpoint;
    private readonly IAuthenticationIntegrationHandlerFactory _authentication;

    public ClientFactory(Func<Endpoint> endpoint, IAuthenticationIntegrationHandlerFactory authentication)
    {
        _endpoint = endpoint;
        _authentication = authentication;
    }

    public IIntegrationServicesClient CreateIntegrationsClient()
    {
        var endpoint = _endpoint();
        var inner = new HttpClientHandler();
        if (endpoint.IgnoreSslErrors)
            inner.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;
        var http = new HttpClient(new SigningHandler(_authentication.GetAuthentication(), inner));
        return new IntegrationServicesClient(endpoint.Uri.ToString().TrimEnd('/') + "/", http);
    }

    private sealed class SigningHandler : DelegatingHandler
    {
        private readonly IAuthenticationIntegrationHandler _authentication;

        public SigningHandler(IAuthenticationIntegrationHandler authentication, HttpMessageHandler inner) : base(inner)
        {
            _authentication = authentication;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await _authentication.Authenticate(request, cancellationToken);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
