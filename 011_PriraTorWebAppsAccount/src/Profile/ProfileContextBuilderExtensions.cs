/*
 * Puts a user's profile into a filter context: AddUser attaches a UserProfileMember named user
 * plus a top-level username, and UserProfileMember flattens the profile and its manager into
 * string primitives with prefixed names.
 */
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Account.Profile;

public static class ProfileContextBuilderExtensions
{
	public static FilterContextBuilder AddUser(this FilterContextBuilder builder, IProfile? user)
	{
		// A null user leaves the builder untouched, so callers can chain this unconditionally.
		return user != null
			? builder.AddMember(new UserProfileMember("user", user)).AddMember(new FilterPrimitive<string>("username", user.IdentityId))
			: builder;
	}
}

public class UserProfileMember : FilterObjectData
{
	public UserProfileMember(string name, IProfile user) : base(name)
	{
		// username and id both carry IdentityId; a missing email or name becomes an empty string.
		Add(new FilterPrimitive<string>("username", user.IdentityId));
		Add(new FilterPrimitive<string>("id", user.IdentityId));
		Add(new FilterPrimitive<string>("email", user.Email ?? ""));
		Add(new FilterPrimitive<string>("displayName", user.Name ?? ""));

		Add(new FilterPrimitive<string>("manager.id", user.Manager ?? ""));
		// ManagerProfile may be null, in which case the manager's email and name fall back to
		// empty strings.
		Add(new FilterPrimitive<string>("manager.email", user.ManagerProfile?.Email ?? ""));
		Add(new FilterPrimitive<string>("manager.displayName", user.ManagerProfile?.Name ?? ""));

		if (user.UserDefinedValues.Any())
		{
			// Each user value gets a udv. prefix, so a key dept becomes udv.dept.
			foreach (var udv in user.UserDefinedValues) 
				Add(new FilterPrimitive<string>($"udv.{udv.Key}", udv.Value));
		}

		// The manager's values use manager.udv., so the same key dept becomes manager.udv.dept and
		// does not clash with the user's.
		if (user.ManagerProfile?.UserDefinedValues?.Any() == true)
		{
			foreach (var udv in user.ManagerProfile.UserDefinedValues) 
				Add(new FilterPrimitive<string>($"manager.udv.{udv.Key}", udv.Value));
		}
	}
}
