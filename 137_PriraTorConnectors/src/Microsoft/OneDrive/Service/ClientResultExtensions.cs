/*
 * Translates a client-layer result into the SDK's action result, turning its status into a status
 * code and carrying the error message along for the error and unauthorised cases.
 */
using System;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Microsoft.OneDrive.Service
{
    public static class ClientResultExtensions
    {
        public static ActionResult ToActionResult(this ClientResult client_result)
        {
            switch (client_result.Status)
            {
                // Error and unauthorised results keep the client's message; success carries only
                // the code.
                case ResultStatus.Error: return new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage);
                case ResultStatus.Success: return new ActionResult(client_result.ToStatusCode());
                case ResultStatus.Unauthorised: return new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage);
            }

            throw new ArgumentException("Invalid Result Status");
        }

        /// <summary>
        /// ToActionResult calls this for every case, so any status it handles must also be listed
        /// here or this throws.
        /// </summary>
        public static StatusCodes ToStatusCode(this ClientResult client_result)
        {
            switch (client_result.Status)
            {
                case ResultStatus.Error: return StatusCodes.InternalError;
                case ResultStatus.Success: return StatusCodes.Success;
                case ResultStatus.Unauthorised: return StatusCodes.Unauthorized;
            }

            throw new ArgumentException("Invalid Result Status");
        }

    }
}
