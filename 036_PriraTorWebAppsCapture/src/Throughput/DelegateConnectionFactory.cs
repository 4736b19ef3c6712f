/*
 * Hands back the one connection it was built with on every Create call.
 */
using System.Data;

namespace PriraTor.WebApps.Capture.Throughput;

public class DelegateConnectionFactory(IDbConnection connection) : IDbConnectionFactory
{
    public IDbConnection Create()
    {
        return connection;
    }
}
