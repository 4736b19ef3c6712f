/*
 * Hands out a ConnectorLogger, so callers can get one without knowing how it is built.
 */
using PriraTor.Connectors.Manifest;

namespace PriraTor.ConnectorsHost
{
    internal interface IConnectorLoggerProvider
    {
        ConnectorLogger GetLogger();
    }
}
