/*
 * Maps a client call's ResultStatus onto the connector SDK's status codes and action results.
 * ToActionResult reuses ToStatusCode, so both methods share one mapping and throw on the same
 * unknown status.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Service;
using System;

namespace PriraTor.Connectors.Box.Service
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            // Error and Unauthorised pass the client's error message into the ActionResult, while
            // Success passes only the code; any other status value throws ArgumentException.
            return client_result.Status switch
            {
                ResultStatus.Error => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
                ResultStatus.Success => new ActionResult(client_result.ToStatusCode()),
                ResultStatus.Unauthorised => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
                _ => throw new ArgumentException("Invalid Result Status"),
            };
        }

        public static StatusCodes ToStatusCode(this ClientResult client_result)
        {
            return client_result.Status switch
            {
                ResultStatus.Error => StatusCodes.Error,
                ResultStatus.Success => StatusCodes.Success,
                ResultStatus.Unauthorised => StatusCodes.Unauthorised,
                _ => throw new ArgumentException("Invalid Result Status"),
            }; ;
        }
    }
}
