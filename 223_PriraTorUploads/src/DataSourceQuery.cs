/*
 * Reports whether an integration id names either of two connectors, matching case-insensitively
 * under the current culture; null never matches.
 */
using System;

namespace PriraTor.Uploads;

public static class DataSourceQuery
{
    public static bool IsCsvLookupsOrOdbcConnector(string integration_id)
    {
        return string.Equals(integration_id, "CsvLookups", StringComparison.CurrentCultureIgnoreCase) ||
               string.Equals(integration_id, "ODBC", StringComparison.CurrentCultureIgnoreCase);
    }
}
