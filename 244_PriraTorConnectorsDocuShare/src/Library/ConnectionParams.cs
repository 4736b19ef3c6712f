/*
 * Holds what is needed to reach and log on to a server: address, domain, credentials and proxy.
 * The pool uses EqualTo to decide whether a cached connection fits.
 */
namespace PriraTor.Connectors.DocuShare.Library
{
    public class ConnectionParams
    {
        public string Server { get; set; }

        public string Domain { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string ProxyAddress { get; set; }

        /// <summary>
        /// Compares all five fields with ordinal string equality, where two nulls match. Throws if
        /// connection_info is null.
        /// </summary>
        public bool EqualTo(ConnectionParams connection_info)
        {
            return Server==connection_info.Server && 
                   Domain==connection_info.Domain && 
                   Username==connection_info.Username && 
                   Password==connection_info.Password &&
                   ProxyAddress==connection_info.ProxyAddress;
        }
    }
}
