/*
 * Immutable pair holding a data source name and the driver description that SystemDataSources
 * reports with it.
 */
namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcDataSourceInfo
    {
        public OdbcDataSourceInfo(string server_name, string driver_name)
        {
            ServerName = server_name;
            DriverName = driver_name;
        }

        public string ServerName { get; }

        public string DriverName { get; }
    }
}
