/*
 * HTTP endpoints for managing user groups and their synchronisation with the authentication
 * provider, under api/administration/groups. Each action turns its route, query or body values
 * into a request object, sends it through MediatR and returns the handler's result wrapped in a
 * 200 response, or an empty 200 when nothing comes back. The controller holds no state of its own
 * beyond the mediator. The sync endpoints form a small workflow: check whether syncing or
 * configuring is possible, read or save the config, start a sync, poll its status and cancel it.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Groups;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig;
using PriraTor.WebApps.Administration.API.Requests.Groups;
using PriraTor.WebApps.Administration.API.Requests.GroupSync;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Users;

/// <summary>
/// Every endpoint here needs the "administrator" policy, and each action also carries its own
/// NorvetraPermission check on top of it.
/// </summary>
[Route("api/administration/groups")]
[Authorize(Policy = "administrator")]
public class AdministrationGroupsController : Controller
{
    /// <summary>
    /// The only dependency; every action delegates its work to handlers reached through this
    /// mediator.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationGroupsController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpPost]
    [Route("")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Adds a new user group")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.Write)]
    public async Task<IActionResult> CreateGroup([FromBody] UserGroupModel userGroup, CancellationToken cancellationToken = default)
    {
        // The same request type serves create and update, so whether a new group is added depends
        // on the posted model and its handler. Nothing is returned to the caller.
        await _mediator.Send(new CreateUpdateUserGroupRequest(userGroup), cancellationToken);
            
        return Ok();
    }

    [HttpDelete]
    [Route("{id}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Deletes a user group")]
    [NorvetraPermission("users", "users.groups.delete", PermissionTypes.Delete)]
    public async Task<IActionResult> DeleteGroup(Guid id, CancellationToken cancellationToken = default)
    {
        // The id is bound from the route as a Guid; a segment that doesn't parse as a Guid doesn't
        // yield a usable id here.
        await _mediator.Send(new DeleteUserGroupRequest(id), cancellationToken);
            
        return Ok();
    }

    /// <summary>
    /// Routing ranks the literal segment "synced" above the "{id}" parameter, so DELETE
    /// api/administration/groups/synced reaches this action rather than DeleteGroup.
    /// </summary>
    [HttpDelete]
    [Route("synced")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Deletes synced user groups")]
    [NorvetraPermission("users", "users.groups.delete", PermissionTypes.Delete)]
    public async Task<IActionResult> DeleteSyncedGroups(CancellationToken cancellationToken = default)
    {
        // The request carries no arguments, so which groups count as synced is decided entirely by
        // its handler.
        await _mediator.Send(new DeleteSyncedGroupsRequest(), cancellationToken);
        
        return Ok();
    }

    [HttpGet]
    [Route("{id}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(UserGroupModel), Description = "Returns the user group model")]
    [NorvetraPermission("users", "users.groups.read", PermissionTypes.Read)]
    public async Task<IActionResult> GetGroup(Guid id, CancellationToken cancellationToken = default)
    {
        // Whatever the handler returns, including null, is passed straight to Ok.
        var group = await _mediator.Send(new GetUserGroupRequest(id), cancellationToken);
        
        return Ok(group);
    }

    [HttpGet]
    [Route("")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetUserGroupsResponse), Description = "Returns all user groups")]
    [NorvetraPermission("users", "users.groups.read", PermissionTypes.List)]
    public async Task<IActionResult> GetGroups(int pageSize, int page, string? filter = null, CancellationToken cancellationToken = default)
    {
        // pageSize and page come from the query string with no defaults, so a request that omits
        // them binds both to 0. filter stays null when absent.
        var groups = await _mediator.Send(new GetUserGroupsRequest(pageSize, page, filter), cancellationToken);
        
        return Ok(groups);
    }

    /// <summary>
    /// A literal route like the others under "sync", which keeps it apart from the "{id}" routes.
    /// </summary>
    [HttpPost]
    [Route("sync")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GroupSyncStatusModel), Description = "Syncs user groups")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> SyncGroups(CancellationToken cancellationToken = default)
    {
        // The returned status object is what the caller can compare with later GET sync/status
        // polls.
        var status = await _mediator.Send(new SyncGroupRequest(), cancellationToken);
        
        return Ok(status);
    }
    
    /// <summary>
    /// GET "sync" shares its path with the POST above; the HTTP verb alone decides between checking
    /// and starting a sync.
    /// </summary>
    [HttpGet]
    [Route("sync")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Checks if the authentication provider can sync user groups")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> CanSyncGroups(CancellationToken cancellationToken = default)
    {
        var canSync = await _mediator.Send(new GetCanSyncRequest(), cancellationToken);

        return Ok(canSync);
    }

    [HttpGet]
    [Route("sync/status")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GroupSyncStatusModel), Description = "Checks the status of the group sync")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> GetGroupSyncStatus(CancellationToken cancellationToken = default)
    {
        var syncConfig = await _mediator.Send(new GetGroupSyncStatusRequest(), cancellationToken);

        return Ok(syncConfig);
    }
    
    [HttpPost]
    [Route("sync/cancel")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GroupSyncStatusModel), Description = "Cancels the currently running group syncing")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> CancelGroupSync(CancellationToken cancellationToken = default)
    {
        // The cancellation outcome is reported as a status model, not as an empty response.
        var status = await _mediator.Send(new CancelSyncGroupRequest(), cancellationToken);
        
        return Ok(status);
    }
    
    [HttpGet]
    [Route("sync/canConfigure")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Checks if the authentication provider user groups can be configured")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> CanConfigureSync(CancellationToken cancellationToken = default)
    {
        var canConfigure = await _mediator.Send(new GetCanConfigureSyncRequest(), cancellationToken);
        
        return Ok(canConfigure);
    }

    [HttpGet]
    [Route("sync/config")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GroupSyncConfigModel), Description = "Gets the sync config, including authentication provider")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> GetSyncConfig(CancellationToken cancellationToken = default)
    {
        // The returned config includes the authentication provider, as the response description
        // states.
        var syncConfig = await _mediator.Send(new GetSyncConfigRequest(), cancellationToken);
        
        return Ok(syncConfig);
    }

    [HttpPost]
    [Route("sync/config")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GroupSyncConfigModel), Description = "Checks if the authentication provider user groups can be configured")]
    [NorvetraPermission("users", "users.groups.write", PermissionTypes.List)]
    public async Task<IActionResult> SaveSyncConfig([FromBody] GroupSyncModel config, CancellationToken cancellationToken = default)
    {
        // The save must finish before the read below, so the response reflects the config as
        // stored rather than echoing the posted body.
        await _mediator.Send(new SetSyncConfigRequest(config), cancellationToken);
        // Reusing GetSyncConfigRequest returns the same shape as GET sync/config, which is a
        // different type from the GroupSyncModel that was posted.
        var groupConfig = await _mediator.Send(new GetSyncConfigRequest(), cancellationToken);

        return Ok(groupConfig);
    }
}
