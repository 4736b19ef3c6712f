// Written for the build: the roles every server has (Admin, Standard, ServiceAccount), by the names
// that Users' IdentityRoleExtensions.IsBuiltIn recognises and that the user migrations and the
// seeding of users and roles look up.
namespace PriraTor.AuthorityServer.Identity;

public sealed class BuiltinRole
{
    public BuiltinRole(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

public static class BuiltinRoles
{
    public static readonly BuiltinRole Admin = new BuiltinRole("Admin");
    public static readonly BuiltinRole Standard = new BuiltinRole("Standard");
    public static readonly BuiltinRole ServiceAccount = new BuiltinRole("ServiceAccount");

    public static IReadOnlyList<BuiltinRole> All { get; } = new[] { Admin, Standard, ServiceAccount };
}
