/*
 * Base classes for permission executors, plus shared helpers that filter candidate user lists.
 * PermissionExecutorBase lets a subclass return its own instance type from createInstance while
 * exposing it through the interface. ExecutorInstanceBase offers two lazy filters:
 * FilterAuthorized keeps a user as soon as one granting rule matches them, and
 * FilterAuthorizedPessimistic drops a user when any rule rules them out. UserEqualityComparer
 * treats users as equal by id, falling back to email, which suits removing duplicates from such
 * lists.
 */
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.PermissionService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace PriraTor.WebApps.Authorization.Executors
{
    public abstract class PermissionExecutorBase<TExecutorInstance> : IPermissionExecutor
        where TExecutorInstance : class, IPermissionExecutorInstance
    {
        public abstract bool Handles(string resource, string operation);

        protected abstract TExecutorInstance createInstance();


        /// <summary>
        /// The public entry only forwards to createInstance; nothing is cached here, so what each
        /// call returns is up to the subclass.
        /// </summary>
        public IPermissionExecutorInstance CreateInstance()
        {
            return createInstance();
        }

    }

    public abstract class ExecutorInstanceBase : IPermissionExecutorInstance
    {
        public abstract bool Authorize(IPrincipal principal, string resource, string operation);

        public abstract IEnumerable<UserSummary> Authorized(string resource, string operation);


        /// <summary>
        /// HELP filter users that have any permission markings e.g. one test for every user in the parent test. Exits as soon as a positive
        /// test has been made
        /// </summary>
        protected IEnumerable<UserSummary> FilterAuthorized(IEnumerable<UserSummary> parentTest, IEnumerable<IPermission> permissions)
        {
            // Lazy iterator: nothing runs until enumerated. Each user is yielded at most once, by
            // the first granting rule that matches them. Denying rules are passed over, so a
            // denial never removes a user in this filter.
            foreach (var user in parentTest)
            {
                foreach (var permission in permissions)
                {
                    switch (permission.Agent)
                    {
                        // Any granting authenticated rule admits every candidate user.
                        case AuthenticatedAgent agent:
                            if (!permission.Grant)
                                continue;

                            yield return user;
                            break;
                        // Claims rules never admit a user in this filter.
                        case ClaimsAgent agent:
                            continue;
                        case GlobalAgent agent:
                            if (!permission.Grant)
                                continue;

                            yield return user;
                            break;
                        // A null Roles list counts as holding no role.
                        case RoleAgent agent:
                            if (user.Roles == null || !user.Roles.Contains(agent.RoleId) || !permission.Grant)
                                continue;

                            yield return user;
                            break;
                        // The agent's UserId may match either the user's email or id, ignoring
                        // case, and empty fields never match; for example, agent "U42" admits a
                        // user whose Id is "u42".
                        case UserAgent agent:
                            if ((string.IsNullOrEmpty(user.Email) || !string.Equals(user.Email, agent.UserId, System.StringComparison.InvariantCultureIgnoreCase)) &&
                                (string.IsNullOrEmpty(user.Id) || !string.Equals(user.Id, agent.UserId, System.StringComparison.InvariantCultureIgnoreCase)))
                                continue;

                            if (!permission.Grant)
                                continue;

                            yield return user;
                            break;
                        // The break inside this branch leaves only the switch; the break after the
                        // switch then ends the permission loop.
                        case NorvetraGroupAgent agent:
                            if (agent.Users.Any(y => (!string.IsNullOrEmpty(y.Email) &&
                                                  string.Equals(y.Email, user.Email,
                                                      StringComparison.InvariantCultureIgnoreCase)) ||
                                                 (!string.IsNullOrEmpty(y.UserId) &&
                                                  string.Equals(y.UserId, user.Id, StringComparison.InvariantCultureIgnoreCase))) && permission.Grant)
                            {
                                yield return user;
                                break;
                            }

                            continue;
                        default:
                            continue;
                    }

                    // Reached only after a yield, because every non-yielding path uses continue;
                    // it stops scanning this user's rules.
                    break;
                }
            }
        }

        /// <summary>
        /// HELP filter users that have permissions against all of them. Just needs one fail.
        /// </summary>
        protected IEnumerable<UserSummary> FilterAuthorizedPessimistic(IEnumerable<UserSummary> parentTest, IEnumerable<IPermission> permissions)
        {
            // Every rule is examined for each user with no early exit. grant starts true and can
            // only be cleared, so a user with no applicable rules is kept.
            foreach (var user in parentTest)
            {
                var grant = true;
                foreach (var permission in permissions)
                {
                    switch (permission.Agent)
                    {
                        // Authenticated, claims and global rules never exclude anyone here,
                        // denials included.
                        case AuthenticatedAgent agent:
                            continue;
                        case ClaimsAgent agent:
                            continue;
                        case GlobalAgent agent:
                            continue;
                        // Net effect: a holder of the role is excluded by a denying rule, and a
                        // non-holder by a granting one; for example, a Grant rule for role
                        // "editors" drops every user whose Roles lack "editors".
                        case RoleAgent agent:
                            if (user.Roles != null && user.Roles.Contains(agent.RoleId))
                            {
                                if (!permission.Grant)
                                    grant = false;
                                continue;
                            }

                            if (user.Roles != null && user.Roles.Contains(agent.RoleId) || !permission.Grant)
                                continue;
                            grant = false;
                            continue;
                        case UserAgent agent:
                            // Only a denying rule that names this user's exact Id or Email
                            // excludes them; == is ordinal and case-sensitive here, unlike the
                            // other comparisons.
                            if ((user.Id != agent.UserId && user.Email != agent.UserId) || permission.Grant) continue;
                            grant = false;
                            continue;
                        // A denying group rule excludes its members, and a granting one changes
                        // nothing; the break leaves only the switch, so the loop goes on.
                        case NorvetraGroupAgent agent:
                            if (agent.Users.Any(y => (!string.IsNullOrEmpty(y.Email) &&
                                                      string.Equals(y.Email, user.Email,
                                                          StringComparison.InvariantCultureIgnoreCase)) ||
                                                     (!string.IsNullOrEmpty(y.UserId) &&
                                                      string.Equals(y.UserId, user.Id,
                                                          StringComparison.InvariantCultureIgnoreCase))) &&
                                !permission.Grant)
                            {
                                grant = false;
                            }

                            break;
                        default:
                            continue;
                    }
                }

                if (grant)
                    yield return user;
            }
        }
    }

    public class UserEqualityComparer : IEqualityComparer<UserSummary>
    {
        /// <summary>
        /// A null on either side compares unequal, even two nulls. When both users have an Id, the
        /// ids alone decide, so differing ids are unequal even if emails match. Otherwise the
        /// emails are compared, and if neither pair is set the users are unequal. All comparisons
        /// ignore case.
        /// </summary>
        public bool Equals(UserSummary x, UserSummary y)
        {
            if (x != null && y != null)
            {
                if (!string.IsNullOrEmpty(x.Id) &&
                    !string.IsNullOrEmpty(y.Id))
                {
                    return string.Equals(x.Id, y.Id, StringComparison.InvariantCultureIgnoreCase);
                }

                if (!string.IsNullOrEmpty(y.Email) &&
                    !string.IsNullOrEmpty(x.Email))
                {
                    return string.Equals(x.Email, y.Email, StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return false;
        }

        public int GetHashCode(UserSummary obj)
        {
            // A constant hash stays consistent with Equals, which may match users on id or on
            // email; every user lands in one bucket, so hashed lookups compare each pair through
            // Equals.
            return 1;
        }
    }
}
