// The client side of the licence server's text protocol, as Core's TCP licence client calls it: joined from the
// authority server's copy (254_PriraTorAuthorityServerLicensing/src/Net/NetLicense.cs, whose socket and message helpers
// are linked in). Each call sends "[command(client details, parameters)]" and reads the "[command_ok(...)]" or
// "[command_fail(...)]" answer.
using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Licensing.Net;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Client.Tcp
{
  /// <summary>
  /// Each command opens a new connection, sends one message, reads one answer and closes again, so
  /// no connection outlives a call. Initialise must succeed before any command, and
  /// ErrorDescription, CommandParameters and ReceivedText always describe only the most recent
  /// call.
  /// </summary>
  public class NetLicense : IDisposable
  {
    private readonly ILogger _logger;

    public NetLicense(ILogger logger)
    {
      _logger = logger;
    }

    private const int TIMEOUT_MILLISECONDS = 10000;

    private string _host;
    private int _port;

    public string ErrorDescription { get; private set; } = string.Empty;
    public string[] CommandParameters { get; private set; } = Array.Empty<string>();
    public string ReceivedText { get; private set; } = string.Empty;

    public bool Initialise(string server_ip_or_hostname, int server_port)
    {
      // Accepts ports 1 to 65535 only. A blank host or a port out of range leaves _host unset, so
      // later commands fail with "Not initialised".
      if (string.IsNullOrWhiteSpace(server_ip_or_hostname) || server_port <= 0 || server_port > 65535)
      {
        ErrorDescription = $"Invalid license server address '{server_ip_or_hostname}:{server_port}'";
        return false;
      }
      _host = server_ip_or_hostname;
      _port = server_port;
      return true;
    }

    /// <summary>
    /// The network key goes out as the only parameter after the client details. The calls below
    /// send the client details alone.
    /// </summary>
    public bool GrabLicense(string network_key) => SendCommand("grab", network_key);

    public bool HeartBeat() => SendCommand("heartbeat");

    public bool ReleaseLicense() => SendCommand("release");

    public bool GetServerInfo() => SendCommand("serverinfo");

    public bool GetConnectedClients() => SendCommand("listclients");

    /// <summary>
    /// Succeeds only when the server hands out a licence key: its text and the server name.
    /// </summary>
    public bool GetFile()
    {
      if (!SendCommand("getfile"))
        return false;

      // A "getfile_ok" answer with fewer than two parameters still arrives as success, so it is
      // turned into a failure here.
      if (CommandParameters.Length < 2)
      {
        ErrorDescription = "No licenses are currently available from the license server";
        return false;
      }
      return true;
    }

    private static ClientDetails CurrentClient()
    {
      // One timestamp fills both fields, so ConnectedSince and LastCheck always match in the
      // message.
      var now = DateTimeOffset.UtcNow;
      return new ClientDetails
      {
        ComputerName = System.Environment.MachineName,
        DomainName = System.Environment.UserDomainName,
        UserName = System.Environment.UserName,
        ConnectedSince = now,
        LastCheck = now,
      };
    }

    private bool SendCommand(string command, params string[] parameters)
    {
      // Cleared first so that a failed call never leaves the previous call's answer or parameters
      // behind.
      ErrorDescription = string.Empty;
      CommandParameters = Array.Empty<string>();
      ReceivedText = string.Empty;

      if (_host == null)
      {
        ErrorDescription = "Not initialised";
        return false;
      }

      // The client details always come first, and each extra parameter passes through
      // TcpMessage.Quote. For example, "grab" with key k sends "[grab(details,quoted k)]".
      var message_parameters = TcpMessage.WriteClientDetails(CurrentClient());
      if (parameters.Length > 0)
        message_parameters += "," + string.Join(",", parameters.Select(TcpMessage.Quote));

      // An IP literal picks its own address family. A host name is treated as IPv4.
      var address_family = System.Net.IPAddress.TryParse(_host, out var address) ? address.AddressFamily : AddressFamily.InterNetwork;
      var socket = new TextTcpSocket(_host, address_family, _port);
      try
      {
        socket.Connect(TIMEOUT_MILLISECONDS);
        socket.Send($"[{command}({message_parameters})]");

        var deadline = DateTime.UtcNow.AddMilliseconds(TIMEOUT_MILLISECONDS);
        string received = null;
        // Polls repeatedly until an answer arrives or ten seconds have passed since the send.
        while (DateTime.UtcNow < deadline)
        {
          if (socket.PollReceive(100000, out received))
            break;
        }

        if (string.IsNullOrEmpty(received))
        {
          ErrorDescription = "No answer from the license server";
          return false;
        }

        ReceivedText = received;
        var ok_prefix = $"[{command}_ok(";
        var fail_prefix = $"[{command}_fail(";
        // The prefixes are compared case-insensitively, but the closing ")]" must match exactly.
        bool ok = received.StartsWith(ok_prefix, StringComparison.InvariantCultureIgnoreCase);
        var prefix_length = ok ? ok_prefix.Length : received.StartsWith(fail_prefix, StringComparison.InvariantCultureIgnoreCase) ? fail_prefix.Length : -1;
        if (prefix_length < 0 || !received.EndsWith(")]"))
        {
          ErrorDescription = "Unexpected answer from the license server: " + received;
          return false;
        }

        // Strips the prefix and the closing ")]". For "[grab_ok(a,b)]", the prefix length is 9 and
        // the length is 14, so Substring(9, 3) gives "a,b".
        var answer = received.Substring(prefix_length, received.Length - prefix_length - 2);
        CommandParameters = TcpMessage.Split(answer);
        // For a fail answer, its whole body becomes ErrorDescription, and its split parts are
        // still kept in CommandParameters.
        if (!ok)
          ErrorDescription = answer;
        return ok;
      }
      catch (SocketException ex)
      {
        ErrorDescription = ex.Message;
        return false;
      }
      finally
      {
        // Runs on every path, including early returns and socket errors. Exceptions other than
        // SocketException still propagate after the close.
        socket.CloseAndDestroy();
      }
    }

    public void Dispose()
    {
    }
  }
}
