using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sdk.Service
{
    /// <summary>
    /// The minimal context passed to RegisterActions, Load, Heartbeat and Unload.
    /// </summary>
    public interface IBasicContext
    {
        /// <summary>
        /// A logger for this request. 
        /// </summary>
        ILogger Logger { get; }
    }
}
