/*
 * Converts domain operation outcomes into ASP.NET Core MVC action results. NotFound becomes 404,
 * Error becomes 400 carrying the domain errors, and Cancelled becomes 204. Success becomes 204 in
 * the plain form, or 200 with the value in the generic form.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Domain
{
	public static class DomainOperationResultExtensions
	{
		public static ActionResult ToActionResult(this DomainOperationResult opResult)
		{
			switch (opResult.Status)
			{
				case DomainOperationStatusEnum.NotFound:
					return new NotFoundResult();
				case DomainOperationStatusEnum.Error:
					return new BadRequestObjectResult(opResult.DomainErrors);
				case DomainOperationStatusEnum.Success:
					return new NoContentResult();
				// Cancelled returns the same 204 as Success, so clients cannot tell the two apart.
				case DomainOperationStatusEnum.Cancelled:
					return new NoContentResult();
				default:
					// Any status without a case throws, so a new enum member needs a case in both
					// methods.
					throw new ArgumentOutOfRangeException();
			}
		}

		public static ActionResult ToActionResult<T>(this DomainOperationResult<T> opResult)
		{
			switch (opResult.Status)
			{
				case DomainOperationStatusEnum.NotFound:
					return new NotFoundResult();
				case DomainOperationStatusEnum.Error:
					return new BadRequestObjectResult(opResult.DomainErrors);
				case DomainOperationStatusEnum.Success:
					return new OkObjectResult(opResult.Value);
				case DomainOperationStatusEnum.Cancelled:
					return new NoContentResult();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
