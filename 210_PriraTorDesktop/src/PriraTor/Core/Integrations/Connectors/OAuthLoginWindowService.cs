/*
 * Opens a modal OAuth login window and reports how it ended, returning the dialog result paired
 * with the URI the window was redirected to.
 */
using System;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

public class OAuthLoginWindowService :
    IOAuthLoginWindowService
{
    private readonly ILogger _logger;
    private readonly IConfigFile _configFile;
    private readonly IWebView2EnvironmentFactory _webViewEnvironmentFactory;

    public OAuthLoginWindowService(
        ILogger logger,
        IConfigFile config_file,
        IWebView2EnvironmentFactory web_view_environment_factory)
    {
        _logger = logger;
        _configFile = config_file;
        _webViewEnvironmentFactory = web_view_environment_factory;
    }

    public (bool? result, Uri? redirect_uri) ShowWindow(
        Uri authorization_uri,
        Uri redirect_uri,
        nint? owner_handle = null)
    {
        // A new window is built on each call, so redirect state from an earlier login never
        // carries over.
        var window = new Desktop.Integrations.UI.Wpf.OAuthLoginWindow(
            _logger,
            _webViewEnvironmentFactory,
            authorization_uri,
            redirect_uri);

        // C# evaluates tuple elements in order, so RedirectedToUri is read only after the show
        // helper returns; a null owner handle becomes IntPtr.Zero.
        return (
            WindowManagerDeprecated.PositionAndShowDialog(
                _configFile, window, owner_handle ?? IntPtr.Zero, _logger),
            window.RedirectedToUri);
    }
}
