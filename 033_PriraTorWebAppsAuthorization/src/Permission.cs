/*
 * Immutable rule that ties an agent to a resource, an operation and an allow or deny flag;
 * construction goes only through Create, and its three-argument form grants.
 */
using PriraTor.WebApps.Authorization.Agents;

namespace PriraTor.WebApps.Authorization
{
    public class Permission : IPermission
    {
        public static Permission Create(IAgent agent, string resource, string operation, bool grant) => 
            new Permission(agent, resource, operation, grant);

        // The form the queue permission providers (025) call for the operations they allow.
        public static Permission Create(IAgent agent, string resource, string operation) =>
            Create(agent, resource, operation, true);

        /// <summary>
        /// Private, so every instance comes from Create; the values cannot change after
        /// construction.
        /// </summary>
        private Permission(IAgent agent, string resource, string operation, bool grant)
        {
            Agent = agent;
            Resource = resource;
            Operation = operation;
            Grant = grant;
        }

        public IAgent Agent { get; }
        public string Resource { get; }
        public string Operation { get; }
        public bool Grant { get; }
    }
}
