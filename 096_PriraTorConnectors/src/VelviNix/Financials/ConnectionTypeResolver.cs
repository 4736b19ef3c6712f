/*
 * Works out the ConnectionTypes value from the concrete class of a financials client.
 */
using System;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.BusinessView;
using VelviNix.FinancialsApis.DataModel;

namespace PriraTor.Connectors.VelviNix.Financials;

public static class ConnectionTypeResolver
{
    public static ConnectionTypes Resolve(IFinancialsClient client)
    {
        ConnectionTypes result;

        // The checks use is, so subclasses of either client also resolve. Any other client, or
        // null, throws NotSupportedException, and for null the type name in the message is empty.
        if (client is BusinessViewFinancialsClient)
        {
            result = ConnectionTypes.BusinessView;
        }
        else if (client is DataModelFinancialsClient)
        {
            result = ConnectionTypes.DataModel;
        }
        else
        {
            throw new NotSupportedException($"Connection type {client?.GetType().Name} is not supported");
        }

        return result;
    }
}
