// Written for the build: the text socket that NonBlockingTextTcpSocketServer derives from and hands
// out per client, and that NetLicense uses as the client side. A message is the UTF-8 text of one
// bracketed command, "[name(parameters)]"; PollReceive collects bytes until the closing bracket.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PriraTor.AuthorityServer.Licensing.Net
{
  internal class TextTcpSocket
  {
    protected readonly EndPoint _serverEndPoint;
    private readonly StringBuilder _pending = new StringBuilder();

    public Socket TcpSocket { get; }

    /// <summary>
    /// A blank host means every local address.
    /// </summary>
    public TextTcpSocket(string ip_or_hostname, int server_port)
      : this(ip_or_hostname, AddressFamily.InterNetwork, server_port)
    {
    }

    public TextTcpSocket(string ip_or_hostname, AddressFamily address_family, int server_port)
      : this(new IPEndPoint(ResolveAddress(ip_or_hostname, address_family), server_port))
    {
    }

    public TextTcpSocket(EndPoint server_end_point)
    {
      _serverEndPoint = server_end_point;
      TcpSocket = new Socket(server_end_point.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
    }

    /// <summary>
    /// Wraps a socket accepted by the server.
    /// </summary>
    public TextTcpSocket(Socket connected_socket)
    {
      TcpSocket = connected_socket;
      _serverEndPoint = connected_socket.LocalEndPoint;
    }

    private static IPAddress ResolveAddress(string ip_or_hostname, AddressFamily address_family)
    {
      if (string.IsNullOrWhiteSpace(ip_or_hostname))
        return address_family == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any;

      if (IPAddress.TryParse(ip_or_hostname, out var address))
        return address;

      return Dns.GetHostAddresses(ip_or_hostname).First(a => a.AddressFamily == address_family);
    }

    public void Connect(int timeout_milliseconds)
    {
      var result = TcpSocket.BeginConnect(_serverEndPoint, null, null);
      if (!result.AsyncWaitHandle.WaitOne(timeout_milliseconds))
      {
        TcpSocket.Close();
        throw new SocketException((int)SocketError.TimedOut);
      }
      TcpSocket.EndConnect(result);
    }

    public void Send(string text)
    {
      TcpSocket.Send(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Waits up to timeout_microseconds for data. Returns true with a whole message, or true with
    /// an empty text when the other side closed the connection; false while nothing complete has
    /// arrived.
    /// </summary>
    public bool PollReceive(int timeout_microseconds, out string received_text)
    {
      received_text = string.Empty;
      if (!TcpSocket.Poll(timeout_microseconds, SelectMode.SelectRead))
        return false;

      var buffer = new byte[4096];
      int count;
      try
      {
        count = TcpSocket.Receive(buffer);
      }
      catch (SocketException)
      {
        count = 0;
      }

      if (count == 0)
      {
        _pending.Clear();
        return true;
      }

      _pending.Append(Encoding.UTF8.GetString(buffer, 0, count));
      var text = _pending.ToString();
      if (!text.TrimEnd().EndsWith("]"))
        return false;

      _pending.Clear();
      received_text = text.Trim();
      return true;
    }

    public void Disconnect()
    {
      CloseAndDestroy();
    }

    public void CloseAndDestroy()
    {
      try
      {
        if (TcpSocket.Connected)
          TcpSocket.Shutdown(SocketShutdown.Both);
      }
      catch (SocketException)
      {
      }
      TcpSocket.Close();
    }
  }
}
