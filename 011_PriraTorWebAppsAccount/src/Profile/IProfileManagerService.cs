/*
 * Returns managed and delegated profile summaries for an identity, each as a synchronous and
 * asynchronous pair, with a recursive variant and a cache purge.
 */
namespace PriraTor.WebApps.Account.Profile;

public interface IProfileManagerService
{
	IProfile[] GetManagedSummary(string identityId);
	Task<IProfile[]> GetManagedSummaryAsync(string identityId);

	IProfile[] GetDelegatedSummary(string identityId);
	Task<IProfile[]> GetDelegatedSummaryAsync(string identityId);

	/// <summary>
	/// level defaults to zero and cachedUsers to null, so callers can start the call without
	/// either.
	/// </summary>
	IProfile[] GetRecursiveManagedSummary(string identityId, int level = 0, List<IProfile>? cachedUsers = null);
	Task<IProfile[]> GetRecursiveManagedSummaryAsync(string identityId, int level = 0, List<IProfile>? cachedUsers = null);
	void PurgeManagedUserCache(string identityId);
	bool IsRecursivePermissionMode { get; }
}
