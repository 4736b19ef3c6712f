/*
 * Agent for holders of one role, matched by IsInRole in PermissionTester and by the user's Roles
 * list in the filters.
 */
namespace PriraTor.WebApps.Authorization.Agents
{
    public class RoleAgent : IAgent
    {
        public RoleAgent(string roleId)
        {
            RoleId = roleId;
        }

        public string RoleId { get; set; }
    }
}
