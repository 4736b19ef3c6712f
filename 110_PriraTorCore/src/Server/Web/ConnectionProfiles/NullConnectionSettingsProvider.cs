using PriraTor.Configuration.Models;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

/// <summary>
/// Fallback for profiles with no connector or plugin target. It returns empty or neutral results
/// and never saves, which SaveConnectionSettings reports as false.
/// </summary>
internal class NullConnectionSettingsProvider : IConnectionSettingsManager
{
    public OAuth2AuthenticationOptions GetAuthenticationOptions(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings)
    {
        return null;
    }

    public IList<ConnectionSetting> GetConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> apply_values = null)
    {
        return new List<ConnectionSetting>();
    }

    public string GetTargetDisplayName(string target_id)
    {
        return string.Empty;
    }

    public bool SaveConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings)
    {
        return false;
    }
}
