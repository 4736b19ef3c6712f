// Stand-in for a LanlaRio server that BsnWeb (this folder) talks to: checks user and company passwords at login,
// hands out tickets, and keeps each imported XML document (Imports) for whoever started it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace LanlaRio
{
    public sealed class LanlaRioServer : IDisposable
    {
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
        private readonly ConcurrentDictionary<string, string> _tickets = new();
        private int _sessions;

        /// <summary>User name -> (password, full name).</summary>
        public Dictionary<string, (string Password, string FullName)> Users { get; } = new();
        /// <summary>Company -> company password.</summary>
        public Dictionary<string, string> Companies { get; } = new();
        /// <summary>The XML documents imported, in order.</summary>
        public ConcurrentQueue<string> Imports { get; } = new();

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public LanlaRioServer()
        {
            _listener.Start();
            _ = AcceptAsync();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = ServeAsync(client);
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                string? line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    var request = JsonSerializer.Deserialize<string[]>(line)!;
                    await writer.WriteLineAsync(JsonSerializer.Serialize(Handle(request)));
                }
            }
        }

        private BsnWeb.Reply Handle(string[] request)
        {
            switch (request[0])
            {
                case "login":
                    if (!Users.TryGetValue(request[1], out var user) || user.Password != request[2])
                        return new BsnWeb.Reply { Code = 1, Error = "Invalid user name or password." };
                    if (!Companies.TryGetValue(request[3], out var company_password) || company_password != request[4])
                        return new BsnWeb.Reply { Code = 1, Error = "Invalid company or company password." };
                    var ticket = Guid.NewGuid().ToString("N");
                    _tickets[ticket] = request[1];
                    var initials = string.Concat(user.FullName.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(part => part[0]));
                    return new BsnWeb.Reply { Values = [user.FullName, initials, (++_sessions).ToString(), ticket] };
                case "logout":
                    return _tickets.TryRemove(request[1], out _) ? new BsnWeb.Reply() : new BsnWeb.Reply { Code = 1, Error = "Not logged in." };
                case "import":
                    if (!_tickets.ContainsKey(request[1]))
                        return new BsnWeb.Reply { Code = 1, Error = "Not logged in." };
                    try { System.Xml.Linq.XDocument.Parse(request[2]); }
                    catch (System.Xml.XmlException ex) { return new BsnWeb.Reply { Code = 3, Error = "Invalid import document: " + ex.Message }; }
                    Imports.Enqueue(request[2]);
                    return new BsnWeb.Reply();
                default:
                    return new BsnWeb.Reply { Code = 99, Error = "Unknown request " + request[0] };
            }
        }

        public void Dispose() => _listener.Stop();
    }
}
