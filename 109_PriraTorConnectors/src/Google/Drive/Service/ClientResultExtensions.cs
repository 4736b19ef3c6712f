/*
 * Extension methods that turn a Drive client result into the SDK's ActionResult. They map each of
 * the three result statuses to a status code and decide whether the error message is passed along.
 */
using System;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Google.Drive.Service;

public static class ClientResultExtensions
{
    /// <summary>
    /// Success drops the message, while Error and Unauthorised keep ErrorMessage. The code always
    /// comes from ToStatusCode, so both switches must list the same statuses.
    /// </summary>
    public static ActionResult ToActionResult(this ClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Error => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
            ResultStatus.Success => new ActionResult(client_result.ToStatusCode(), null),
            ResultStatus.Unauthorised => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }

    /// <summary>
    /// Error maps to ExecuteFailed, Success to Ok and Unauthorised to UserAuthorisationFailed. Any
    /// other status throws ArgumentException.
    /// </summary>
    public static StatusCodes ToStatusCode(this ClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Error => StatusCodes.ExecuteFailed,
            ResultStatus.Success => StatusCodes.Ok,
            ResultStatus.Unauthorised => StatusCodes.UserAuthorisationFailed,
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }
}
