/*
 * Lazily enumerates system ODBC data sources through native ODBC calls, yielding one name and
 * driver pair per entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Text;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcDataSources
    {
        public IEnumerable<OdbcDataSourceInfo> SystemDataSources()
        {
            IntPtr odbc_handle;
            if (NativeMethods.SQLAllocEnv(out odbc_handle) != -1)
            {
                var server_name_buffer = new StringBuilder(1024);
                var driver_name_buffer = new StringBuilder(1024);
                int ret = (int)OdbcEnvironment.SystemDsn;
                // The first call passes SystemDsn and later calls pass SqlFetchNext. Both buffers
                // are reused with a capacity of 1024. Enumeration stops at the first return other
                // than 0, and nothing runs until the caller starts iterating.
                while (NativeMethods.SQLDataSources(odbc_handle, ret, server_name_buffer, server_name_buffer.Capacity, out _, driver_name_buffer, driver_name_buffer.Capacity, out _) == 0)
                {
                    yield return new OdbcDataSourceInfo(server_name_buffer.ToString(), driver_name_buffer.ToString());
                    ret = (int)OdbcEnvironment.SqlFetchNext;
                }
            }
        }
    }
}
