using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PriraTor.WebServices.Utils.Http;

/// <summary>What a self-signed server certificate is made for: its subject, other names, expiry and PFX password.</summary>
public sealed record CreateSslCertificateOptions(string SubjectName, string[] SubjectAlternativeNames, DateTime ExpiryDateUtc, string Password);

/// <summary>
/// Makes the self-signed certificates the options' web services are offered for HTTPS: an RSA 2048 key, a server
/// authentication certificate for the subject name and every alternative name (an IP address as such, else a DNS
/// name), valid from now until the expiry date.
/// </summary>
public static class SslCertificate
{
    public static X509Certificate2 CreateSelfSignedCertificate(CreateSslCertificateOptions options)
    {
        using var rsa = RSA.Create(2048);
        var subject = options.SubjectName.Contains('=') ? options.SubjectName : "CN=" + options.SubjectName;
        var request = new CertificateRequest(subject, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

        var alternative_names = new SubjectAlternativeNameBuilder();
        foreach (var name in options.SubjectAlternativeNames ?? Array.Empty<string>())
        {
            if (string.IsNullOrWhiteSpace(name))
                continue;
            if (IPAddress.TryParse(name.Trim(), out var address))
                alternative_names.AddIpAddress(address);
            else
                alternative_names.AddDnsName(name.Trim());
        }
        request.CertificateExtensions.Add(alternative_names.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));

        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), new DateTimeOffset(DateTime.SpecifyKind(options.ExpiryDateUtc, DateTimeKind.Utc)));
    }
}
