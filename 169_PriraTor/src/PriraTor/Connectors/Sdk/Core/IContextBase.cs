using PriraTor.Connectors.Sdk.Core;

using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// This is the interface that provides the 'Context' to the connector implementation.
    /// </summary>
    public interface IContextBase
    {
        ILogger Logger { get; }
        T? GetService<T>();
    }
}
