/*
 * Builds a new set of ODBC connection parameters from the application config each time Execute is
 * called. Null DSN, user and password become empty strings, and the timeout is fixed at 100.
 */
using PriraTor.Core.Common;
using PriraTor.Data.Windows.Odbc;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Auditing
{
    public class OdbcConnectionParametersQuery
    {
        private readonly AppContext _appContext;

        public OdbcConnectionParametersQuery(AppContext app_context)
        {
            _appContext = app_context;
        }

        public OdbcConnectionParameters Execute()
        {
            var config = _appContext.AppConfig;

            var connection_params = new OdbcConnectionParameters
            {
                DataSource = config.AuditOdbcDsn ?? string.Empty,
                UserId = config.AuditOdbcUser ?? string.Empty
            };

            var password = config.AuditOdbcPassword;
            // The password is cast to string when present; a null password becomes an empty
            // string.
            connection_params.Password = password is not null ? (string)password : string.Empty;
            connection_params.Timeout = 100;

            return connection_params;
        }
    }

}
