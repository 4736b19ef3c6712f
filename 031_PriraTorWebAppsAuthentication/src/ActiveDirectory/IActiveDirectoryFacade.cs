/*
 * Contract for opening a directory principal context and finding a user in it, so these directory
 * calls can be replaced.
 */
using System.DirectoryServices.AccountManagement;

namespace PriraTor.WebApps.Authentication.ActiveDirectory
{
    public interface IActiveDirectoryFacade
    {
        PrincipalContext CreateContext(ContextType domain, string address, string username, string password, string context, bool useSsl);
        UserPrincipal FindByIdentity(PrincipalContext context, string username);
    }
}
