/*
 * Declares asynchronous delegate-permission operations, each taking an IProfile; removal is by
 * Guid, and listing returns pairs of Guids.
 */
namespace PriraTor.WebApps.Account.DelegatePermissions;

public interface IProfileDelegatePermissionService
{
	Task AddDelegatePermission(IProfile user, IProfile permissionToAdd);
	Task<string> RemoveDeletePermission(IProfile user, Guid permissionId);
	Task<IProfile[]> GetDelegatePermissionProfiles(IProfile profile);
	Task<List<KeyValuePair<Guid, Guid>>> GetDelegatePermissions(IProfile profile);
}
