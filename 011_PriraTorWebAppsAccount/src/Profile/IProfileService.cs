/*
 * Loads, creates and updates user profiles by identity id or email, with bulk lookups, listing,
 * deletion and filtered queries.
 */
using System.Security.Claims;

namespace PriraTor.WebApps.Account.Profile;

public interface IProfileService
{
	/// <summary>
	/// The returned Task itself is nullable, so a caller must check it for null before awaiting.
	/// </summary>
	Task<IProfile>? GetSummary(string identityId);
	Task<IProfile?> GetSummaryFromEmail(string email);
	Task<IProfile[]> GetSummaryFromEmail(List<string> emails);
	Task<IProfile[]> GetSummary(params string[] identityId);
	Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal);
	Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName);
	/// <summary>
	/// manager may be null, as may homepage in SetHomepage and intrayDays in SetIntrayDayTime.
	/// </summary>
	Task<IProfile> SetManager(string identityId, string? manager);
	Task<IProfile> SetHomepage(string identityId, string? homepage);
	Task<IProfile> SetDigestTime(string identityId, string digestTime);
	Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string? intrayDays);

	Task<IProfile[]> GetAllProfiles();
	Task DeleteProfile(Guid profileId);

	Task<IProfile[]> QueryUsers(IProfileSearch filter);
}
