/*
 * Agent that names a group by its members: a principal or user matches when any member's non-empty
 * email or user id equals theirs, ignoring case. The Users list starts empty, so an empty group
 * matches nobody.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Authorization.Agents
{
    public class NorvetraGroupAgent : IAgent
    {
        public List<NorvetraGroupAgentUser> Users { get; set; } = new List<NorvetraGroupAgentUser>();
    }

    public class NorvetraGroupAgentUser
    {
        public string Email { get; set; }
        public string UserId { get; set; }
        public string DisplayName { get; set; }

        public NorvetraGroupAgentUser(string userId, string email, string displayName)
        {
            UserId = userId;
            Email = email;
            DisplayName = displayName;
        }
    }
}
