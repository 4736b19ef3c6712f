/*
 * Turns an IntegrationUnauthorisedException into an empty 511 Network Authentication Required
 * response and marks it handled. Any other exception returns early, unhandled, so later exception
 * handling still sees it.
 */
using PriraTor.WebApps.Integrations.Abstractions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace PriraTor.WebApps.Web.Controllers;

public class IntegrationClientExceptionFilterAttribute : ExceptionFilterAttribute
{
    public override void OnException(ExceptionContext context)
    {
        var exception = context.Exception;

        switch (exception)
        {
            case IntegrationUnauthorisedException:
                context.Result = new StatusCodeResult(StatusCodes.Status511NetworkAuthenticationRequired);
                break;
            default:
                return;
        }

        context.ExceptionHandled = true;
    }
}
