/*
 * Names a certificate file and its password for SetCertificate.
 */
namespace PriraTor.AuthorityServer.Options
{
    internal class SetSslCertificateOptions
    {
        public string CertificateName { get; set; }

        public string Password { get; set; }
    }
}
