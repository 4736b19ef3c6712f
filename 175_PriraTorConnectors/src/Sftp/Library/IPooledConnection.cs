/*
 * A connection instance that also exposes the ConnectionOptions it carries.
 */
namespace PriraTor.Connectors.Sftp.Library
{
    internal interface IPooledConnection : IConnectionInstance
    {
        ConnectionOptions Parameters { get; }
    }
}
