/*
 * Declares a single Create method that yields a database connection.
 */
using System.Data;

namespace PriraTor.WebApps.Capture.Throughput;

public interface IDbConnectionFactory
{
    IDbConnection Create();
}
