using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Users.Database;

/// <summary>
/// Settings are looked up by user name, but a delete uses the setting's numeric id.
/// </summary>
public interface IUserSettingsRepository
{
    /// <summary>
    /// Get All User Settings
    /// </summary>
    IList<UserSetting> GetUserSettings(string username);

    /// <summary>
    /// Get User Specific Settings
    /// </summary>
    UserSetting? GetUserSetting(string username, string setting_name);

    /// <summary>
    /// Update User Setting or Insert if Required
    /// </summary>
    UserSetting SetUserSetting(string username, string setting_name, string setting_value);

    /// <summary>
    /// Update User Setting or Insert if Required for many settings
    /// </summary>
    bool SetUserSettings(string username, List<string> setting_names, string setting_value);

    /// <summary>
    /// Delete Setting By ID
    /// </summary>
    bool DeleteUserSetting(int user_setting_id);
}
