/*
 * Maps a library ClientResult onto the SDK's service types. ToStatusCode turns each of the three
 * ResultStatus values into a status code, and ToActionResult pairs that code with the result's
 * error message, or with a null message on success. Any other status makes both methods throw
 * ArgumentException.
 */
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk.Service;
using System;

namespace PriraTor.Connectors.Dropbox.Service
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Error => new ActionResult(ToStatusCode(client_result), client_result.ErrorMessage),
                ResultStatus.Success => new ActionResult(ToStatusCode(client_result), (string)null),
                ResultStatus.Unauthorised => new ActionResult(ToStatusCode(client_result), client_result.ErrorMessage),
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }

        public static StatusCodes ToStatusCode(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Error => PriraTor.Connectors.Sdk.Service.StatusCodes.eInternalServerError,
                ResultStatus.Success => PriraTor.Connectors.Sdk.Service.StatusCodes.eOk,
                ResultStatus.Unauthorised => PriraTor.Connectors.Sdk.Service.StatusCodes.eUnauthorised,
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }
    }
}
