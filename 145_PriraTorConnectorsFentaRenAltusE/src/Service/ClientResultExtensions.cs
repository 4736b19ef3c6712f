/*
 * Maps client results from the ECM library onto the SDK's status codes and action results.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.Sdk.Service;
using ActionResult = PriraTor.Connectors.Sdk.Service.ActionResult;
using ClientResult = PriraTor.Connectors.FentaRen.AltusEcm.Library.ClientResult;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Service;

public static class ClientResultExtensions
{
	/// <summary>
	/// Error and Unauthorised keep the client's error message and Success carries none. The status
	/// itself comes from ToStatusCode.
	/// </summary>
	public static ActionResult ToActionResult(this ClientResult client_result)
	{
		return client_result.Status switch
		{
			ResultStatus.Error        => new ActionResult(   client_result.ToStatusCode(), client_result.ErrorMessage),
			ResultStatus.Success      => new ActionResult(   client_result.ToStatusCode()),
			ResultStatus.Unauthorised => new ActionResult(   client_result.ToStatusCode(), client_result.ErrorMessage),
			_                         => throw new ArgumentException("Invalid Result Status"),
		};
	}


	/// <summary>
	/// Unauthorised maps to StatusCodes.Unauthorized. Any other unlisted status throws
	/// ArgumentException, so callers must catch it.
	/// </summary>
	public static StatusCodes ToStatusCode(this ClientResult client_result)
	{
		return client_result.Status switch
		{
			ResultStatus.Error        => StatusCodes.Error,
			ResultStatus.Success      => StatusCodes.Success,
			ResultStatus.Unauthorised => StatusCodes.Unauthorized,
			_                         => throw new ArgumentException("Invalid Result Status"),
		};
	}
}
