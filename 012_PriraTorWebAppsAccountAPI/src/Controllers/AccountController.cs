/*
 * Serves the signed-in user's account endpoints under api/account. Most actions wrap their
 * arguments in a MediatR request and return 200 with whatever the handler produces. The
 * intray-summary and password-complexity GET actions are different: they read the injected
 * SettingsModel directly and skip the mediator. The class-level Authorize covers every action
 * except those marked AllowAnonymous: the current-user call, the IP lookup and the first exception
 * route. This lets the current-user endpoint answer callers who are not signed in.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.API.Models.Account;
using PriraTor.WebApps.Account.API.Requests.Account;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Account.API.Controllers;

[Route("api/account")]
[Authorize]
[ApiController]
public class AccountController : Controller
{
    /// <summary>
    /// Dispatches each request object to its registered handler; the controller holds no other
    /// logic for those actions.
    /// </summary>
    private readonly IMediator _mediator;
    /// <summary>
    /// Application-wide settings, read directly by the two flag endpoints below.
    /// </summary>
    private readonly SettingsModel _settingsModel;

    public AccountController(IMediator mediator, 
        SettingsModel settingsModel)
    {
        _mediator = mediator;
        _settingsModel = settingsModel;
    }

    [HttpGet, Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(UserModel), Description = "Gets the current user object")]
    [AllowAnonymous]
    [EnableCors("OutlookAddinPolicy")]
    public async Task<IActionResult> Current(CancellationToken ct)
    {
        // GetCurrentUser carries no data. Its handler reads the caller from the HTTP context, not
        // from this request.
        var request = new GetCurrentUser();
        var result = await _mediator.Send(request, ct);

        return Ok(result);
    }

    [HttpPost, Route("homepage")]
    public async Task<IActionResult> SetUserHomepage(AccountHomepage homepage, CancellationToken ct)
    {
        await _mediator.Send(new SetHomepageRequest(homepage), ct);

        return Ok();
    }
    
    [HttpPost, Route("digestTime")]
    public async Task<IActionResult> SetDigestTime(string digestTime, CancellationToken ct)
    {
        await _mediator.Send(new SetDigestTimeRequest(digestTime), ct);
        
        return Ok();
    }

    [HttpGet, Route("digestTime")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Gets if the system is using Digest notifications")]
    public async Task<IActionResult> GetDigestEnabled(CancellationToken ct)
    {
        bool result = await _mediator.Send(new GetDigestEnabledRequest(), ct);
        return Ok(result);
    }
    
    [HttpPost, Route("intraySummary")]
    public async Task<IActionResult> SetIntrayDaysTime(string intrayTime, [FromQuery] string[] intrayDays, CancellationToken ct)
    {
        // Repeated query values are flattened into one semicolon-separated string. For example,
        // ?intrayDays=Mon&intrayDays=Fri becomes "Mon;Fri". GetCurrentUserHandler splits on the
        // same separator when it reads the days back.
        string intrayDaysNormalized = string.Join(";", intrayDays);
        
        await _mediator.Send(new SetIntraySummaryDayTimeRequest(intrayTime, intrayDaysNormalized), ct);
        
        return Ok();
    }
    
    [HttpGet, Route("intraySummary")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Gets if the system is using intray summary notifications")]
    public async Task<IActionResult> GetIntraySummaryEnabled(CancellationToken ct)
    {
        // Comes from the shared settings, not the caller's profile, so every user gets the same
        // answer.
        return Ok(_settingsModel.NotificationSettings.IntraySummaryEnabled);
    }

    [HttpGet, Route("passwordComplexity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> GetEnforcePasswordComplexityRules(CancellationToken ct)
    {
        // Global authentication setting, also identical for every caller.
        return Ok(_settingsModel.AuthenticationSettings.EnforcePasswordComplexity);
    }
    
    [HttpPost, Route("password")]
    [SwaggerResponse(HttpStatusCode.Created, typeof(UserModel), Description = "Creates a key with the provided details")]
    public async Task<IActionResult> ChangePassword(ChangeLocalUserPasswordPayload password, CancellationToken ct)
    {
        var request = new ChangeLocalUserPasswordRequest(password);
        try
        {
            await _mediator.Send(request, ct);
        }
        catch (Exception ex)
        {
            // Any exception the handler throws, of any type, becomes a 400 whose body is the
            // exception message.
            return BadRequest(ex.Message);
        }
        return Ok();
    }

    [HttpGet, Route("ip")]
    [AllowAnonymous]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Gets the current user's ip address")]
    public IActionResult GetIP()
    {
        // When the connection has no remote address, the null-conditional yields null, and that
        // null is returned as the body.
        return Ok(this.HttpContext.Connection.RemoteIpAddress?.ToString());
    }
    
    // these are to check that exceptions are returned correctly
    [HttpGet, Route("exception"), AllowAnonymous, ApiExplorerSettings(IgnoreApi = true)]
    public IActionResult exception()
    {
        // Always throws, so the response comes from the host's exception handling; this route
        // needs no sign-in.
        throw new NotImplementedException();
    }
    
    [HttpGet, Route("exceptionauth"), ApiExplorerSettings(IgnoreApi = true)]
    public IActionResult exceptionauth()
    {
        // Same throw, but behind the class-level Authorize, so an unauthenticated call is refused
        // before reaching it.
        throw new NotImplementedException();
    }
}
