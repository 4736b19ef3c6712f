using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Service;

/// <summary>
/// The names the user and group search reads CreateConnection's result by (Status, SharePointClient,
/// ErrorMessage): the same three elements. (Written for the build.)
/// </summary>
internal static class ConnectionResultExtensions
{
    extension((StatusCodes StatusCode, SharePointClient Client, string Message) result)
    {
        public StatusCodes Status => result.StatusCode;
        public SharePointClient SharePointClient => result.Client;
        public string ErrorMessage => result.Message;
    }
}
