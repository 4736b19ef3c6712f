/*
 * Serves per-user settings over HTTP under api/v1/usersettings. Each action hands its request
 * straight to the injected IUserSettingsRepository and returns that result with no further checks.
 * Reading needs UsersPermissions.Read from the class attribute, and the three writing actions also
 * carry UsersPermissions.Modify.
 */
using PriraTor.AuthorityServer.Authorisation;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.Users.Database;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Users.Controllers;

[ApiController]
[Route("api/v1/usersettings")]
[Permission(UsersPermissions.Read)]
public class UserSettingController : ControllerBase
{
    private readonly ILogger _logger;
    private readonly IUserSettingsRepository _db;

    public UserSettingController(IUserSettingsRepository db, ILogger<UserSettingController> logger)
    {
        _logger = logger;
        _db = db;
    }

    /// <summary>
    /// Settings are found by the username in the route, and the repository's list is copied with
    /// ToList before it is returned.
    /// </summary>
    [HttpGet("{username}", Name = "GetUserSettings")]
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public List<UserSetting> GetUserSettings(string username)
    {
        _logger.LogDebug("UserController: GetUsers");

        var settings = _db.GetUserSettings(username);

        return settings.ToList();
    }

    [Permission(UsersPermissions.Modify)]
    [HttpPost("", Name = "SetUserSetting")]
    public UserSetting SetUserSetting([FromBody] UserSettingSetRequest userSettingModel)
    {
        _logger.LogDebug("UserSettingController: SetUserSetting '{0}'", userSettingModel.Name);
        var setting = _db.SetUserSetting(userSettingModel.Username, userSettingModel.Name, userSettingModel.Value);
        return setting;
    }

    [Permission(UsersPermissions.Modify)]
    [Route("Settings", Name = "SetUserSettings")]
    public bool SetUserSettings([FromBody] UserSettingsSetRequest userSettingsModel)
    {
        _logger.LogDebug("UserSettingController: SetUserSetting '{0}'", userSettingsModel.Username);
        // The single Value is applied to every name in Names, so Names ["a", "b"] with Value "x"
        // sets both settings to "x". The repository's bool is returned unchanged.
        var setting = _db.SetUserSettings(userSettingsModel.Username, userSettingsModel.Names, userSettingsModel.Value);
        return setting;
    }

    [Permission(UsersPermissions.Modify)]
    [HttpDelete("{userSettingId}", Name = "DeleteUserSetting")]
    public IActionResult DeleteUser(int userSettingId)
    {
        _logger.LogDebug("UserController: Deleting user setting '{0}'", userSettingId);

        // The route parameter is a setting's numeric id, not a username. A true result from the
        // repository becomes 204, and a false one becomes 404 after a warning is logged.
        var removed = _db.DeleteUserSetting(userSettingId);
        if (removed)
        {
            return NoContent();
        }

        _logger.LogWarning("Failed to delete user {0}", userSettingId);

        return NotFound();
    }
}
