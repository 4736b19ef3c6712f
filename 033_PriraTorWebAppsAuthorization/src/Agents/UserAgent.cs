/*
 * Agent naming one user; UserId is compared with the principal's user id, email or identity name.
 */
namespace PriraTor.WebApps.Authorization.Agents
{
    public class UserAgent : IAgent
    {
        public UserAgent(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }
}
