using System.Net.Http;

using PriraTor.Connectors.FentaRen.AltusEcm.Library;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.MessageHandlers;

/// <summary>
/// Implements message handling for impersonation of the Altus ECM API
/// </summary>
/// <remarks>
/// If the <see cref="IAuthenticationHandler"/> supports impersonation the EcmUserId header will be set
/// with the username.
/// This setting is required to verify access to ECM documents using the OAuth2 client-credentials flow necessary
/// for background services.
/// </remarks>
internal class ImpersonationMessageHandler : DelegatingHandler
{
    private const string ECM_USER_ID = "EcmUserId";

    private readonly IAuthenticationHandler _authenticationHandler;

    public ImpersonationMessageHandler( IAuthenticationHandler authentication_handler )
    {
        _authenticationHandler = authentication_handler;
    }

    protected override Task<HttpResponseMessage> SendAsync( HttpRequestMessage request, CancellationToken cancellation_token )
    {
        // Remove, then add, so a resent request carries one EcmUserId value rather than a second
        // appended one.
        if( request.Headers.Contains( ECM_USER_ID ) )
        {
            request.Headers.Remove( ECM_USER_ID );
        }

        // A null or empty username means no EcmUserId header is sent.
        if( !String.IsNullOrEmpty( _authenticationHandler.Username ) )
        {
            request.Headers.Add( ECM_USER_ID, _authenticationHandler.Username );
        }

        return base.SendAsync( request, cancellation_token );
    }
}
