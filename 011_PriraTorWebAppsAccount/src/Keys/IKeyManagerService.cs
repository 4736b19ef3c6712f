/*
 * Creates, lists, deletes and looks up application keys per profile; only listing and lookup are
 * synchronous.
 */
namespace PriraTor.WebApps.Account.Keys;

public interface IKeyManagerService
{
	Task<IApplicationKey> Create(IProfile user);
	Task Delete(Guid Id);
	public List<IApplicationKey> ApplicationKeys(IProfile user);

	/// <summary>
	/// May return null, so callers must check the result.
	/// </summary>
	IApplicationKey? GetApplicationKey(string key);
}
