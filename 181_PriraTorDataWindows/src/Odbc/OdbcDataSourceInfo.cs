namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Encapsulats metadata of an ODBC data source (DSN)
/// </summary>
public class OdbcDataSourceInfo
{
    /// <summary>
    /// Holds one DSN name and its driver name as returned by SQLDataSources.
    /// </summary>
    public OdbcDataSourceInfo(string server_name, string driver_name)
    {
        ServerName = server_name;
        DriverName = driver_name;
    }

    public string ServerName { get; }
    public string DriverName { get; }
}
