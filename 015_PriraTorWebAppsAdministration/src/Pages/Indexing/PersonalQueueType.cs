/*
 * Describes a per-user queue type and works out the queue name that belongs to a user.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class PersonalQueueType : IQueueType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }
        public bool Deleted { get; set; }

        [Obsolete("To be deprecated in favor of API calls")]
        public string WatchDirectory { get; set; }

        public static string Type = "personal";

        /// <summary>
        /// Uses the thread's principal when none is passed and returns null if that principal is
        /// missing or unauthenticated. A ClaimsPrincipal yields its email claim in lower case, or
        /// its identity name if it has no email claim; any other principal yields null.
        /// </summary>
        public static string GetQueueForUser(IPrincipal principal = null)
        {
            principal = principal ?? Thread.CurrentPrincipal;
            if (principal == null || !principal.Identity.IsAuthenticated)
                return null;
            return (principal as System.Security.Claims.ClaimsPrincipal)?.FindFirst(ClaimTypes.Email)?.Value?.ToLowerInvariant() ??
                (principal as System.Security.Claims.ClaimsPrincipal)?.Identity.Name ??
                null;
        }
    }
}
