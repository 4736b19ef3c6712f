// Interface the code implements and calls; written from its implementors (NullConnectionSettingsProvider.cs).
using PriraTor.Configuration.Models;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Server.Web.ConnectionProfiles;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

/// <summary>
/// The optional apply_values defaults to null, so a caller can fetch a profile's settings without
/// laying values over them. SaveConnectionSettings reports success as a bool.
/// </summary>
public interface IConnectionSettingsManager
{
    OAuth2AuthenticationOptions GetAuthenticationOptions(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings);
    IList<ConnectionSetting> GetConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> apply_values = null);
    string GetTargetDisplayName(string target_id);
    bool SaveConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings);
}
