/*
 * Converts between UserRoles and role claim strings. Anything unrecognised maps to User in both
 * directions.
 */
using PriraTor.WebServices.Identity;

namespace PriraTor.WebServices.Authorisation;

public class RoleNameMapper
{
	public static string Map(UserRoles role)
	{
		return role switch
		{
			UserRoles.Administrator => RoleNames.Administrator,
			UserRoles.User          => RoleNames.User,
			_ => RoleNames.User
		};
	}

	public static UserRoles Map(string role)
	{
		// The string switch is case-sensitive, so "administrator" or "Manager" both map to
		// UserRoles.User.
		return role switch
		{
			RoleNames.Administrator => UserRoles.Administrator,
			RoleNames.User          => UserRoles.User,
			_ => UserRoles.User
		};
	}
}
