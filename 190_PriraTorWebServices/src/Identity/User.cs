/*
 * A configured user record. A null Password makes CheckPassword always fail.
 */
namespace PriraTor.WebServices.Identity;

public sealed class User
{
	public required string Username { get; init; }

	public required UserRoles Role { get; init; }

	public string? Password { get; init; }
}
