/*
 * Marker agent that PermissionTester applies to every principal, whatever its identity.
 */
namespace PriraTor.WebApps.Authorization.Agents
{
    public class GlobalAgent : IAgent
    {
    }
}
