/*
 * SFTP connection profile: host, port, username, password, private key and passphrase. Port stays
 * 0 until it is set.
 */
using System.Text.Json.Serialization;

namespace PriraTor.RestSync.Api.Models;

[JsonDerivedType(typeof(SftpConnectionProfileModel), "Sftp")]
public class SftpConnectionProfileModel : ConnectionProfileModel
{
    public string? HostAddress { get; set; }

    public int Port { get; set; }

    public string? Username { get; set; }

    public string? Password { get; set; }

    public string? PrivateKey { get; set; }

    public string? Passphrase { get; set; }
}
