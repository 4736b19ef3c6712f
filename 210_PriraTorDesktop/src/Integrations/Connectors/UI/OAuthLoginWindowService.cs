/*
 * Shows an OAuthLoginWindow as a modal dialog for one authorization request and returns both the
 * dialog result and the URI the window captured on reaching the redirect URI. Placement and
 * display go through WindowManagerDeprecated.PositionAndShowDialog using the config file.
 */
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Desktop.Integrations.Connectors.UI.Wpf;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

public class OAuthLoginWindowService : IOAuthLoginWindowService
{
    private readonly ILogger _logger;
    private readonly PriraTor.Settings.IConfigFile _configFile;
    private readonly IWebView2EnvironmentFactory _webViewEnvironmentFactory;

    public OAuthLoginWindowService(ILogger logger, PriraTor.Settings.IConfigFile config_file, 
        IWebView2EnvironmentFactory web_view_environment_factory)
    {
        _logger = logger;
        _configFile = config_file;
        _webViewEnvironmentFactory = web_view_environment_factory;
    }
    public (bool? Success, Uri? RedirectedToUri) ShowWindow(Uri authorization_uri, Uri redirect_uri, IntPtr? owner_handle = null)
    {
        var login_dialog = new OAuthLoginWindow(_logger, _webViewEnvironmentFactory, authorization_uri, redirect_uri);
        // With no owner handle given, IntPtr.Zero is passed as the owner.
        var result = WindowManagerDeprecated.PositionAndShowDialog(_configFile, login_dialog, 
            owner_handle ?? IntPtr.Zero, _logger);
        // RedirectedToUri stays null unless the window saw a navigation matching the redirect URI.
        return (result, login_dialog.RedirectedToUri);
    }
}
