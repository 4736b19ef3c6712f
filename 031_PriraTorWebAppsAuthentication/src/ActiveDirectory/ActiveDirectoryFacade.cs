/*
 * Wraps the AccountManagement constructor and static lookup behind IActiveDirectoryFacade, so
 * callers open a principal context and find users through an injectable object.
 */
using System.DirectoryServices.AccountManagement;

namespace PriraTor.WebApps.Authentication.ActiveDirectory
{
    public class ActiveDirectoryFacade : IActiveDirectoryFacade
    {
        public PrincipalContext CreateContext(ContextType domain, string address, string username, string password, string context, bool useSsl)
        {
            // With SSL the context binds with Negotiate plus SecureSocketLayer; otherwise the
            // constructor's default context options apply.
            return useSsl ? new PrincipalContext(domain, address, context, ContextOptions.Negotiate | ContextOptions.SecureSocketLayer, username, password)
                : new PrincipalContext(domain, address, context, username, password);
        }

        public UserPrincipal FindByIdentity(PrincipalContext context, string username)
        {
            return UserPrincipal.FindByIdentity(context, username);
        }
    }
}
