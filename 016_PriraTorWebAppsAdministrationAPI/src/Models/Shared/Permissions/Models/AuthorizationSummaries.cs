namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

/// <summary>
/// A NORVETRA user group (from the group settings) found by an authorization query.
/// </summary>
public class NorvetraGroupSummary
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string ServiceType { get; set; }
}

/// <summary>
/// A user profile found by an authorization query; Id is the profile's identity id.
/// </summary>
public class ProfileSummary
{
    public string Id { get; set; }
    public string Email { get; set; }
    public string DisplayName { get; set; }
}
