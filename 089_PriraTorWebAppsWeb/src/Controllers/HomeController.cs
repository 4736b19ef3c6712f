/*
 * Serves the MVC pages: the home view built from a mediator result, the about and single-page-app
 * shells, and the shared error endpoint. The ForceAuthenticationMode policy on the class guards
 * every action except Error, which allows anonymous access so failures can still be reported.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using Microsoft.AspNetCore.Diagnostics;
using MediatR;
using PriraTor.WebApps.Web.Models.Shared;
using PriraTor.WebApps.Web.Requests.Home;
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebApps.Web.Controllers;

[Authorize("ForceAuthenticationMode")]
[OpenApiIgnore]
public class HomeController : Controller
{
    private readonly IMediator _mediator;

    public HomeController(ILogger<HomeController> logger, IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<IActionResult> Index()
    {
        var vm = await _mediator.Send(new HomePageRequest());
        return View(vm);
    }

    public IActionResult About()
    {
        return View();
    }

    [Route("spa")]
    public IActionResult SinglePageApplication([FromQuery]string route = null)
    {
        // The cast to object selects the View(object model) overload, making route the view model.
        // Passed as a plain string, it would be taken as a view name.
        return View((object)route);
    }

    [AllowAnonymous]
    [Route("error")]
    public IActionResult Error(int? statusCode)
    {
        var statusCodeReExecuteFeature = HttpContext.Features.Get<IStatusCodeReExecuteFeature>();
        var exceptionFeature = HttpContext.Features.Get<IExceptionHandlerPathFeature>();
      
        // A statusCode value from the request takes precedence. Otherwise the current response
        // status is used, so a re-executed 404 with no statusCode value yields 404.
        var code = statusCode ?? HttpContext.Response.StatusCode;


        // Requests under /api get plain text instead of an HTML page. An exception returns its
        // message plus the trace id, and a status-code re-execution returns the code plus the
        // trace id. The exception branch is checked first.
        if (exceptionFeature is not null && 
            exceptionFeature.Path.StartsWith("/api", StringComparison.InvariantCultureIgnoreCase))
        {
            return Content(exceptionFeature.Error.Message + " | RequestId:" + HttpContext.TraceIdentifier + " ");
        }

        if (statusCodeReExecuteFeature is not null && 
            statusCodeReExecuteFeature.OriginalPath.StartsWith("/api", StringComparison.InvariantCultureIgnoreCase))
        {
            return Content($"The request could not be processed: {code} | RequestId:{HttpContext.TraceIdentifier} ");
        }

        ViewBag.StatusCode = code;
        
        // 404 gets the PageNotFound view, and every other code gets the default Error view with
        // StatusCode in ViewBag.
        if(code == 404)
        {
            return View("PageNotFound");
        }

        return View();
    }

    [Route("exception")]
    public IActionResult exception()
    {
        throw new NotImplementedException();
    }
}
