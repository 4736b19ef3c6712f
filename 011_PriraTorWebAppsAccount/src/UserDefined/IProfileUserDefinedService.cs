/*
 * Manages user-defined value definitions and per-user values; syncing from claims and default
 * population each report a bool.
 */
using System.Security.Claims;

namespace PriraTor.WebApps.Account.UserDefined;

public interface IProfileUserDefinedService
{
	Task NewUserDefinedValue(Guid definedValueId, string key, string defaultValue);
	Task DeleteUserDefinedValue(string key);
	Task UpdateUserDefinedValue(string username, string key, string value);
	Task<bool> SyncFromPrincipal(ClaimsPrincipal principal);
	Task<bool> PopulateDefault(string userId);
}
