/*
 * As alice, sends AddDelegatePermissionRequest and reads the delegation back through
 * AccountPipeline, with profiles made through IProfileService in a scope. The delegate is named by
 * a Permission whose Principal carries the user's id, email and type.
 */
using System.Globalization;
using Autofac;
using PriraTor.WebApps.Account.API.Requests.DelegatePermissions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace WebApps.Account.Tests.AccountApi;

/// <summary>
/// The delegate-permission requests of DelegatePermissionController through the account API's pipeline and the
/// SQLite profile store.
/// </summary>
public class DelegatePermissionTests : IDisposable
{
    private readonly AccountPipeline _app = new();

    public DelegatePermissionTests()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    public void Dispose() => _app.Dispose();

    private Task<IProfile> profile(string id, string email) =>
        _app.InScope(scope => scope.Resolve<IProfileService>().CreateLocalUserProfile(id, email, id));

    [Fact]
    public async Task A_delegate_is_added_and_listed_and_an_unknown_user_is_refused()
    {
        await profile("alice", "alice@x.test");
        var bob = await profile("bob", "bob@x.test");
        var alice = AccountPipeline.User("alice");

        await _app.Send(alice, new AddDelegatePermissionRequest(new Permission
        {
            Grant = true, Principal = new AuthorizationEntryModel { Id = "bob", Email = "bob@x.test", Type = "user" }
        }));

        // One entry, whose User is bob's profile and whose Id is a newly assigned Guid.
        var delegated = Assert.Single(await _app.Send(alice, new GetDelegatePermissionsRequest()));
        Assert.Equal(bob.Id, delegated.User.Id);
        Assert.NotEqual(Guid.Empty, delegated.Id);
        // A principal with no profile in the store makes the add fail; any exception type is
        // accepted.
        await Assert.ThrowsAnyAsync<Exception>(() => _app.Send(alice, new AddDelegatePermissionRequest(new Permission
        {
            Grant = true, Principal = new AuthorizationEntryModel { Id = "nobody", Email = "nobody@x.test", Type = "user" }
        })));
    }
}
