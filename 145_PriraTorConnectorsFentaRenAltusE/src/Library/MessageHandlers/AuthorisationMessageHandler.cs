using System.Net.Http;
using System.Net.Http.Headers;

using PriraTor.Connectors.FentaRen.AltusEcm.Library;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.MessageHandlers;

/// <summary>
/// Implements a message handler which ensures that a request is authorised using the token from an <see cref="IAuthenticationHandler"/>.
/// </summary>
/// <remarks>
/// When a request fails with unauthorised a request for a new token is sent to the <see cref="IAuthenticationHandler"/>.
/// The <see cref="HttpRequestMessage"/> is resent and the response from this is returned as the final result.
/// </remarks>
internal class AuthorisationMessageHandler : DelegatingHandler
{
    private const string ECM_USER_ID = "EcmUserId";

    private readonly IAuthenticationHandler _authorisationHandler;

    public AuthorisationMessageHandler( IAuthenticationHandler authorisation_handler )
    {
        _authorisationHandler = authorisation_handler;
    }

    protected override async Task<HttpResponseMessage> SendAsync( HttpRequestMessage request, CancellationToken cancellation_token )
    {
        var response = await SendAuthorisedAsync( request, cancellation_token ).ConfigureAwait( false );

        // There is only one retry. A second 401 is returned to the caller as it is.
        if( response.StatusCode == System.Net.HttpStatusCode.Unauthorized )
        {
            // Invalidate first so the next GetAccessTokenAsync does not hand back the token that
            // was just rejected.
            await _authorisationHandler.InvalidateAsync( cancellation_token ).ConfigureAwait( false );
            // Only the second response is returned, so the first is disposed before the resend.
            response.Dispose();

            response = await SendAuthorisedAsync( request, cancellation_token ).ConfigureAwait( false );
        }

        return response;
    }

    private async Task<HttpResponseMessage> SendAuthorisedAsync( HttpRequestMessage request, CancellationToken cancellation_token )
    {
        var access_token = await _authorisationHandler.GetAccessTokenAsync( cancellation_token )
                                                      .ConfigureAwait( false );

        request.Headers.Authorization = new AuthenticationHeaderValue( "Bearer", access_token );

        // Remove before Add because Headers.Add appends. Without it, the retry would carry the
        // username twice.
        if( request.Headers.Contains( ECM_USER_ID ) )
        {
            request.Headers.Remove( ECM_USER_ID );
        }

        if( !String.IsNullOrEmpty( _authorisationHandler.Username ) )
        {
            request.Headers.Add( ECM_USER_ID, _authorisationHandler.Username );
        }

        return await base.SendAsync( request, cancellation_token ).ConfigureAwait( false );
    }
}
