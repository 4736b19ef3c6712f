/*
 * Serves role administration over HTTP under api/v1/roles: listing, reading, creating, renaming
 * and deleting identity roles, and reading their permission lists. Each action that takes an id
 * first looks the role up through RoleManager and answers 404 with an ApiResult body when no role
 * matches. Create and update save the role first, then write its permissions, then read them back
 * through GetRoleDetailsAsync, so the response shows what was stored. TypedApiResults wraps error
 * lists in ApiResult bodies.
 */
using PriraTor.AuthorityServer.Contracts.Response;
using PriraTor.AuthorityServer.Users.Mappers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using PriraTor.AuthorityServer.Users.Contracts;
using PriraTor.AuthorityServer.Authorisation;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.AuthorityServer.Users.Controllers;

[ApiController]
[Route("api/v1/roles")]
[Permission("Administration.Read")]
public class RolesController : ControllerBase
{
    /// <summary>
    /// Supplies role lookup, creation, update and deletion; the permission lists are handled
    /// separately by _permissionManager.
    /// </summary>
    private readonly RoleManager<IdentityRole> _roleManager;
    private readonly PermissionManager _permissionManager;

    public RolesController(RoleManager<IdentityRole> role_manager, PermissionManager permission_manager)
    {
        _roleManager = role_manager;
        _permissionManager = permission_manager;
    }

    [HttpGet]
    [ProducesResponseType(200, Type = typeof(RoleDto[]))]
    public async Task<Ok<RoleDto[]>> ListRoles(CancellationToken cancellation_token)
    {
        // Loads every role with ToListAsync, passing the request's cancellation token, then maps
        // them in memory; with no roles this returns 200 with an empty array.
        return TypedResults.Ok(
            (await _roleManager.Roles.ToListAsync(cancellation_token))
                .Select(RoleMapper.Map)
                .ToArray()
        );
    }

    [HttpGet("{id}")]
    [ProducesResponseType(200, Type = typeof(RoleDetailsDto))]
    [ProducesResponseType(404, Type = typeof(ApiResult))]
    public async Task<Results<Ok<RoleDetailsDto>, NotFound<ApiResult>>> GetRole(string id)
    {
        // FindByIdAsync returns null for an unknown id, which is answered as 404 rather than as an
        // exception.
        var role = await _roleManager.FindByIdAsync(id);
        if (role is null)
        {
            return TypedApiResults.NotFound(
                new ErrorInfo("RoleNotFound", "Could not find role")
            );
        }

        return await GetRoleDetailsAsync(role);
    }

    [HttpGet("{id}/permissions")]
    [ProducesResponseType(200, Type = typeof(string[]))]
    [ProducesResponseType(404, Type = typeof(ApiResult))]
    public async Task<Results<Ok<string[]>, NotFound<ApiResult>>> GetRolePermissions(string id)
    {
        var role = await _roleManager.FindByIdAsync(id);
        if (role is null)
        {
            return TypedApiResults.NotFound(
                new ErrorInfo("RoleNotFound", "Could not find role")
            );
        }

        // Returns only the permission strings as a plain array, without the other role details
        // that GetRole includes.
        return
            TypedResults.Ok(
                (await _permissionManager.GetRolePermissions(role))
                    .ToArray()
            );
    }

    [HttpPost]
    [ProducesResponseType(200, Type = typeof(RoleDetailsDto))]
    [ProducesResponseType(400, Type = typeof(ApiResult))]
    [Permission("Administration.Modify")]
    public async Task<Results<Ok<RoleDetailsDto>, BadRequest<ApiResult>>> CreateRole(CreateRoleRequest request)
    {
        // The IdentityRole constructor sets the name; RoleManager validation, such as duplicate or
        // empty names, is reported through the result below.
        var role = new IdentityRole(request.Name);
        var result = await _roleManager.CreateAsync(role);

        // Permissions are written only after CreateAsync succeeds, so a rejected create attaches
        // no permissions to anything.
        if (!result.Succeeded)
        {
            // Each IdentityError becomes one ErrorInfo, keeping its code and description; for
            // example, two validation failures produce an ApiResult holding two errors.
            return TypedApiResults.BadRequest(
                    result.Errors
                        .Select(x => new ErrorInfo(x.Code, x.Description))
                        .ToArray()
                );
        }

        await _permissionManager.SetRolePermissions(role, request.Permissions);
        return await GetRoleDetailsAsync(role);
    }

    [HttpPost("{id}")]
    [ProducesResponseType(200, Type = typeof(RoleDetailsDto))]
    [ProducesResponseType(400, Type = typeof(ApiResult))]
    [ProducesResponseType(404, Type = typeof(ApiResult))]
    [Permission("Administration.Modify")]
    public async Task<Results<Ok<RoleDetailsDto>, NotFound<ApiResult>, BadRequest<ApiResult>>> UpdateRole(string id, UpdateRoleRequest request)
    {
        var role = await _roleManager.FindByIdAsync(id);
        if (role is null)
        {
            return TypedApiResults.NotFound(
                    new ErrorInfo("RoleNotFound", "Could not find role")
                );
        }

        // Runs after the existence check, so an unknown id gets 404 and a known built-in role gets
        // 400.
        if (role.IsBuiltIn())
        {
            return TypedApiResults.BadRequest(
                    new ErrorInfo("CannotEditBuiltInRole", "Cannot edit built-in role")
                );
        }

        // The name is changed on the loaded entity and saved by UpdateAsync; if that fails, the
        // permissions below are left unchanged.
        role.Name = request.Name;
        var result = await _roleManager.UpdateAsync(role);

        if (!result.Succeeded)
        {
            return TypedApiResults.BadRequest(
                    result.Errors
                        .Select(x => new ErrorInfo(x.Code, x.Description))
                        .ToArray()
                );
        }

        await _permissionManager.SetRolePermissions(role, request.Permissions);
        return await GetRoleDetailsAsync(role);
    }

    [HttpDelete("{id}")]
    [ProducesResponseType(204)]
    [ProducesResponseType(400, Type = typeof(ApiResult))]
    [ProducesResponseType(404, Type = typeof(ApiResult))]
    [Permission("Administration.Modify")]
    public async Task<Results<NoContent, NotFound<ApiResult>, BadRequest<ApiResult>>> DeleteRole(string id)
    {
        var role = await _roleManager.FindByIdAsync(id);
        if (role is null)
        {
            return TypedApiResults.NotFound(
                    new ErrorInfo("RoleNotFound", "Could not find role")
                );
        }

        // Built-in roles are refused before any delete is attempted.
        if (role.IsBuiltIn())
        {
            return TypedApiResults.BadRequest(
                    new ErrorInfo("CannotDeleteBuiltInRole", "Cannot delete built-in role")
                );
        }

        var result = await _roleManager.DeleteAsync(role);

        // A successful delete answers 204 with no body; otherwise the identity errors are returned
        // as a 400 ApiResult.
        return result.Succeeded
            ? TypedResults.NoContent()
            : TypedApiResults.BadRequest(
                    result.Errors
                        .Select(x => new ErrorInfo(x.Code, x.Description))
                        .ToArray()
                );
    }

    /// <summary>
    /// Create, update and GetRole all share this helper, so their responses combine the role and
    /// its permissions in the same way.
    /// </summary>
    private async Task<Ok<RoleDetailsDto>> GetRoleDetailsAsync(IdentityRole role)
    {
        var permissions = await _permissionManager.GetRolePermissions(role);
        return TypedResults.Ok(role.Map(permissions.ToArray()));
    }
}

/// <summary>
/// The params arrays let callers pass one ErrorInfo directly or a whole array, as the
/// identity-error mappings above do.
/// </summary>
static class TypedApiResults
{
    public static BadRequest<ApiResult> BadRequest(params ErrorInfo[] errors) =>
        TypedResults.BadRequest(new ApiResult(errors));

    public static NotFound<ApiResult> NotFound(params ErrorInfo[] errors) =>
        TypedResults.NotFound(new ApiResult(errors));
}
