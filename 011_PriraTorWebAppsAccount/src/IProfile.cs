/*
 * Defines the read-only profile shape shared by the account services, including notifications,
 * user-defined values and an optional manager profile, plus a single bootstrap call.
 */
using System.Security.Claims;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.UserDefined;

namespace PriraTor.WebApps.Account;

public interface IProfile
{
	Guid Id { get; }
	string IdentityId { get; }
	string Name { get; }
	string Email { get; }
	string Manager { get; }
	string Homepage { get; }
	string DigestTime { get; }
	string IntrayTime { get; }
	string IntrayDays { get; }
	DateTimeOffset LastActive { get; }
	List<IProfileNotification> Notifications { get; }
	List<IProfileUserDefinedValue> UserDefinedValues { get; }
	IProfile ManagerProfile { get; }
	/// <summary>
	/// Nullable, so a profile can carry no delegate count at all, which is distinct from zero.
	/// </summary>
	int? PermissionDelegatesCount { get; }
}

public interface IProfileBootstrap
{
	Task Bootstrap();
}
