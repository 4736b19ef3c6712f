namespace PriraTor.Connectors.TrimNet.NetClient
{
    internal static class WorkgroupServerUrlParser
    {
        /* From the documentation (http://documentation.tos.hpecm.com/pdf-docs/webhelp/en/index.html#page/dotNET_Extensions/Database.WorkgroupServer.html):
        * The protocol prefix determines how HP TRIM communicates with the Workgroup server, 
        * and defaults to tcp://. Other options are http:// and https://. 
        * Note that although the documentation for HP Content Manager suggests that TCP protocol communication is not supported by HP Content Manager, 
        * both HP Content Manager and HP Records Manager do support direct communication over TCP. 
        * It is highly recommended to use direct TCP communication where possible, 
        * since it requires no changes to the configuration of any client or the Environment Server.
        * The default port depends on the specified connection protocol. 
        * For HTTP/HTTPS normal ports 80 and 443 are used. 
        * For TCP, HPE Records Manager and HPE Content Manager differ.
        * For HPE Records Manager the default port is 1137.
        * For HPE Content Manager the default port is 1137 for TRIM version less than 9.5 and port 1235 for TRIM version 9.5 and later.*/
        private const string SCHEME_DELIMITER = "://";
        private const string PORT_DELIMITER = ":";

        public static (string Scheme, string Host, int Port) Parse(string input)
        {
            int index_of_scheme_separator = input.IndexOf(SCHEME_DELIMITER);
            string scheme;

            if (index_of_scheme_separator > -1)
            {
                scheme = input.Substring(0, index_of_scheme_separator);
                input = input.Substring(index_of_scheme_separator + SCHEME_DELIMITER.Length);
            }
            else
            {
                scheme = "TCP";
            }

            // The first colon left after the scheme is removed is taken as the port separator, so
            // anything after it must parse as a number or int.Parse throws.
            int index_of_port_separator = input.IndexOf(PORT_DELIMITER);
            int port;

            if (index_of_port_separator > -1)
            {
                // A trailing slash is trimmed only when it follows the port. With no port, the
                // slash stays part of the host.
                port = int.Parse(input.Substring(index_of_port_separator + 1).TrimEnd('/'));
                input = input.Substring(0, index_of_port_separator);
            }
            else
            {
                port = DefaultPortForScheme(scheme);
            }

            string host = input;

            return (scheme, host, port);
        }

        private static int DefaultPortForScheme(string scheme)
        {
            // Compared in lowercase, so "HTTPS" and "https" both map to 443. Any other scheme,
            // including the TCP fallback, gets 1137.
            switch (scheme.ToLowerInvariant())
            {
                case "http":
                    return 80;

                case "https":
                    return 443;

                default:
                    return 1137;
            }
        }
    }
}
