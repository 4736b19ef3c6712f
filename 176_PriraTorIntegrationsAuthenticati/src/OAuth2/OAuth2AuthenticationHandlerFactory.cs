/*
 * Creates authentication handlers from options. Each call builds a fresh authorisation flow, while
 * every handler shares the one sign-in handler and token manager given to this factory. Disposing
 * the factory disposes that shared token manager when it is disposable, so handlers created
 * earlier should not be used afterwards.
 */
using System;
using PriraTor.Collections;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2;

public class OAuth2AuthenticationHandlerFactory
    : IOAuth2AuthenticationHandlerFactory, IDisposable
{
    private readonly ILogger _logger;
    private readonly OAuth2AuthorisationFlowFactory _authorisationFlowFactory;
    private readonly IOAuth2SignInHandler _signInHandler;
    private readonly IOAuth2TokenManager _tokenManager;
    private bool _isDisposed;

    public OAuth2AuthenticationHandlerFactory(
        ILogger logger,
        OAuth2AuthorisationFlowFactory authorisation_flow_factory,
        IOAuth2SignInHandler signin_handler,
        IOAuth2TokenManager token_manager)
    {
        _logger = logger;
        _authorisationFlowFactory = authorisation_flow_factory;
        _signInHandler = signin_handler;
        _tokenManager = token_manager;
    }

    /// <inheritdoc/>
    public IOAuth2AuthenticationHandler Create(OAuth2AuthenticationOptions options)
    {
        var authorisation_flow = _authorisationFlowFactory.Create(options);
        // The desktop redirect URI from the options is the one used for interactive sign-in.
        return new OAuth2AuthenticationHandler(_logger, authorisation_flow, _signInHandler, _tokenManager, options.DesktopRedirectUri);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls harmless, so the token manager is disposed at most
        // once.
        if (!_isDisposed)
        {
            if (disposing)
            {
                (_tokenManager as IDisposable)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
