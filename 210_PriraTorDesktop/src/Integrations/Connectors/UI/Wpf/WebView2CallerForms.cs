using Microsoft.Web.WebView2.Core;

namespace PriraTor.Desktop.Integrations.Connectors.UI.Wpf;

/// <summary>
/// The environment as Core's factory hands it on (typed object, since Core does not reference WebView2): the desktop's
/// factory makes a CoreWebView2Environment, which the login window's browser is started with.
/// </summary>
internal static class WebView2CallerForms
{
    public static Task EnsureCoreWebView2Async(this Microsoft.Web.WebView2.Wpf.WebView2 web_view, object environment)
        => web_view.EnsureCoreWebView2Async((CoreWebView2Environment)environment);
}
