/*
 * Builds a DesktopSignInHandler for a given owner window from two OAuth2 sign-in handlers: a
 * WebBrowserSignInHandler given a wait dialog service, and a LoginDialogSignInHandler given a
 * login window service that hosts WebView2. The config file provider, WebView2 environment factory
 * and logger passed to the constructor are shared by everything it builds, while each Create call
 * makes new services and handlers bound to that call's owner handle.
 */
using PriraTor.Core.Integrations.Connectors.Authentication.OAuth2;
using PriraTor.Desktop.Integrations.Connectors.Authentication.OAuth2.UI;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

/// <summary>
/// Concrete implementation of <see cref="PriraTor.Core.Integrations.Connectors.IDesktopSignInHandlerFactory"/> for the application
/// </summary>
internal class DesktopSignInHandlerFactory : PriraTor.Core.Integrations.Connectors.IDesktopSignInHandlerFactory
{
    private readonly PriraTor.Core.Settings.IConfigFileProvider _configFileAccessor;
    private readonly Core.Integrations.Connectors.IWebView2EnvironmentFactory _webViewEnvironmentFactory;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    public DesktopSignInHandlerFactory(PriraTor.Core.Settings.IConfigFileProvider config_file_accessor, 
        PriraTor.Core.Integrations.Connectors.IWebView2EnvironmentFactory web_view_environment_factory, Microsoft.Extensions.Logging.ILogger logger)
    {
        _configFileAccessor = config_file_accessor;
        _webViewEnvironmentFactory = web_view_environment_factory;
        _logger = logger;
    }

    public DesktopSignInHandler Create(IntPtr owner_handle)
    {
        var wait_dialog_service = new Desktop.Integrations.Connectors.UI.WaitDialogService(_logger, _configFileAccessor.ConfigFile);
        var login_dialog_window_service = new Desktop.Integrations.Connectors.UI.OAuthLoginWindowService(_logger, _configFileAccessor.ConfigFile, _webViewEnvironmentFactory);
        var web_view2_handler = new WebBrowserSignInHandler(_logger, wait_dialog_service, owner_handle);
        var login_dialog_handler = new LoginDialogSignInHandler(_logger, login_dialog_window_service, owner_handle);
        // The handlers reach DesktopSignInHandler in this order, with the web browser handler
        // first and the login dialog handler second.
        var handlers = new IOAuth2SignInHandler[] { web_view2_handler, login_dialog_handler };
        return new DesktopSignInHandler(handlers);
    }
}
