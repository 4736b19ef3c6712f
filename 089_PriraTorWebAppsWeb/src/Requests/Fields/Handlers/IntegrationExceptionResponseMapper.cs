/*
 * Extension method that turns an IntegrationException into an HttpResponseException.
 */
namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

using System;
using System.Net;
using Integrations.Abstractions;
using Seedwork.API.ErrorHandling;

public static class IntegrationExceptionResponseMapper
{
    /// <summary>
    /// Maps IntegrationException to appropriate HTTP responses with user-friendly messages.
    /// </summary>
    public static HttpResponseException Map(this IntegrationException e)
    {
        // Only the unauthorised subtype maps to a 401 response. Any other IntegrationException
        // makes this method throw ArgumentOutOfRangeException instead of returning.
        return e switch
        {
            IntegrationUnauthorisedException =>
                new HttpResponseException(
                    HttpStatusCode.Unauthorized,
                    "Integration credentials unauthorised, or not provided"),
            _ => throw new ArgumentOutOfRangeException(nameof(e))
        };
    }
}
