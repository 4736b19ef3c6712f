using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Service;

/// <summary>
/// The names the service actions read Connector.CreateConnection's result by: its status, its client (also called
/// the connection) and its message.
/// </summary>
internal static class ConnectionResultExtensions
{
    extension((StatusCodes, SharePointClient, string) result)
    {
        public StatusCodes status => result.Item1;
        public SharePointClient client => result.Item2;
        public SharePointClient connection => result.Item2;
        public string error_message => result.Item3;
    }
}
