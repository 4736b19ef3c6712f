using System.Net;
using PriraTor.Connectors.IxmeVex.ApiClients;

namespace PriraTor.Connectors.IxmeVex.Service;

/// <summary>
/// The service status of a failed API call (written for the build: not shipped with this part; the upload and search
/// actions report it; as the ZalsaRen connector's (124) extension of the same name).
/// </summary>
internal static class ApiExceptionExtensions
{
    /// <summary>
    /// Any code not listed maps to Error.
    /// </summary>
    public static StatusCodes GetServiceStatusCode(this ApiException ex)
    {
        return ex.StatusCode switch
        {
            HttpStatusCode.Forbidden => StatusCodes.Forbidden,
            HttpStatusCode.Unauthorized => StatusCodes.Unauthorised,
            HttpStatusCode.ServiceUnavailable => StatusCodes.ServiceUnavailable,
            HttpStatusCode.NotFound => StatusCodes.NotFound,
            _ => StatusCodes.Error
        };
    }
}
