/*
 * Reads licences with LicenseReader over a freshly made public key. A well-formed licence whose
 * signature does not verify is still parsed field by field but marked not valid. A malformed
 * signature makes Import throw instead.
 */
using System.Security.Cryptography;
using System.Text;
using PriraTor.WebApps.Licensing;

namespace WebApps.Tests.Licensing;

/// <summary>
/// The licence check refuses: a licence whose signature does not match the public key is read but
/// marked not valid. No signing key exists here, so no licence can pass.
/// </summary>
public class LicenseReaderTests
{
    /// <summary>
    /// Each call makes a new key pair and keeps only its public key as PEM text, so no licence can
    /// verify against it.
    /// </summary>
    private static Stream publicKey()
    {
        using var rsa = RSA.Create(2048);
        return new MemoryStream(Encoding.ASCII.GetBytes(rsa.ExportSubjectPublicKeyInfoPem()));
    }

    private const string UnsignedLicence = """
        <?xml version="1.0" encoding="utf-8"?>
        <License>
          <Id>6b0f6a52-4b1c-4c55-9d1e-2f8f3c1b7a10</Id>
          <Host>web01.example.local</Host>
          <Type>Full</Type>
          <Expiry>2099-01-01T00:00:00</Expiry>
          <LicensedModules>
            <Module><Name>RIA</Name><Enabled>true</Enabled><Options><Option><Name>MaxPages</Name><Value>5</Value></Option></Options></Module>
          </LicensedModules>
          <Signature>AAAA</Signature>
        </License>
        """;

    [Fact]
    public void A_licence_with_a_foreign_signature_is_read_but_not_valid()
    {
        var reader = LicenseReader.Create(publicKey());

        var licence = reader.Import(new MemoryStream(Encoding.UTF8.GetBytes(UnsignedLicence)));

        // Reading succeeds even though the signature check fails: the host, signature and module
        // options are all parsed as written.
        Assert.False(licence.Valid);
        Assert.Equal("web01.example.local", licence.Host);
        Assert.Equal("AAAA", licence.Signature);
        var module = Assert.Single(licence.LicensedModules);
        Assert.Equal("RIA", module.Name);
        Assert.Equal("5", module.Options.Single(o => o.Name == "MaxPages").Value);
    }

    [Fact]
    public void A_malformed_signature_throws_rather_than_passing()
    {
        var reader = LicenseReader.Create(publicKey());
        var licence = UnsignedLicence.Replace("<Signature>AAAA</Signature>", "<Signature>not base64!</Signature>");

        // A malformed signature fails the import with a FormatException instead of producing a
        // licence marked not valid.
        Assert.Throws<FormatException>(() => reader.Import(new MemoryStream(Encoding.UTF8.GetBytes(licence))));
    }
}
