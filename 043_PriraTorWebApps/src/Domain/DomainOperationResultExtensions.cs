/*
 * Converts a domain operation's status into an MVC action result, so controllers can return a
 * service outcome directly. The non-generic overload answers Ok with 204 No Content, while the
 * generic one returns the carried Value with 200 OK.
 */
using Microsoft.AspNetCore.Mvc;
namespace PriraTor.WebApps.Domain;

public static class DomainOperationResultExtensions
{
    public static ActionResult ToActionResult(this DomainOperationResult opResult)
    {
        return opResult.Status switch
        {
            DomainOperationStatusEnum.NotFound => new NotFoundResult(),
            DomainOperationStatusEnum.ValidationFailure => new BadRequestObjectResult(opResult.DomainErrors),
            DomainOperationStatusEnum.Ok => new NoContentResult(),
            DomainOperationStatusEnum.NoContent => new NoContentResult(),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    public static ActionResult ToActionResult<T>(this DomainOperationResult<T> opResult)
    {
        return opResult.Status switch
        {
            DomainOperationStatusEnum.NotFound => new NotFoundResult(),
            DomainOperationStatusEnum.ValidationFailure => new BadRequestObjectResult(opResult.DomainErrors),
            DomainOperationStatusEnum.Ok => new OkObjectResult(opResult.Value),
            DomainOperationStatusEnum.NoContent => new NoContentResult(),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
