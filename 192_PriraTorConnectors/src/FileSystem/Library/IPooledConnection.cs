using PriraTor.Connectors.FileSystem.Library.Models;

namespace PriraTor.Connectors.FileSystem.Library
{
    /// <summary>
    /// Contains a shared connection object and the associated connection parameters used to connect if required.
    /// </summary>
    public interface IPooledConnection : IDisposable
    {
        /// <summary>
        /// Gets the network connection object
        /// </summary>
        NetworkConnection Connection { get; }

        /// <summary>
        /// Gets the network share parameters used to connect to the share
        /// </summary>
        NetworkShareParameters Parameters { get; }
    }
}
