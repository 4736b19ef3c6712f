/*
 * HTTP endpoints for listing, creating, updating and deleting local user accounts, and for
 * bulk-creating them from an uploaded CSV or downloading a CSV template. Each action builds a
 * MediatR request from its route, query, body or form data and returns the handler's result.
 * Create and update turn any exception into a 400 carrying the exception message. The other
 * actions have no catch, so their failures propagate out of the controller.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Seedwork.API;
using PriraTor.WebApps.Seedwork.API.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Users;

[Route("api/administration/localUsers")]
[Authorize(Policy = "administrator")]
public class AdministrationLocalUsersController : Controller
{
    /// <summary>
    /// All user handling goes through this mediator.
    /// </summary>
    private readonly IMediator _mediator;
    private readonly ILogger<AdministrationLocalUsersController> _logger;

    public AdministrationLocalUsersController(IMediator mediator, ILogger<AdministrationLocalUsersController> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }

    [HttpGet]
    [Route("")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetLocalUsersResponse), Description = "Successfully listed users")]
    [NorvetraPermission("users", "users.localUsers.read", PermissionTypes.List)]
    public async Task<IActionResult> GetLocalUsers(int skip = 0, int take = 0, string filter = "", CancellationToken cancellationToken = default)
    {
        // The defaults skip=0, take=0 and filter="" are forwarded unchanged; how a take of 0 is
        // treated is left to the handler.
        var users = await _mediator.Send(new GetLocalUsersRequest(skip, take, filter), cancellationToken);

        return Ok(users);
    }

    [HttpPost]
    [Route("")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LocalUser), Description = "Successfully created user")]
    [NorvetraPermission("users", "users.localUsers.write", PermissionTypes.Write)]
    public async Task<IActionResult> CreateLocalUser([FromBody] LocalUser localUser, CancellationToken cancellationToken = default)
    {
        try
        {
            var user = await _mediator.Send(new CreateLocalUserRequest(localUser), cancellationToken);

            return Ok(user);
        }
        catch (Exception ex)
        {
            // Every exception type, not only validation errors, becomes a 400 whose body is the
            // raw message text.
            return BadRequest(ex.Message);
        }
    }
    
    [HttpPut]
    [Route("{username}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LocalUser), Description = "Successfully updated user")]
    [NorvetraPermission("users", "users.localUsers.write", PermissionTypes.List)]
    public async Task<IActionResult> UpdateLocalUser([FromBody] LocalUser localUser, string username, CancellationToken cancellationToken = default)
    {
        try
        {
            // The username comes from the route segment and the user data from the JSON body. The
            // third argument is always an empty string from this endpoint.
            var user = await _mediator.Send(new UpdateLocalUserRequest(localUser, username, ""), cancellationToken);

            return Ok(user);
        }
        catch (Exception ex)
        {
            return BadRequest(ex.Message);
        }
    }
    
    
    [HttpDelete]
    [Route("{username}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(string), Description = "Successfully delete user")]
    [NorvetraPermission("users", "users.localUsers.delete", PermissionTypes.Delete)]
    public async Task<IActionResult> DeleteLocalUser(string username, CancellationToken cancellationToken = default)
    {
        // Returns 204 with no body on success. A failure here isn't caught, unlike create and
        // update.
        await _mediator.Send(new DeleteLocalUserRequest(username), cancellationToken);
        
        return NoContent();
    }

    [HttpPost]
    [Route("upload")]
    [NorvetraPermission("users", "users.localUsers.write", PermissionTypes.Write)]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(string), Description = "Users Created")]
    public async Task<IActionResult> CreateUsersFromCsv(CancellationToken cancellationToken = default)
    {
        // The multipart form is read by hand instead of through model binding.
        var form = await Request.ReadFormAsync(cancellationToken);

        // Only the first uploaded file is used and any others are ignored. With no file in the
        // form, indexing Files[0] throws, and nothing here catches it.
        var response = await _mediator.Send(new CreateLocalUsersFromCsvRequest(form.Files[0]), cancellationToken);

        return Ok(response);
    }

    [HttpGet]
    [Route("upload")]
    [NorvetraPermission("users", "users.localUsers.read", PermissionTypes.Read)]
    [FileResultContentType("application/octet-stream")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(string), Description = "Successfully generated csv")]

    public async Task<IActionResult> DownloadTemplateUsersCsvFile(CancellationToken cancellationToken = default)
    {
        // The handler's result is already an action result, so it is returned as-is rather than
        // wrapped in Ok. GET and POST on "upload" are told apart only by verb.
        var file = await _mediator.Send(new GenerateTemplateUsersCsvRequest(), cancellationToken);
             
        return file;
     }
}
