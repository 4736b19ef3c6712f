/*
 * SFTP connection settings: host, port, and either a password or a private key with passphrase.
 * The public constructor fixes Type to "SFTP".
 */
using System;
namespace PriraTor.RestSync.Domain.Entities;

public class SftpConnectionProfile : ConnectionProfile
{
    #pragma warning disable CS8618
    private SftpConnectionProfile() { }
    #pragma warning restore CS8618

    public SftpConnectionProfile(Guid id)
    {
        Id = id;
        Type = "SFTP";
    }

    public string HostAddress { get; set; }

    public int Port { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    public string PrivateKey { get; set; }

    public string Passphrase { get; set; }

    public static SftpConnectionProfile CreateNew()
    {
        // Each call gets a fresh Guid; Name and the connection fields start null and Port starts
        // at 0.
        return new(Guid.NewGuid());
    }
}
