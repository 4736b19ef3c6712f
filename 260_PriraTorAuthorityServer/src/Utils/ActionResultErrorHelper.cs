/*
 * Builds an error response whose code is the status enum's name, so HttpStatusCode.NotFound gives
 * "NotFound".
 */
using PriraTor.AuthorityServer.Contracts.Response;
using System.Net;

namespace PriraTor.AuthorityServer.Utils;

public static class ActionResultErrorHelper
{
    public static ErrorResponse CreateErrorResponse(HttpStatusCode status_code, string error_message) =>
        new ErrorResponse()
        {
            ErrorCode = status_code.ToString(),
            ErrorMessage = error_message
        };
}
