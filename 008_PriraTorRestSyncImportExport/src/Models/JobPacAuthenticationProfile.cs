/*
 * JobPac credentials, encryption key and endpoint settings, with the discriminator JobPac in the
 * JSON.
 */
namespace PriraTor.RestSync.ImportExport.Models;

public class JobPacAuthenticationProfile : AuthenticationProfile
{
    public string Username { get; set; }

    public string Password { get; set; }

    public string EncryptionKey { get; set; }

    public string EndPoint { get; set; }

    public string AppVersion { get; set; }

    public string AppCode { get; set; }

    public string Environment { get; set; }
}
