using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace PriraTor.AuthorityServer.Licensing.Net
{
  /// <summary>
  /// TCP socket which is a server that doesn't block on a Listening socket block waiting for a connection.
  /// </summary>
  internal class NonBlockingTextTcpSocketServer : TextTcpSocket
  {
    /// <summary>
    /// Clients live in this list and are addressed by their position in it, so removing one shifts
    /// the index of every client after it.
    /// </summary>
    private     List<TextTcpSocket> _connectedClients   = new List<TextTcpSocket>(256);
    private     object              _locker             = new object();

    /// <summary>
    /// NOTE: When passing IP Address "127.0.0.1" will only connect to clients on the same computer as the server. Allows blocking test on address in use etc.
    /// </summary>
    /// <param name="ip_or_hostname">Ip address or DNS host name.</param>
    /// <param name="server_port">Server port. Port number Not in use by another application.</param>
    public NonBlockingTextTcpSocketServer(string ip_or_hostname, int server_port) : base(ip_or_hostname, server_port)
    {
      // The listening socket is made non-blocking so polling and accepting never stall the caller
      // waiting for a connection.
      TcpSocket.Blocking = false;
    }

    /// <summary>
    /// NOTE: When passing IP Address "127.0.0.1" will only connect to clients on the same computer as the server. Allows blocking test on address in use etc.
    /// </summary>
    /// <param name="ip_or_hostname">Ip address or DNS host name.</param>
    /// <param name="address_family">For DNS resolution, ensure that you specify the correct (Ipv4 or IPv6) address family.</param>
    /// <param name="server_port">Server port. Port number not in use by another application.</param>
    public NonBlockingTextTcpSocketServer(string ip_or_hostname, AddressFamily address_family, int server_port) : base(ip_or_hostname, address_family, server_port)
    {
      TcpSocket.Blocking = false;
    }

    /// <summary>
    /// Constructor called by the server to configure the server and prepare it to listen for connections.
    /// </summary>
    /// <param name="server_end_point">Instance of an EndPoint containing the host IP address and port where the server will listen.</param>
    public NonBlockingTextTcpSocketServer(EndPoint server_end_point) : base(server_end_point)
    {
      TcpSocket.Blocking = false;
    }

    /// <summary>
    /// To be called on the server to start listening
    /// </summary>
    public void Listen(int max_pending_connections)
    {
      //exceptions thrown if badly configured
      TcpSocket.Bind(_serverEndPoint);
      TcpSocket.Listen(max_pending_connections);
    }

    /// <summary>
    /// Polls with a zero timeout, so it answers at once: true when a connection request is queued
    /// on the listening socket.
    /// </summary>
    public bool PendingConnectionRequest()
    {
      // if it has a connection request in the queue
      return TcpSocket.Poll(0, SelectMode.SelectRead);
    }

    public TextTcpSocket Client(int client_index)
    {
      return _connectedClients[client_index];
    }

    public int ClientCount
    {
      get
      {
        return _connectedClients.Count;
      }

    }

    /// <summary>
    /// Accepts at most one queued connection per call. Returns the new client's index, or -1 when
    /// nothing was pending.
    /// </summary>
    public int ConnectPendingClients()
    {
      int client_index = -1;

      if (PendingConnectionRequest())
      {
        lock (_locker)
        {
          //create a new socket delegating communication with this client
          client_index = _connectedClients.Count;
          _connectedClients.Add(new TextTcpSocket(TcpSocket.Accept()));
        }
      }

      return client_index;
    }

    /// <summary>
    /// The client is closed before it leaves the list. Indices of later clients drop by one
    /// afterwards, and this runs without the lock used when adding.
    /// </summary>
    public void DisconnectClient(int client_index)
    {
      Client(client_index).CloseAndDestroy();

      _connectedClients.RemoveAt(client_index);
    }
  }
}
