namespace PriraTor.WebApps.Authorization.PermissionService;

/// <summary>
/// A user as the authentication services list them and as permission checks report them.
/// </summary>
public class UserSummary
{
    public string Id { get; set; }

    public string Email { get; set; }

    public string DisplayName { get; set; }

    public string ServiceType { get; set; }

    public string[] Roles { get; set; }
}

/// <summary>
/// A group of users from an authentication service.
/// </summary>
public class GroupSummary
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string ServiceType { get; set; }
}
