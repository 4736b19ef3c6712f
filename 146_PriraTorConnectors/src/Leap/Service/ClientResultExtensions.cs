/*
 * Converts a client result into the SDK's action result by mapping each status to a status code,
 * keeping the error message only for the failure and authentication statuses. ToActionResult takes
 * its code from ToStatusCode, so both switches must cover the same statuses.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Service;
using System;
using ActionResult = PriraTor.Connectors.Sdk.Service.ActionResult;

namespace PriraTor.Connectors.Leap.Service;

public static class ClientResultExtensions
{
	public static ActionResult ToActionResult(this ClientResult client_result)
	{
		return client_result.Status switch
		{
			ResultStatus.UnhandledError => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
			ResultStatus.OK => new ActionResult(client_result.ToStatusCode()),
			ResultStatus.AuthenticationException => new ActionResult(client_result.ToStatusCode(), client_result.ErrorMessage),
			_ => throw new ArgumentException("Invalid Result Status"),
		};
	}

	public static StatusCodes ToStatusCode(this ClientResult client_result)
	{
		// Authentication exceptions map to Warning, not Failed; any unlisted status throws.
		return client_result.Status switch
		{
			ResultStatus.UnhandledError => StatusCodes.Failed,
			ResultStatus.OK => StatusCodes.OK,
			ResultStatus.AuthenticationException => StatusCodes.Warning,
			_ => throw new ArgumentException("Invalid Result Status"),
		};
	}
}
