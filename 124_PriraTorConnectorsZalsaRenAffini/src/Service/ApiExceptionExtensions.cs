/*
 * Maps the HTTP status carried by an ApiException to the SDK's StatusCodes: forbidden,
 * unauthorized, service unavailable and not found get their own codes, and every other status,
 * success codes included, becomes Other.
 */
using System.Net;
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service;

internal static class ApiExceptionExtensions
{
    public static StatusCodes GetServiceStatusCode(this ApiException ex)
    {
        return ex.StatusCode switch
        {
            HttpStatusCode.Forbidden => StatusCodes.Forbidden,
            HttpStatusCode.Unauthorized => StatusCodes.Unauthorised,
            HttpStatusCode.ServiceUnavailable => StatusCodes.Unavailable,
            HttpStatusCode.NotFound => StatusCodes.NotFound,
            _ => StatusCodes.Other
        };
    }
}
