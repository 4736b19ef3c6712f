// Where a web service host listens (written from its callers in Core: the routing and integration services).
namespace PriraTor.WebServices.Hosting;

public sealed class StartOptions
{
    /// <summary>The address to listen on, e.g. "http://localhost:32392/".</summary>
    public string BaseAddress { get; set; } = string.Empty;

    /// <summary>A PKCS#12 certificate file for an https address; empty for none.</summary>
    public string SslCertificateFile { get; set; } = string.Empty;

    public string SslCertificatePassword { get; set; } = string.Empty;
}
