// Written for the build: the folder the embedded browser keeps its profile in (WebView2UserDataFolder implements
// it, WebView2EnvironmentFactory reads it).
namespace PriraTor.Desktop.Integrations.Connectors;

internal interface IWebView2UserDataFolder
{
    string Path { get; }
}
