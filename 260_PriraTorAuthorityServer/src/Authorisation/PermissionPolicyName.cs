namespace PriraTor.AuthorityServer.Authorisation;

/// <summary>
/// Builds and parses authorization policy names that represent permission checks.
/// </summary>
public static class PermissionPolicyName
{
    /// <summary>
    /// Marks policy names that stand for a single permission rather than a named policy.
    /// </summary>
    private const string PolicyPrefix = "Permission:";




    internal static string Create(string permission)
    {
        return PolicyPrefix + permission;
    }




    /// <summary>
    /// Prefix check ignores case, so "permission:X" also matches.
    /// </summary>
    public static bool IsMatch(string policy_name)
    {
        return policy_name.StartsWith(PolicyPrefix, StringComparison.OrdinalIgnoreCase);
    }




    /// <summary>
    /// Assumes IsMatch was true; strips the prefix by length, e.g. "Permission:Backups.Read" gives
    /// "Backups.Read".
    /// </summary>
    public static string GetPermission(string policy_name)
    {
        return policy_name.Substring(PolicyPrefix.Length);
    }
}
