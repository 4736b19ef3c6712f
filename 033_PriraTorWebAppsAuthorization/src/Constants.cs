using PriraTor.WebApps.Authorization.Agents;
using System.Collections.Generic;

namespace PriraTor.WebApps.Authorization
{
    public interface IPermission
    {
        IAgent Agent { get; }

        string Resource { get; }

        string Operation { get; }

        bool Grant { get; }
    }

    /// <summary>
    /// Names for the grant flag, so rules read Allow or Deny instead of true or false.
    /// </summary>
    public struct Grant
    {
        public const bool Allow = true;
        public const bool Deny = false;
    }

    public interface IPermissionsRepository
    {
        IEnumerable<Permission> ForResource(string resource);
    }

    /// <summary>
    /// Pessimistic is the zero value, so an unset option requires every conclusive result to allow.
    /// </summary>
    public enum TestOptimism
    {
        Pessimistic,
        Optimistic,
        // The names the indexing permission executors (025) give the optimistic test.
        Opt = Optimistic,
        FailFastOptimistic = Optimistic,
        // The web app's (089) page permission executors' names: a grant wins where a grant and a
        // denial both match; every matching rule must allow.
        PreferGrant = Optimistic,
        Deny = Pessimistic
    }
}
