/*
 * Extension that decides whether a claims principal passes a list of permission rules. Test runs
 * each rule through test, which reports whether the rule applies to the principal and, if it does,
 * gives that rule's grant flag. Rules that do not apply are dropped. resolvePermissions combines
 * the remaining flags according to the optimism option. The return value says whether any rule
 * applied, and the out value holds the combined decision.
 */
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Util;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace PriraTor.WebApps.Authorization
{
    public static class PermissionTester
    {
        /// <summary>
        /// Test the permissions against the principal
        /// 
        /// This is a library level extension to save on the plumbing time to test permissions
        /// </summary>
        public static bool Test(this ClaimsPrincipal principal, IEnumerable<IPermission> permissions, out bool authorized, TestOptimism optimism = TestOptimism.Pessimistic)
        {
            authorized = false;
            // A principal in this fixed service-key role is reported inconclusive, with authorized
            // false, before any rule is looked at.
            if (principal.IsInRole("http://norvetra.prirator.com.au/security/roles/administratorServiceKey"))
            {
                authorized = false;
                return false;
            }

            var testResults = testAll(principal, permissions);

            // no tests returned results so bail out with unknown permission
            if (!testResults.Any())
                return false;

            // The results are never empty here. Example: conclusive results [true, false] give
            // true under Optimistic and false under Pessimistic.
            authorized = resolvePermissions(optimism, testResults);
            return true;
        }

        private static List<bool> testAll(ClaimsPrincipal principal, IEnumerable<IPermission> permissions)
        {
            // getLogger returns NullLogger, so these trace calls write nothing.
            var logger = getLogger();
            var testResults = new List<bool>();
            foreach (var perm in permissions)
            {
                logger.LogTrace("Testing permission {@permission} against {user}", perm, principal.Identity.Name);
                var isAuthorized = false;
                // A rule that does not apply adds nothing, so it can neither grant nor deny.
                if (test(principal, perm, out isAuthorized))
                {
                    logger.LogTrace("Test conclusive. Result: {result}", isAuthorized);
                    testResults.Add(isAuthorized);
                }
                else
                {
                    logger.LogTrace("Test inconclusive");
                }
            }

            return testResults;
        }

        private static ILogger getLogger()
        {
            return NullLogger.Instance;
        }


        private static bool resolvePermissions(TestOptimism optimism, List<bool> results)
        {
            // Every alias equal to Optimistic (Opt, FailFastOptimistic, PreferGrant) takes the
            // first case; Pessimistic and Deny take the all-true default.
            switch (optimism)
            {
                case TestOptimism.Optimistic:
                    return results.Any(b => b);
                default:
                    return results.All(b => b);
            }
        }

        /// <summary>
        /// Tests individual permissions
        /// </summary>
        private static bool test(ClaimsPrincipal claims, IPermission permission, out bool o)
        {
            o = false;
            // The administrator role makes every rule conclusive and allowing, so with at least
            // one rule Test authorizes; with no rules the result is still inconclusive.
            if (claims.IsInRole("http://norvetra.prirator.com.au/security/roles/administrator"))
            {
                o = true;
                return true;
            }

            // For a matched agent type, o takes the rule's grant flag, and the return value says
            // whether the rule applies to this principal.
            switch (permission.Agent)
            {
                case AuthenticatedAgent agent:
                    o = permission.Grant;
                    return claims.Identity.IsAuthenticated;
                case ClaimsAgent cAgent:
                    o = permission.Grant;
                    // Exact, case-sensitive match on both claim type and claim value.
                    return claims.Claims.Any(c => c.Type == cAgent.Type && c.Value == cAgent.Value);
                case GlobalAgent _:
                    o = permission.Grant;
                    return true;
                case RoleAgent rAgent:
                    o = permission.Grant;
                    return claims.IsInRole(rAgent.RoleId);
                case NorvetraGroupAgent gAgent:
                    o = permission.Grant;
                    // Membership holds when a member's non-empty email or user id equals the value
                    // IdentityHelper reads from the claims, ignoring case.
                    return gAgent.Users.Any(y => (!string.IsNullOrEmpty(y.Email) &&
                                                  string.Equals(y.Email,
                                                      IdentityHelper.GetEmail(claims),
                                                      StringComparison.InvariantCultureIgnoreCase)) ||
                                                 (!string.IsNullOrEmpty(y.UserId) &&
                                                  string.Equals(y.UserId, IdentityHelper.GetUserId(claims),
                                                      StringComparison.InvariantCultureIgnoreCase)));
                case UserAgent uAgent:
                    // A user rule with an empty UserId never applies.
                    if (string.IsNullOrEmpty(uAgent.UserId))
                    {
                        return false;
                    }

                    // The user id and identity name must match exactly; only the email comparison
                    // is lower-cased on both sides.
                    var test = IdentityHelper.GetUserId(claims) == uAgent.UserId ||
                               IdentityHelper.GetEmail(claims)?.ToLowerInvariant() == uAgent.UserId.ToLowerInvariant() ||
                               claims.Identity.Name == uAgent.UserId;

                    o = permission.Grant;
                    return test;
                default:
                    // Agent types not listed above are inconclusive.
                    o = false;
                    return false;

            }
        }
    }
}
