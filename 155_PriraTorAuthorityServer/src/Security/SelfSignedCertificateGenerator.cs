/*
 * Generates a self-signed RSA server certificate from the subject name, DNS alternative names and
 * expiry in CreateSelfSignedCertificateOptions. Create builds a CertificateRequest, adds the
 * extensions, self-signs it as valid from now until the expiry, and returns the certificate, which
 * the caller then owns and disposes.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Security
{
    public class CreateSelfSignedCertificateOptions
    {
        public string? SubjectName { get; set; }

        public string[]? SubjectAlternativeNames { get; set; }

        public DateTime ExpiryDateUtc { get; set; }

        public string? Password { get; set; }
    }

    public static class SelfSignedCertificateGenerator
    {
        private const string ID_KP_SERVER_AUTH = "1.3.6.1.5.5.7.3.1";

        public static X509Certificate2 Create(CreateSelfSignedCertificateOptions create_options, ILogger logger)
        {
            // A new 2048-bit key pair is generated on every call, and the request is signed with
            // SHA-256 and PKCS#1 padding.
            using (RSA rsa = RSA.Create(keySizeInBits: 2048))
            {
                var req = new CertificateRequest(
                    create_options.SubjectName,
                    rsa,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);

                // Marks the certificate as not a certificate authority, with no path length
                // constraint, and leaves the extension non-critical.
                req.CertificateExtensions.Add(
                    new X509BasicConstraintsExtension(
                        false,
                        false,
                        0,
                        false));

                req.CertificateExtensions.Add(
                    new X509KeyUsageExtension(
                        X509KeyUsageFlags.NonRepudiation |
                        X509KeyUsageFlags.DigitalSignature, false));

                // Restricts use to the server-authentication purpose named by the constant and
                // marks that extension critical.
                req.CertificateExtensions.Add(
                    new X509EnhancedKeyUsageExtension(
                        new OidCollection
                        {
                            new Oid(ID_KP_SERVER_AUTH)
            },
                        true));

                req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, critical: false));

                // A null or empty list adds no alternative-names extension; otherwise every entry
                // is added as a DNS name.
                if (create_options.SubjectAlternativeNames?.Any() == true)
                {
                    var builder = new SubjectAlternativeNameBuilder();

                    foreach (var name in create_options.SubjectAlternativeNames)
                    {
                        builder.AddDnsName(name);
                    }

                    req.CertificateExtensions.Add(builder.Build());
                }

                // ExpiryDateUtc is expected with DateTimeKind.Utc, which gives an offset of zero
                // here.
                DateTimeOffset expires = new DateTimeOffset(create_options.ExpiryDateUtc);
                X509Certificate2 cert = req.CreateSelfSigned(
                    notBefore: DateTimeOffset.Now,
                    notAfter: expires);

                    try
                    {
                        // Setting FriendlyName is not supported on every platform; catching the
                        // exception and logging a warning lets creation continue with the
                        // certificate unnamed.
                        cert.FriendlyName = create_options.SubjectName;
                    }
                    catch (PlatformNotSupportedException e)
                    {
                        logger.LogWarning(e, e.Message);
                    }
                    return cert;
            }
        }
    }
}
