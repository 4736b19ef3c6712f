/*
 * Exercises the Test extension that a claims principal runs over a list of permission rules. It
 * returns whether the answer is conclusive and gives, through its out parameter, whether access is
 * granted. Rules combine an agent (role, user, authenticated, global or group) with a resource, an
 * operation and a grant, or they come from the legacy repository, which asks each provider whether
 * it covers a resource. Pessimistic testing lets a matching deny win, and optimistic testing lets
 * the allow win.
 */
using System.Security.Claims;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Agents;
using PriraTor.WebApps.Authorization.Legacy;

namespace WebApps.Tests.Authorization;

public class PermissionTesterTests
{
    /// <summary>
    /// The role claim value that the rules treat as the administrator role.
    /// </summary>
    private const string Administrator = "http://norvetra.prirator.com.au/security/roles/administrator";

    /// <summary>
    /// Builds an authenticated principal, since the identity has an authentication type, with a
    /// name-identifier claim, an email claim and one role claim per role.
    /// </summary>
    private static ClaimsPrincipal user(string id, string email, params string[] roles)
    {
        var claims = new List<Claim> { new(ClaimTypes.NameIdentifier, id), new(ClaimTypes.Email, email) };
        claims.AddRange(roles.Select(r => new Claim(ClaimTypes.Role, r)));
        return new ClaimsPrincipal(new ClaimsIdentity(claims, "test"));
    }

    [Fact]
    public void A_role_rule_allows_a_member_and_refuses_everyone_else()
    {
        var rules = new[] { Permission.Create(new RoleAgent("editors"), "page:1", "edit", Grant.Allow) };

        Assert.True(user("u1", "a@x.test", "editors").Test(rules, out var allowed));
        Assert.True(allowed);

        // Not in the role: no rule applies, so the answer is inconclusive and not authorized.
        Assert.False(user("u2", "b@x.test").Test(rules, out var other));
        Assert.False(other);
    }

    [Fact]
    public void A_matching_deny_rule_refuses_pessimistically_but_not_optimistically()
    {
        var rules = new IPermission[]
        {
            Permission.Create(new AuthenticatedAgent(), "page:1", "view", Grant.Allow),
            Permission.Create(new UserAgent("B@X.test"), "page:1", "view", Grant.Deny)
        };
        var principal = user("u2", "b@x.test");

        // Both rules match this principal: the user agent's email differs from the principal's
        // only in case and still matches, so the deny decides.
        Assert.True(principal.Test(rules, out var pessimistic));
        Assert.False(pessimistic);
        // Optimistic testing lets the matching allow win over the deny, and the answer is still
        // conclusive.
        Assert.True(principal.Test(rules, out var optimistic, TestOptimism.Optimistic));
        Assert.True(optimistic);
    }

    [Fact]
    public void Group_rules_match_by_email_or_user_id_ignoring_case()
    {
        var group = new NorvetraGroupAgent();
        // The member's id differs from the principal's id only in case, and that is enough to
        // match.
        group.Users.Add(new NorvetraGroupAgentUser("U7", "", "Seven"));
        var rules = new[] { Permission.Create(group, "queue", "read", Grant.Allow) };

        Assert.True(user("u7", "seven@x.test").Test(rules, out var allowed));
        Assert.True(allowed);
        // A principal that is neither the member's id nor its email gets no conclusive answer.
        Assert.False(user("u8", "eight@x.test").Test(rules, out _));
    }

    [Fact]
    public void The_service_key_role_is_never_conclusive_even_for_administrators()
    {
        var rules = new[] { Permission.Create(new GlobalAgent(), "r", "o", Grant.Allow) };
        // The principal holds both the administrator role and the service-key role; with the
        // service-key role the global allow rule yields no conclusive answer and no access.
        var principal = user("svc", "svc@x.test", Administrator, "http://norvetra.prirator.com.au/security/roles/administratorServiceKey");

        Assert.False(principal.Test(rules, out var allowed));
        Assert.False(allowed);
    }

    [Fact]
    public void Maintenance_mode_rules_admit_only_administrators()
    {
        var provider = new MaintenanceProvider();
        // The repository gathers rules only from providers that claim the resource, so for any
        // other resource it returns none.
        var repository = new LegacyPermissionsRepository(new[] { provider });
        var rules = repository.ForResource("maintenance").ToList();

        Assert.True(user("admin", "admin@x.test", Administrator).Test(rules, out var admin));
        Assert.True(admin);
        Assert.False(user("u1", "u1@x.test").Test(rules, out var plain));
        Assert.False(plain);
        Assert.Empty(repository.ForResource("other"));
    }

    private class MaintenanceProvider : ILegacyPermissionProvider
    {
        public bool ProvidesForResource(string resource) => resource == "maintenance";

        /// <summary>
        /// Delegates to the shared maintenance-mode rules for the view and edit operations.
        /// </summary>
        public IEnumerable<Permission> Get(string resource) =>
            LegacyPermissionProvider.GetMaintenanceModePermissions(resource, "view", "edit");
    }
}
