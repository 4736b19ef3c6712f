/*
 * Holds the web service host settings: metadata, name and description, base address and path base,
 * certificate file and password, admin password, service key and identity management options.
 */
namespace PriraTor.Configuration.Models;

public class ServerSettings
{
    public bool EnableWebService { get; set; }

    public PrimaryMetaSettings Meta { get; set; } = new();
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;

    public string BaseAddress { get; set; } = "http://localhost:32392/";
    public string PathBase { get; set; } = string.Empty;

    public PathSetting SslCertificateFile { get; set; } = PathSetting.Empty;
    public SecretSetting SslCertificatePassword { get; set; } = SecretSetting.Empty;
    public SecretSetting AdminPassword { get; set; } = new("password");
    public string ServiceApiKey { get; set; } = string.Empty;

    public IdentityManagementAuthentication IdentityManagementAuthentication { get; private set; } = new();

    /// <summary>
    /// Meta and IdentityManagementAuthentication get their own copies. The PathSetting and
    /// SecretSetting properties stay shared with the original, but a SecretSetting cannot be
    /// changed through the copy because its Value is init-only.
    /// </summary>
    public ServerSettings DeepClone()
    {
        var copy = (ServerSettings)MemberwiseClone();
        copy.Meta = Meta.DeepClone();
        copy.IdentityManagementAuthentication = this.IdentityManagementAuthentication.DeepClone();
        return copy;
    }
}
