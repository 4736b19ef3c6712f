/*
 * Runs an OAuth browser sign-in in a modal window hosting a WebView2 control. On load it creates a
 * WebView2 environment through the injected factory, initialises the control with it, then
 * navigates to the authorisation URI. Every navigation is checked against the redirect URI. On a
 * match, the full target URI, query included, is captured in RedirectedToUri, the navigation is
 * cancelled and the dialog closes with true. When the window closes, the profile's browsing data
 * is cleared.
 */
using PriraTor.Core.Integrations.Connectors;

using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;

using System.Windows;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

public partial class OAuthLoginWindow : Window
{
    private readonly IWebView2EnvironmentFactory _webView2EnvironmentFactory ;

    public ILogger Logger { get; }
    public Uri AuthorisationUri { get; }
    public Uri RedirectUri { get; }
    /// <summary>
    /// Stays null unless a navigation matched the redirect URI; Window_Loaded also resets it to
    /// null.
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

    /// <summary>
    /// Failure here is only logged; the window remains open.
    /// </summary>
    private void WebBrowser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        if (e.IsSuccess == true)
        {
            Logger.LogDebug("WebView2 control initialised");
        }
        else
        {
            Logger.LogWarning(e.InitializationException, e.InitializationException.ToString());
        }
    }

    /// <summary>
    /// Source is set only after EnsureCoreWebView2Async finishes. Setting it earlier would let the
    /// control initialise itself with a default environment instead of the one from the factory.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        RedirectedToUri = null;

        var environment = await _webView2EnvironmentFactory.CreateAsync();
        await WebBrowser.EnsureCoreWebView2Async(environment);

        Logger.LogInformation("Navigating to initial page '{Url}", AuthorisationUri);
        WebBrowser.Source = AuthorisationUri;
    }

    /// <summary>
    /// Logging only; a failed navigation does not close the window or change the result.
    /// </summary>
    private void WebBrowser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (e.IsSuccess == true)
        {
            Logger.LogInformation("Navigation completed: Url='{Url}', StatusCode={StatusCode}", WebBrowser.Source, e.HttpStatusCode);
        }
        else
        {
            Logger.LogWarning("Navigation failed: Url='{Url}', WebErrorStatus={WebErrorStatus}, StatusCode={StatusCode}, ", WebBrowser.Source, e.WebErrorStatus, e.HttpStatusCode);
        }
    }

    private void WebBrowser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
        Logger.LogInformation("Navigating to '" + e.Uri + "'");

        // A target that cannot be parsed as an absolute URI is left to load normally.
        if (Uri.TryCreate(e.Uri, UriKind.Absolute, out var target_uri) == false)
            return;

        // Compare the URI's without the query (which is allowed to vary)
        if (Uri.Compare(target_uri, RedirectUri, UriComponents.Scheme | UriComponents.Host | UriComponents.Port | UriComponents.Path, UriFormat.SafeUnescaped, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
            Logger.LogInformation("Target URL matches redirect URL");
            RedirectedToUri = target_uri;
            e.Cancel = true;
            StopNavigationAndExit();
        }
    }

    /// <summary>
    /// Setting DialogResult on the modal window closes it, and ShowDialog returns true.
    /// </summary>
    private void StopNavigationAndExit()
    {
        WebBrowser.Stop();
        DialogResult = true;
    }

    /// <summary>
    /// As an async void handler it returns at the first await, so closing goes ahead without
    /// waiting for the clear to finish. Failures are only logged.
    /// </summary>
    private async void Window_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // This removes the session cookie and anything else it has cached in memory
            if (WebBrowser.CoreWebView2 != null)
            {
                Logger.LogDebug("Clearing browser data");
                await WebBrowser.CoreWebView2.Profile.ClearBrowsingDataAsync();
            }
        }
        catch (Exception exception)
        {
            Logger.LogWarning(exception, exception.ToString());
        }
    }
}
