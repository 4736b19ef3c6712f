/*
 * Agent for any authenticated principal; PermissionTester applies it whenever the identity is
 * authenticated.
 */
namespace PriraTor.WebApps.Authorization.Agents
{
    public class AuthenticatedAgent : IAgent
    {
        public AuthenticatedAgent(string type = null)
        {
            this.Type = type;
        }

        public string Type { get; set; }
    }
}
