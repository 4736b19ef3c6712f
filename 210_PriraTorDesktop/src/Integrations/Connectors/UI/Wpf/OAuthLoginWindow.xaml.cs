/*
 * Hosts a WebView2 control that takes the user through an OAuth authorization page and stops as
 * soon as the browser tries to navigate to the redirect URI. On load it clears RedirectedToUri,
 * creates the WebView2 environment and navigates to the authorization URI. NavigationStarting
 * compares each target with RedirectUri and, on a match, keeps the target, cancels that navigation
 * and closes the dialog with a true result. Closing clears the control profile's browsing data,
 * and the initialization and navigation-completed handlers only log.
 */
using System.ComponentModel;
using System.Windows;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;

namespace PriraTor.Desktop.Integrations.Connectors.UI.Wpf;

/// <summary>
/// Interaction logic for OAuthLoginWindow.xaml
/// </summary>
public partial class OAuthLoginWindow : Window
{
    public ILogger Logger { get; }
    private readonly IWebView2EnvironmentFactory _webView2EnvironmentFactory;
    public Uri AuthorisationUri { get; }
    public Uri RedirectUri { get; }
    /// <summary>
    /// Set only when a navigation matched RedirectUri; it holds the full target URI, including any
    /// query, for the caller to read after the dialog closes.
    /// </summary>
    public Uri? RedirectedToUri { get; private set; }

    public OAuthLoginWindow(ILogger logger, IWebView2EnvironmentFactory web_view_environment_factory, Uri authorisation_uri, Uri redirect_uri)
    {
        Logger = logger;
        _webView2EnvironmentFactory = web_view_environment_factory;
        AuthorisationUri = authorisation_uri;
        RedirectUri = redirect_uri;
        InitializeComponent();
    }

    private void WebBrowser_CoreWebView2InitializationCompleted(object? sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        if (e.IsSuccess)
        {
            Logger.LogDebug("WebView2 control initialised");
        }
        else
        {
            Logger.LogWarning("{ex}", e.InitializationException);
        }
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Cleared before navigation begins, so only a redirect seen after this load is reported.
        RedirectedToUri = null;
        var environment = await _webView2EnvironmentFactory.CreateAsync();
        // The CoreWebView2Environment should be specified when WebView2 is created. Otherwise the default environment
        // will be created which could be incompatible with the application's data folder.
        await WebBrowser.EnsureCoreWebView2Async(environment);
        Logger.LogInformation("Navigating to initial page '{Url}", AuthorisationUri);
        WebBrowser.Source = AuthorisationUri;
    }

    private void WebBrowser_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (e.IsSuccess)
        {
            Logger.LogInformation("Navigation completed: Url='{Url}', StatusCode={StatusCode}",
                WebBrowser.Source,
                e.HttpStatusCode);
        }
        else
        {
            Logger.LogWarning("Navigation failed: Url='{Url}', WebErrorStatus={WebErrorStatus}, StatusCode={StatusCode}, ",
                WebBrowser.Source,
                e.WebErrorStatus,
                e.HttpStatusCode);
        }
    }

    private void WebBrowser_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
    {
        Logger.LogInformation("Navigating to '{uri:l}'", e.Uri);
        // Targets that do not parse as absolute URIs are allowed through without comparison.
        if (!Uri.TryCreate(e.Uri, UriKind.Absolute, out var target_uri)) return;
        var url_matches_redirect = Uri.Compare(target_uri, RedirectUri, UriComponents.Scheme
                                                                | UriComponents.Host 
                                                                | UriComponents.Port 
                                                                | UriComponents.Path, UriFormat.SafeUnescaped,
            StringComparison.CurrentCultureIgnoreCase) == 0;
        if (url_matches_redirect)
        {
            Logger.LogInformation("Target URL matches redirect URL");
            RedirectedToUri = target_uri;
            // The navigation is cancelled so the redirect URI itself is never loaded in the
            // browser.
            e.Cancel = true;
            StopNavigationAndExit();
        }
    }

    private void StopNavigationAndExit()
    {
        WebBrowser.Stop();
        // Setting DialogResult on a window shown as a dialog closes it, and true is the result
        // that marks a captured redirect.
        DialogResult = true; 
    }

    /// <summary>
    /// Clear web browser data, e.g. cache, cookies, when the dialog is closed. The control doesn't hold IDispose so
    /// it can't automatically clear data when disposed.
    /// </summary>
    private async void Window_Closing(object? sender, CancelEventArgs e)
    {
        // An error while clearing is logged and does not stop the window from closing.
        try
        {
            // CoreWebView2 is null if the window closes before initialization finished, in which
            // case nothing is cleared.
            if (WebBrowser.CoreWebView2 != null)
            {
                Logger.LogDebug("Clearing browser data");
                await WebBrowser.CoreWebView2.Profile.ClearBrowsingDataAsync();
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("{ex}", ex);

        }
    }
}
