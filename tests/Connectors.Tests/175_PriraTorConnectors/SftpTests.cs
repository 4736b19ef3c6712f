/*
 * Runs the SFTP connector against an OpenSSH sshd that the test starts on a loopback port with
 * key-only log-on. The constructor makes a host key and a user key, authorises the user key and
 * writes an sshd configuration into a temporary folder. It then starts sshd in the foreground and
 * waits until its port accepts connections. Dispose stops the host, kills sshd and deletes the
 * folder. Because sshd runs on the same machine, a remote path is also a local path, so the tests
 * write and read server files directly.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Connectors.Tests.ConnectorHost;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using Connectors.Tests.Shared;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using ActionResult = PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts.ActionResult;

namespace Connectors.Tests.Sftp;

/// <summary>
/// The SFTP connector, loaded by the connector host through its manifest, against OpenSSH's sshd (Debian's
/// openssh-server) started on 127.0.0.1 with its own configuration, host key and the test's user key.
/// </summary>
public sealed class SftpTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("sftp").FullName;
    private readonly ConnectorHostFixture _host = new(typeof(PriraTor.Connectors.Sftp.Client.Connector).Assembly.Location);
    private readonly Process _sshd;
    private readonly int _port;

    public SftpTests()
    {
        // RSA keys in PEM format with an empty passphrase (-N ""), written quietly into the
        // folder; the .pub file beside each key holds its public half.
        Run("ssh-keygen", $"-q -t rsa -b 2048 -m PEM -N \"\" -f {_folder}/host_key");
        Run("ssh-keygen", $"-q -t rsa -b 2048 -m PEM -N \"\" -f {_folder}/user_key");
        // The user's public key becomes the only authorised key, and the connection settings point
        // KeyFile at its private half.
        File.Copy($"{_folder}/user_key.pub", $"{_folder}/authorized_keys");

        // Port 0 makes the operating system choose a free port, which is read and released for
        // sshd to listen on.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // Only public-key log-on is allowed, and PermitRootLogin yes lets the tests log in when
        // run as root. StrictModes no skips sshd's ownership and permission checks on the
        // temporary files, and internal-sftp serves SFTP inside sshd itself.
        File.WriteAllLines($"{_folder}/sshd_config",
        [
            $"Port {_port}", "ListenAddress 127.0.0.1", $"HostKey {_folder}/host_key", $"PidFile {_folder}/sshd.pid",
            $"AuthorizedKeysFile {_folder}/authorized_keys", "PubkeyAuthentication yes", "PasswordAuthentication no",
            "KbdInteractiveAuthentication no", "PermitRootLogin yes", "StrictModes no", "UsePAM no", "Subsystem sftp internal-sftp"
        ]);
        // sshd will not start without its privilege-separation directory.
        Directory.CreateDirectory("/run/sshd");
        // -D keeps sshd in the foreground, so this Process is sshd itself and Kill stops it; -e
        // sends its log to standard error, which is read if it fails to start.
        _sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", $"-D -e -f {_folder}/sshd_config") { RedirectStandardError = true })!;

        // Tries up to 50 times, 100 ms apart (about 5 seconds), and returns as soon as a TCP
        // connection succeeds.
        for (var i = 0; i < 50; i++)
        {
            try { using var client = new TcpClient("127.0.0.1", _port); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new InvalidOperationException("sshd did not start: " + _sshd.StandardError.ReadToEnd());
    }

    /// <summary>
    /// Runs a command to completion, ignoring its output and exit code.
    /// </summary>
    private static void Run(string file, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true })!;
        process.WaitForExit();
    }

    public void Dispose()
    {
        _host.Dispose();
        _sshd.Kill();
        _sshd.Dispose();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Logs in as the current user with the generated key, which works for any user because
    /// AuthorizedKeysFile is a fixed path.
    /// </summary>
    private ConnectorSettingValue[] Connection() =>
    [
        Contracts.Setting("Server", "127.0.0.1"), Contracts.Setting("Port", _port.ToString()),
        Contracts.Setting("Username", Environment.UserName), Contracts.Setting("KeyFile", $"{_folder}/user_key"),
        Contracts.Setting("UseConnectionPooling", "false")
    ];

    [Fact]
    public async Task Output_puts_the_document_on_the_server_and_the_service_browse_lists_it()
    {
        // remote is an ordinary local folder that sshd serves by its full path, so the output can
        // be checked by reading the file directly.
        var remote = Directory.CreateDirectory(Path.Combine(_folder, "remote")).FullName;
        var document = Path.Combine(_folder, "statement.pdf");
        File.WriteAllText(document, "%PDF-1.4 statement");

        var output = _host.Client<IJobOutputDocumentService>().OutputDocument(new JobOutputDocumentRequest
        {
            ConnectorId = "SFTP",
            ActionId = "OutputDocument",
            Context = Contracts.Context(),
            ConnectionSettings = Connection(),
            OutputSettings = [Contracts.Setting("OutputFolder", remote)],
            DocumentPath = document
        });

        Assert.True(output.IsSuccess, output.ErrorInfo?.Message);
        Assert.Equal(ActionResult.UserAccepted, output.Value!.ActionResult);
        Assert.Equal("%PDF-1.4 statement", File.ReadAllText(Path.Combine(remote, "statement.pdf")));

        // The service side browses the same folder on the server.
        using var service = new ServiceConnector(typeof(PriraTor.Connectors.Sftp.Client.Connector), "SFTP");
        var browse = service.Action<IBrowse>("DocumentAndFolder");
        var children = await browse.GetChildrenAsync(service.Context,
            service.ConnectionSettings(("Server", "127.0.0.1"), ("Port", _port.ToString()), ("Username", Environment.UserName), ("KeyFile", $"{_folder}/user_key"), ("UseConnectionPooling", "false")),
            null!, service.ActionSettings(browse), remote, CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        Assert.Equal("statement.pdf", Assert.Single(children.Children!).Name);
    }

    [Fact]
    public async Task Service_browse_shows_the_size_of_a_file_over_2_GiB()
    {
        var remote = Directory.CreateDirectory(Path.Combine(_folder, "remote")).FullName;
        using (var archive = File.Create(Path.Combine(remote, "archive.zip")))
        {
            // 3L << 30 is 3,221,225,472 bytes, above int.MaxValue (2,147,483,647), so a size held
            // in 32 bits would overflow. SetLength extends the file without writing any content.
            archive.SetLength(3L << 30);
        }

        using var service = new ServiceConnector(typeof(PriraTor.Connectors.Sftp.Client.Connector), "SFTP");
        var browse = service.Action<IBrowse>("DocumentAndFolder");
        var children = await browse.GetChildrenAsync(service.Context,
            service.ConnectionSettings(("Server", "127.0.0.1"), ("Port", _port.ToString()), ("Username", Environment.UserName), ("KeyFile", $"{_folder}/user_key"), ("UseConnectionPooling", "false")),
            null!, service.ActionSettings(browse), remote, CancellationToken.None);

        Assert.True(children.Status == StatusCodes.Success, string.Join(';', children.Errors ?? []));
        // 3,221,225,472 bytes is exactly 3.0 at 1024³ bytes per GB, and the expected text is
        // formatted with the current culture so its decimal separator matches.
        Assert.Equal(3.0.ToString("#,##0.0") + " GB", Assert.Single(children.Children!).Properties["Size"]);
    }
}
