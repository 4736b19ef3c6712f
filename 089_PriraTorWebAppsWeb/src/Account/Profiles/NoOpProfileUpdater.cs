/*
 * Satisfies the profile updater contract by doing nothing, returning an already completed task for
 * every user.
 */
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Account.Profiles
{
    internal class NoOpProfileUpdater : IProfileUpdater
    {
        public Task UpdateForUser(IPrincipal user)
        {
            return Task.CompletedTask;
        }
    }
}
