/*
 * CreateAsync throws synchronously rather than returning a faulted task, so no environment is
 * made.
 */
namespace PriraTor.Core.Integrations.Connectors;

class NotSupportedWebView2EnvironmentFactory : IWebView2EnvironmentFactory
{
    public Task<object> CreateAsync()
    {
        throw new NotSupportedException("WebView2 is not supported in this context");
    }
}
