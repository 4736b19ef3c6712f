// Stand-in for the LanlaRio business-system COM API (type library "LanlaRio"), which is not to be had here.
// It keeps the names ValsaRo (153) calls: BsnWeb connect/disconnect/qr_login/qr_logout/qr_import/qr_import_xmlfile
// and the Xf_authticket it hands back. The calls go over TCP, one JSON line each way, to LanlaRioServer
// (this folder), which stands in for the LanlaRio server a test starts on 127.0.0.1.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;

namespace LanlaRio
{
    /// <summary>The login ticket the API hands back from qr_login and takes on later calls.</summary>
    public class Xf_authticket
    {
        public string Ticket { get; set; } = string.Empty;
    }

    /// <summary>The API connection: connect to a LanlaRio server, then log in and import.</summary>
    public class BsnWeb
    {
        private TcpClient? _client;
        private StreamReader? _reader;
        private StreamWriter? _writer;

        public void connect(string host, int port)
        {
            _client = new TcpClient(host, port);
            var stream = _client.GetStream();
            _reader = new StreamReader(stream);
            _writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
        }

        public void disconnect()
        {
            _client?.Dispose();
            _client = null;
            _reader = null;
            _writer = null;
        }

        public int qr_login(string user, string password, ref string full_name, ref string initials, string company, string company_password,
            string computer_name, string computer_ip, ref int session_id, ref int connect_id, ref Xf_authticket auth_ticket, ref string error_text, ref string warning)
        {
            var reply = Call("login", user, password, company, company_password, computer_name, computer_ip);
            error_text = reply.Error;
            if (reply.Code != 0)
                return reply.Code;
            full_name = reply.Values[0];
            initials = reply.Values[1];
            session_id = int.Parse(reply.Values[2]);
            connect_id = session_id;
            auth_ticket = new Xf_authticket { Ticket = reply.Values[3] };
            warning = string.Empty;
            return 0;
        }

        public int qr_logout(Xf_authticket auth_ticket, ref string error_text)
        {
            var reply = Call("logout", auth_ticket.Ticket);
            error_text = reply.Error;
            return reply.Code;
        }

        public int qr_import(Xf_authticket auth_ticket, ref string xml, ref string error_text)
        {
            var reply = Call("import", auth_ticket.Ticket, xml);
            error_text = reply.Error;
            return reply.Code;
        }

        public int qr_import_xmlfile(Xf_authticket auth_ticket, string xml_file_path, ref string warnings, ref string error_text)
        {
            if (!File.Exists(xml_file_path))
            {
                error_text = "File not found: " + xml_file_path;
                return 2;
            }
            var xml = File.ReadAllText(xml_file_path);
            warnings = string.Empty;
            return qr_import(auth_ticket, ref xml, ref error_text);
        }

        private Reply Call(params string[] request)
        {
            if (_writer == null || _reader == null)
                throw new InvalidOperationException("Not connected to the LanlaRio server.");
            _writer.WriteLine(JsonSerializer.Serialize(request));
            var line = _reader.ReadLine() ?? throw new IOException("The LanlaRio server closed the connection.");
            return JsonSerializer.Deserialize<Reply>(line)!;
        }

        internal sealed class Reply
        {
            public int Code { get; set; }
            public string Error { get; set; } = string.Empty;
            public string[] Values { get; set; } = Array.Empty<string>();
        }
    }
}

namespace LanlaRioV2
{
    // The version-2 type library's namespace: ValsaRo names it in a using line and calls nothing in it.
    internal static class TypeLibrary
    {
    }
}
