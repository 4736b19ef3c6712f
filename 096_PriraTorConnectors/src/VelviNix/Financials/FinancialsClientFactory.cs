using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.BusinessView;
using VelviNix.FinancialsApis.DataModel;
using VelviNix.FinancialsApis.MessageHandlers;

namespace PriraTor.Connectors.VelviNix.Financials;

/// <summary>
/// Makes the Financials client for a connection type: Business View or Data Model (ConnectionTypeResolver maps a
/// client back to its type).
/// </summary>
public class FinancialsClientFactory(ILogger logger)
{
    public IFinancialsClient Create(ConnectionTypes connection_type, Uri service_url, AuthenticationHandler authentication_handler) =>
        connection_type switch
        {
            ConnectionTypes.BusinessView => new BusinessViewFinancialsClient(service_url, authentication_handler, logger),
            ConnectionTypes.DataModel => new DataModelFinancialsClient(service_url, authentication_handler, logger),
            _ => throw new NotSupportedException($"Connection type {connection_type} is not supported"),
        };
}
