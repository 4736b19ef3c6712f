/*
 * Defines one asynchronous call that updates profile data for a principal.
 */
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Account.Profiles
{
    public interface IProfileUpdater
    {
        Task UpdateForUser(IPrincipal user);
    }
}
