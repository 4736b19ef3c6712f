/*
 * A plain user record holding an id, name, email and roles array.
 */
namespace PriraTor.WebApps.Users;

public class User
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Email { get; set; }

    public string[] Roles { get; set; }
}
