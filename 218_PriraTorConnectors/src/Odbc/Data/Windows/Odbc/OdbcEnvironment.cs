// Missing from the shipped part: the direction codes OdbcDataSources passes to SQLDataSources (the ODBC API's
// SQL_FETCH_FIRST_SYSTEM to start at the system data sources, SQL_FETCH_NEXT for each following one).
namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal enum OdbcEnvironment
    {
        SqlFetchNext = 1,
        SystemDsn = 32
    }
}
