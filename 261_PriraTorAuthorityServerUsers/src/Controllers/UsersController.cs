/*
 * Manages accounts and their role memberships under api/v1/users, using ASP.NET Core Identity's
 * UserManager and RoleManager. Reads pair each IdentityUser with its role names and map them into
 * the User model through MapIdentityUserToModel. Writes turn each IdentityError's code and
 * description into an ErrorInfo and report them as ApiResult responses from one shared
 * ApiResultBuilder. Every action requires UsersPermissions.Read from the class attribute, and
 * those that change data also carry UsersPermissions.Modify. AddUser builds its Location link from
 * the route named GetUser, so that name must stay in step.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Users.Controllers;

[ApiController]
[Route("api/v1/users")]
[Permission(UsersPermissions.Read)]
public class UsersController : ControllerBase
{
    private readonly ILogger _logger;
    private readonly UserManager<IdentityUser> _userManager;
    private readonly RoleManager<IdentityRole> _roleManager;
    private readonly ApiResultBuilder _resultBuilder = new ApiResultBuilder();

    public UsersController(ILogger<UsersController> logger, UserManager<IdentityUser> user_manager, RoleManager<IdentityRole> role_manager)
    {
        _logger = logger;
        _userManager = user_manager;
        _roleManager = role_manager;
    }

    [HttpGet(Name = "GetUsers")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public async Task<ActionResult<List<User>>> GetUsers()
    {
        _logger.LogDebug("UserController: GetUsers");

        // Users are sorted by UserName, and then roles are looked up one user at a time, so three
        // users cost one list query plus three role queries.
        var users = await _userManager.Users.OrderBy(u => u.UserName).ToListAsync();
        var models = new List<User>();

        foreach (var user in users)
        {
            var roles = await _userManager.GetRolesAsync(user);
            models.Add(MapIdentityUserToModel(user, roles.ToArray()));
        }

        return Ok(models);
    }

    [Permission(UsersPermissions.Modify)]
    [HttpPost(Name = "AddUser")]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ApiResult))]
    public async Task<ActionResult<ApiResult>> AddUser([FromBody] CreateUserRequest request)
    {
        _logger.LogInformation("UserController: AddUser '{0}'", request.Username);

        var user = new IdentityUser(request.Username);

        // CreateAsync applies Identity's username and password validation. When it fails, nothing
        // is stored and all errors are returned as 400.
        var result = await _userManager.CreateAsync(user, request.Password);

        if (!result.Succeeded)
        {
            var errors = result.Errors.Select(x => new ErrorInfo(x.Code, x.Description)).ToArray();
            return _resultBuilder.BadRequest(errors);
        }

        // Roles are assigned only after the user exists, because AddToRolesAsync works on a stored
        // user.
        await _userManager.AddToRolesAsync(user, request.Roles);

        // Url.Link resolves the absolute address of the GetUser route for the new name, and that
        // address becomes the Location of the Created response.
        var path = Url.Link("GetUser", new { username = user.UserName });

        return _resultBuilder.Created(path);
    }


    [Permission(UsersPermissions.Modify)]
    [HttpPut("{username}", Name = "UpdateUser")]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ApiResult))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(ApiResult))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ApiResult))]
    public async Task<ActionResult<ApiResult>> UpdateUser([FromRoute] string username, [FromBody] UpdateUserRequest request)
    {
        _logger.LogDebug("UpdateUser");

        var user = await _userManager.FindByNameAsync(username);

        if (user == null)
        {
            return _resultBuilder.NotFound(new ErrorInfo("UserNotFound", "Could not find user"));
        }

        // Equals is an ordinal, case-sensitive comparison, so changing only the casing, for
        // example alice to Alice, still calls SetUserNameAsync.
        if (!request.Username.Equals(username))
        {
            var userResult = await _userManager.SetUserNameAsync(user, request.Username);

            if (!userResult.Succeeded)
            {
                var errors = userResult.Errors.Select(x => new ErrorInfo(x.Code, x.Description)).ToArray();
                return _resultBuilder.BadRequest(errors);
            }
        }

        // A null or empty Password leaves the password as it is. Otherwise a reset token is
        // generated and spent at once, which sets the new password without needing the old one.
        if (!string.IsNullOrEmpty(request.Password))
        {
            var token = await _userManager.GeneratePasswordResetTokenAsync(user);
            var resetResult = await _userManager.ResetPasswordAsync(user, token, request.Password);

            if (!resetResult.Succeeded)
            {
                var errors = resetResult.Errors.Select(x => new ErrorInfo(x.Code, x.Description)).ToArray();
                return _resultBuilder.BadRequest(errors);
            }
        }

        // An unknown role makes AddToRolesAsync throw, so it is refused before the current roles go.
        foreach (var role in request.Roles ?? Array.Empty<string>())
        {
            if (!await _roleManager.RoleExistsAsync(role))
            {
                return _resultBuilder.BadRequest(new ErrorInfo("RoleNotFound", "Could not find role"));
            }
        }

        // Membership is replaced rather than merged: all current roles are removed first and the
        // requested ones are added afterwards, so a null or empty Roles list leaves the user with
        // no roles. Changes already made above, such as a rename or a new password, stay in place
        // if a later step returns 400.
        var roles = await _userManager.GetRolesAsync(user);

        if (roles != null && roles.Any())
        {
            var removeResult = await _userManager.RemoveFromRolesAsync(user, roles);

            if (!removeResult.Succeeded)
            {
                var errors = removeResult.Errors.Select(x => new ErrorInfo(x.Code, x.Description)).ToArray();
                return _resultBuilder.BadRequest(errors);
            }
        }

        if (request.Roles != null && request.Roles.Any())
        {
            var addResult = await _userManager.AddToRolesAsync(user, request.Roles);

            if (!addResult.Succeeded)
            {
                // If adding fails after the old roles were removed, the previous roles are added
                // back before the errors are returned.
                if (roles != null && roles.Any())
                {
                    await _userManager.AddToRolesAsync(user, roles);
                }

                var errors = addResult.Errors.Select(x => new ErrorInfo(x.Code, x.Description)).ToArray();
                return _resultBuilder.BadRequest(errors);
            }
        }

        return _resultBuilder.Ok();

    }

    [Permission(UsersPermissions.Modify)]
    [HttpDelete("{username}", Name = "DeleteUser")]
    [ProducesResponseType(StatusCodes.Status201Created)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> DeleteUser(string username)
    {
        _logger.LogInformation("UserController: Deleting user '{0}'", username);

        var user = await _userManager.FindByNameAsync(username);

        if (user == null)
        {
            return NotFound();
        }

        var deleteResult = await _userManager.DeleteAsync(user);

        // A failed delete is reported as 500 with a plain message rather than an ApiResult.
        if (deleteResult.Succeeded)
        {
            return NoContent();
        }

        _logger.LogWarning("Failed to delete user {0}", username);

        return StatusCode(StatusCodes.Status500InternalServerError, "Failed to delete user");
    }

    /// <summary>
    /// AddUser links to this route by its name. For GET api/v1/users/roles, the literal roles route
    /// below takes precedence over this {username} parameter.
    /// </summary>
    [HttpGet("{username}", Name = "GetUser")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    public async Task<ActionResult<User>> GetUser(string username)
    {
        _logger.LogDebug("UserController: Get user '{0}'", username);

        var user = await _userManager.FindByNameAsync(username);

        if (user == null)
        {
            return NotFound("Could not find user by name");
        }

        var roles = await _userManager.GetRolesAsync(user);

        var model = MapIdentityUserToModel(user, roles.ToArray());

        return Ok(model);
    }

    [HttpGet("roles")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string[]))]
    public async Task<Ok<string[]>> ListRoles(CancellationToken cancellation_token)
    {
        var roles = await _roleManager.Roles.ToListAsync(cancellation_token);

        // Only role names are returned, and the null-forgiving operator only silences the nullable
        // warning on IdentityRole.Name.
        return TypedResults.Ok(roles.Select(role => role.Name).ToArray()!);
    }

    /// <summary>
    /// Copies Id and UserName from the Identity user and attaches the role names that the caller
    /// looked up.
    /// </summary>
    private static User MapIdentityUserToModel(IdentityUser user, IReadOnlyList<string> roles)
    {
        return new User
        {
            ID = user.Id,
            Username = user.UserName,
            Roles = roles,
        };
    }
}
