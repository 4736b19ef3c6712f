/*
 * An ASP.NET Core controller exposing admin-user permission endpoints under one route, with every
 * action behind the "administrator" authorization policy. Each action builds a request object,
 * sends it through MediatR and wraps the handler's result in a 200 OK. The set and delete actions
 * send their change first, then send a fresh settings query, so the response holds the whole
 * permission list as it stands after the change. The remaining GET endpoints take no input and
 * return settings, accessible features, a super-admin flag or a permission tree.
 */
using System.Net;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.API.Requests.AdminPermissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Users;

/// <summary>
/// This class-level policy applies to all six actions, in addition to any per-action permission
/// attributes.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/adminUsers")]
public class AdministrationAdminUsersController(IMediator mediator) : Controller
{
    private readonly IMediator _mediator = mediator;

    [HttpPost("")]
    [NorvetraPermission("users", 
        "users.adminUsers.write", 
        NorvetraPermissionAction.Write)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminPermissionsModel), Description = "Administrator settings saved")]
    public async Task<IActionResult> SetAdministratorPermission([FromBody] AdminUserPermissionModel adminUserPermission, 
        CancellationToken cancellationToken)
    {
        // The write must finish before the settings query below runs, so the returned list already
        // includes this change; if this Send throws, the query is never sent and no result is
        // returned.
        await _mediator.Send(new SetAdministratorPermissionRequest(adminUserPermission), cancellationToken);

        var result = await _mediator.Send(new GetAdministratorSettingsRequest(), cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Unlike the POST, this action carries no NorvetraPermission attribute, so only the
    /// class-level policy is declared on it.
    /// </summary>
    [HttpDelete("")]

    //Anyone with Administration mode should be able to delete when a user does not have any administration permissions
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminPermissionsModel), Description = "Deletes an admin user")]
    public async Task<IActionResult> DeleteAdministratorPermission([FromBody] Permission user, 
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new DeleteAdminPermissionsRequest(user), cancellationToken);

        var result = await _mediator.Send(new GetAdministratorSettingsRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet("")]
    [NorvetraPermission("users", 
        "users.adminUsers.read", 
        NorvetraPermissionAction.Read)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AdminPermissionsModel), Description = "Retrieved all admin permissions")]
    public async Task<IActionResult> GetAdministratorPermissions(CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetAdministratorSettingsRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet("access")]
    [NorvetraPermissionIgnore]
    [NorvetraPermission("users", "users.adminUsers.read")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AccessibleFeatureOption>), Description = "Successfully listed settings")]
    public async Task<IActionResult> GetAccessibleAdministratorFeatures(CancellationToken cancellationToken = default)
    {
        // The request carries no arguments, so the endpoint takes no query or body input.
        var result = await _mediator.Send(new GetAdministratorAccessibleFeaturesRequest(), cancellationToken);

        return Ok(result);
    }

    [HttpGet("isSuperAdmin")]
    [NorvetraPermissionIgnore]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Returns if the current user is a super admin")]

    public async Task<IActionResult> CurrentUserIsSuperAdmin(CancellationToken cancellationToken)
    {
        // The flag is wrapped in Ok, so the status is 200 whether the value is true or false.
        var result = await _mediator.Send(new CurrentUserIsSuperAdminRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpGet("tree")]
    [NorvetraPermissionIgnore]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<AccessibleFeatureOption>), Description = "Returns if the current user is a super admin")]
    public async Task<IActionResult> GetPermissionTree(CancellationToken cancellationToken)
    {
        // Like the other reads, this sends an argument-free request and returns whatever the
        // handler builds.
        var result = await _mediator.Send(new GetPermissionTreeRequest(), cancellationToken);
        return Ok(result);
    }
}
