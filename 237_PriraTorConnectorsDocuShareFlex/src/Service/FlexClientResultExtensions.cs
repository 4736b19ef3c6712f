/*
 * Translates a FlexClientResult's status into the SDK's StatusCodes and ActionResult, keeping the
 * error message for Error and Unauthorised results and dropping it for Success.
 */
using System;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.DocuShare.Flex.Service;

public static class FlexClientResultExtensions
{
    /// <summary>
    /// Any status other than the three handled ones throws ArgumentException.
    /// </summary>
    public static ActionResult ToActionResult(this FlexClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Error => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
            ResultStatus.Success => new ActionResult(client_result.ToStatusCode()),
            ResultStatus.Unauthorised => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }

    /// <summary>
    /// One-to-one mapping of the three statuses; ToActionResult uses it for the code in every
    /// branch, and an unknown status throws here as well.
    /// </summary>
    public static StatusCodes ToStatusCode(this FlexClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Error => StatusCodes.Error,
            ResultStatus.Success => StatusCodes.Success,
            ResultStatus.Unauthorised => StatusCodes.Unauthorised,
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }
}
