// Interface the code implements and calls; written from its implementors (NotSupportedWebView2EnvironmentFactory.cs).

namespace PriraTor.Core.Integrations.Connectors;

public interface IWebView2EnvironmentFactory
{
    Task<object> CreateAsync();
}
