/*
 * Plain holder for a host name and port number.
 */
namespace PriraTor.AuthorityServer.Options
{
    internal class LicenseCommandOptions
    {
        public string Host { get; set; }

        public int Port { get; set; }
    }
}
