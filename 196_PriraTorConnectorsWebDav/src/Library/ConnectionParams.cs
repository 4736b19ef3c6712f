using System;

namespace PriraTor.Connectors.WebDav.Library
{
    /// <summary>
    /// The input settings required for connecting to the WebDAV Server
    /// </summary>
    public class ConnectionParams
    {
        /// <summary>
        /// Server is stored without a trailing slash, so other code can append "/" plus a path
        /// without producing a double slash.
        /// </summary>
        private string _server;
        /// <summary>
        /// The full path to the target WebDAV Server (e.g. http://webdav-server/webdav)
        /// </summary>
        public string Server
        {
            get => _server;
            set
            {
                value = value.TrimEnd('/');
                _server = value;
            }
        }

        /// <summary>
        /// The username used to connect to the server
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The domain of the user
        /// </summary>
        public string UserDomain { get; set; }

        /// <summary>
        /// The password used to connect to the server
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Indicates if connection info is equal to this.
        /// </summary>
        /// <param name="connection_info"></param>
        /// <returns></returns>
        public bool EqualTo(ConnectionParams connection_info)
        {
            bool equals = true;
            // Fields are compared with ordinal string equality. connection_info must not be null.
            return equals
                && Server == connection_info.Server
                && Username == connection_info.Username
                && UserDomain == connection_info.UserDomain
                && Password == connection_info.Password;
        }
    }
}
