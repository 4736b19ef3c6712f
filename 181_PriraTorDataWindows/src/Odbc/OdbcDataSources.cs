using System.Text;

namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Lists the system DSNs registered with the ODBC driver manager.
/// </summary>
public class OdbcDataSources
{
    /// <summary>
    /// Returns an enumeration of system data sources (DSNs)
    /// </summary>
    /// <returns></returns>
    public IEnumerable<OdbcDataSourceInfo> SystemDataSources()
    {
        IntPtr odbc_handle;
        //Allocate an ODBC Environment handle
        if (NativeMethods.SQLAllocEnv(out odbc_handle) != -1)
        {
            //Maximum buffer size for server name is defined by SQL_MAX_DSN_LENGTH.
            //SQL_MAX_DSN_LENGTH is defined as 32 in sqlext.h
            StringBuilder server_name_buffer = new StringBuilder(1024);
            // Both buffers hold 1024 characters, more than the 32-character DSN limit, so names
            // are not cut short.
            StringBuilder driver_name_buffer = new StringBuilder(1024);

            int server_name_buffer_len_out;
            int driver_name_buffer_len_out;
            // The first call uses the system-only first-fetch value; later calls fetch the next
            // entry.
            int direction = 32; // SQL_FETCH_FIRST_SYSTEM

            //loop until there is no more data sources available
            while (NativeMethods.SQLDataSources(odbc_handle, direction, server_name_buffer, server_name_buffer.Capacity, out server_name_buffer_len_out, driver_name_buffer, driver_name_buffer.Capacity, out driver_name_buffer_len_out) == 0)
            {
                // Items are produced lazily, one per native call, while the caller enumerates.
                yield return new OdbcDataSourceInfo(server_name_buffer.ToString(), driver_name_buffer.ToString());

                direction = 1; // SQL_FETCH_NEXT
            }
        }
    }
}
