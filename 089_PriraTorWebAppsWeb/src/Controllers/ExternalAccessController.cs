/*
 * Shows a page to callers that pass the Authorize check and copies their EntityName and EntityId
 * claims into ViewBag. A principal without a ClaimsIdentity instead waits a random delay and then
 * throws.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers
{
    [Authorize]
    public class ExternalAccessController : Controller
    {
        private readonly IMediator _mediator;
        private readonly IPrincipal _user;

        public ExternalAccessController(IMediator mediator, IPrincipal user)
        {
            _mediator = mediator;
            _user = user;
        }

        [HttpGet]
        public IActionResult Index()
        {
            if (_user.Identity is not ClaimsIdentity claimsIdentity)
            {
                // Next excludes its upper bound, so the request thread blocks for 1000 to 9999 ms
                // before the exception.
                var timeoutInMs = new Random().Next(1000, 10000);
                Thread.Sleep(timeoutInMs);
                throw new Exception("Invalid access key");
            }

            // FindFirst returns null for a missing claim, which leaves that ViewBag entry null.
            ViewBag.EntityName = claimsIdentity.FindFirst((Claim claim) => claim.Type == "EntityName")
                ?.Value;
            ViewBag.EntityId = claimsIdentity.FindFirst((Claim claim) => claim.Type == "EntityId")
                ?.Value;

            return View();
        }
    }
}
