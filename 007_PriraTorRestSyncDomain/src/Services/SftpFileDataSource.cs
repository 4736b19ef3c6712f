using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using PriraTor.RestSync.Domain.Entities;
using Renci.SshNet;

namespace PriraTor.RestSync.Domain.Services;

/// <summary>
/// A RemoteFile job's source: the file on the SFTP server of its connection profile (SSH.NET),
/// signed in with the profile's password or private key (PEM text, with its passphrase).
/// </summary>
public class SftpFileDataSource(SftpConnectionProfile profile) : IFileDataSource
{
    public void GetFileContent(string source_path, Stream content, CancellationToken cancellation_token)
    {
        var methods = new List<AuthenticationMethod>();
        if (!string.IsNullOrEmpty(profile.Password))
            methods.Add(new PasswordAuthenticationMethod(profile.Username, profile.Password));
        if (!string.IsNullOrEmpty(profile.PrivateKey))
            methods.Add(new PrivateKeyAuthenticationMethod(profile.Username, new PrivateKeyFile(new MemoryStream(Encoding.UTF8.GetBytes(profile.PrivateKey)), profile.Passphrase)));
        using var client = new SftpClient(new ConnectionInfo(profile.HostAddress, profile.Port, profile.Username, methods.ToArray()));
        client.Connect();
        client.DownloadFile(source_path, content);
    }
}

public class SftpFileDataSourceFactory : IFileDataSourceFactory<SftpConnectionProfile, SftpFileDataSource>
{
    public SftpFileDataSource Create(SftpConnectionProfile options) => new(options);
}
