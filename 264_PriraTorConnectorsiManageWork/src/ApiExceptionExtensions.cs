/*
 * Maps the HTTP status of an ApiException to an SDK status code. 401 becomes VerificationNeeded,
 * and 403, 404 and 503 map to their SDK counterparts. Any other status becomes Failed.
 */
using PriraTor.iManageWork.RestApi;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.iManageWork;

internal static class ApiExceptionExtensions
{
    public static StatusCodes GetServiceStatusCode(this ApiException ex)
    {
        return ex.StatusCode switch
        {
            System.Net.HttpStatusCode.Forbidden => StatusCodes.Forbidden,
            System.Net.HttpStatusCode.Unauthorized => StatusCodes.VerificationNeeded,
            System.Net.HttpStatusCode.ServiceUnavailable => StatusCodes.NotAvailable,
            System.Net.HttpStatusCode.NotFound => StatusCodes.NotFound,
            _ => StatusCodes.Failed
        };
    }
}
