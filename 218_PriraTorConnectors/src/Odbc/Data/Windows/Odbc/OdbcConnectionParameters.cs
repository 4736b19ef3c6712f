/*
 * Inputs for OdbcConnectionFactory.Open: DSN, user, password, a raw connection-string suffix, and
 * a timeout in seconds.
 */
namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcConnectionParameters
    {
        public const int DEFAULT_TIMEOUT = 100;

        public string DataSource { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }

        public string Suffix { get; set; }

        public int Timeout { get; set; } = DEFAULT_TIMEOUT;
    }
}
