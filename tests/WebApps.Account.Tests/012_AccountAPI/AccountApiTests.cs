/*
 * Sends the account API's requests for application keys, notifications, preferences, current-user
 * details and delegations through AccountPipeline. Each request is sent as a user built by
 * AccountPipeline.User. Profiles are first created through IProfileService inside a pipeline
 * scope, because the requests act on the caller's profile. Results are read back both through
 * further requests and directly from the services. The pipeline's PermissionCache.Cleared list
 * shows whose cached permissions a request dropped.
 */
using System.Globalization;
using Autofac;
using PriraTor.WebApps.Account.API.Models.Account;
using PriraTor.WebApps.Account.API.Models.Notifications;
using PriraTor.WebApps.Account.API.Requests;
using PriraTor.WebApps.Account.API.Requests.Account;
using PriraTor.WebApps.Account.API.Requests.DelegatePermissions;
using PriraTor.WebApps.Account.API.Requests.Keys;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.DelegatePermissions;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using PriraTor.WebApps.Authorization.Contracts;

namespace WebApps.Account.Tests.AccountApi;

/// <summary>
/// The account API controllers' requests, sent through the app's MediatR pipeline to 012's handlers and the SQLite
/// profile store behind them (the web host that would carry them over HTTP is not built yet).
/// </summary>
public class AccountApiTests : IDisposable
{
    /// <summary>
    /// One pipeline per test instance, released in Dispose, so each test starts from its own store
    /// and settings.
    /// </summary>
    private readonly AccountPipeline _app = new();

    public AccountApiTests()
    {
        // Time strings are compared as exact text below, so formatting follows the invariant
        // culture instead of the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    public void Dispose() => _app.Dispose();

    /// <summary>
    /// Creates a local profile in its own scope, passing the id again as the third argument; the
    /// requests below need the caller to have a profile.
    /// </summary>
    private Task<IProfile> profile(string id, string email) =>
        _app.InScope(scope => scope.Resolve<IProfileService>().CreateLocalUserProfile(id, email, id));

    [Fact]
    public async Task A_key_is_issued_listed_checked_and_deleted_for_the_signed_in_user()
    {
        await profile("alice", "alice@x.test");
        var alice = AccountPipeline.User("alice");

        // A null argument is accepted. The issued key carries the caller's id, and
        // IKeyManagerService finds it again by its key text.
        var issued = await _app.Send(alice, new AddApplicationKeyRequest(null));
        var listed = await _app.Send(alice, new GetApplicationKeysRequest());

        Assert.Equal("alice", issued.User);
        Assert.Equal(issued.Key, Assert.Single(listed).Key);
        Assert.Equal(issued.Id, _app.Resolve<IKeyManagerService>().GetApplicationKey(issued.Key)?.Id);

        // After deletion the key is gone both from alice's listing and from the key lookup.
        await _app.Send(alice, new DeleteApplicationKeyRequest(issued.Id));

        Assert.Empty(await _app.Send(alice, new GetApplicationKeysRequest()));
        Assert.Null(_app.Resolve<IKeyManagerService>().GetApplicationKey(issued.Key));
    }

    [Fact]
    public async Task Keys_are_refused_to_a_user_without_a_profile_and_another_users_key_is_not_deleted()
    {
        await profile("alice", "alice@x.test");
        await profile("bob", "bob@x.test");
        var aliceKey = await _app.Send(AccountPipeline.User("alice"), new AddApplicationKeyRequest(null));

        // "stranger" has no profile, so issuing a key fails with a plain Exception carrying this
        // message.
        var noProfile = await Assert.ThrowsAsync<Exception>(() =>
            _app.Send(AccountPipeline.User("stranger"), new AddApplicationKeyRequest(null)));
        Assert.Equal("Unable to find user profile", noProfile.Message);

        // Bob cannot delete alice's key by its id: the request throws KeyNotFoundException, bob
        // still has no keys and alice keeps hers.
        await Assert.ThrowsAsync<KeyNotFoundException>(() =>
            _app.Send(AccountPipeline.User("bob"), new DeleteApplicationKeyRequest(aliceKey.Id)));
        Assert.Empty(await _app.Send(AccountPipeline.User("bob"), new GetApplicationKeysRequest()));
        Assert.Single(await _app.Send(AccountPipeline.User("alice"), new GetApplicationKeysRequest()));
    }

    [Fact]
    public async Task A_notification_is_added_updated_and_deleted_and_other_users_do_not_see_it()
    {
        await profile("alice", "alice@x.test");
        await profile("bob", "bob@x.test");
        var alice = AccountPipeline.User("alice");

        // NotificationFrequency 60 is set only here; the reply from the listing gives the new
        // entry an Id, which the update below uses to change this entry rather than add one.
        await _app.Send(alice, new AddNotificationRequest(new UserNotification
            { PageId = "page-1", NotificationType = "digest", Enabled = true, NotificationFrequency = 60 }));
        var added = Assert.Single(await _app.Send(alice, new GetNotificationsRequest()));
        Assert.Equal("page-1", added.PageId);
        Assert.NotNull(added.Id);

        // Matched by Id: the listing still has one entry, with the same Id, the new PageId and
        // Enabled false.
        await _app.Send(alice, new UpdateNotificationRequest(new UserNotification
            { Id = added.Id, PageId = "page-2", NotificationType = "digest", Enabled = false }));
        var updated = Assert.Single(await _app.Send(alice, new GetNotificationsRequest()));
        Assert.Equal(added.Id, updated.Id);
        Assert.Equal("page-2", updated.PageId);
        Assert.False(updated.Enabled);

        // Bob's delete of alice's notification raises no error and removes nothing; bob's own list
        // stays empty and alice's keeps its entry.
        await _app.Send(AccountPipeline.User("bob"), new DeleteNotificationRequest(added.Id!.Value));
        Assert.Empty(await _app.Send(AccountPipeline.User("bob"), new GetNotificationsRequest()));
        Assert.Single(await _app.Send(alice, new GetNotificationsRequest()));

        await _app.Send(alice, new DeleteNotificationRequest(added.Id.Value));
        Assert.Empty(await _app.Send(alice, new GetNotificationsRequest()));
        // For a user without a profile the listing is null, not an empty list.
        Assert.Null(await _app.Send(AccountPipeline.User("stranger"), new GetNotificationsRequest()));
    }

    [Fact]
    public async Task The_current_user_shows_saved_preferences_groups_and_mapped_roles()
    {
        await profile("alice", "alice@x.test");
        // The administrator role is given twice plus "clerks"; the reply's Groups lists
        // "Administrator" once, then "clerks".
        var alice = AccountPipeline.User("alice", "Alice@X.test", NorvetraRoles.Administrator, NorvetraRoles.Administrator, "clerks");
        // Only Finance holds alice's address, so it is the only settings group reported for her;
        // Others is not.
        _app.Settings.Cached.UserGroupConfiguration.Groups.Add(new UserGroup
            { Name = "Finance", Users = { new UserGroupUser { Email = "alice@x.test" } } });
        _app.Settings.Cached.UserGroupConfiguration.Groups.Add(new UserGroup
            { Name = "Others", Users = { new UserGroupUser { Email = "bob@x.test" } } });

        await _app.Send(alice, new SetHomepageRequest(AccountHomepage.Intray));
        // Minutes are dropped when the times are stored: "14:45" is saved as "14:00:00" and
        // "08:30" as "08:00:00", and the current user shows them as "14:00" and "08:00".
        await _app.Send(alice, new SetDigestTimeRequest("14:45"));
        // The days go in as one semicolon-joined string and come back as the array Monday, Friday.
        await _app.Send(alice, new SetIntraySummaryDayTimeRequest("08:30", string.Join(";", new[] { "Monday", "Friday" })));

        var stored = await _app.InScope(scope => scope.Resolve<IProfileService>().GetSummary("alice"));
        Assert.Equal("14:00:00", stored.DigestTime);
        Assert.Equal("08:00:00", stored.IntrayTime);

        var user = await _app.Send(alice, new PriraTor.WebApps.Account.API.Requests.Account.GetCurrentUser());
        Assert.Equal("alice", user.Id);
        Assert.True(user.Authenticated);
        Assert.Equal("Intray", user.Homepage);
        Assert.Equal("14:00", user.DigestTime);
        Assert.Equal("08:00", user.IntrayTime);
        Assert.Equal(new[] { "Monday", "Friday" }, user.IntrayDays);
        Assert.Equal(new[] { "Finance" }, user.NorvetraGroups);
        Assert.Equal(new[] { "Administrator", "clerks" }, user.Groups);
    }

    [Fact]
    public async Task A_time_that_does_not_parse_clears_the_digest_time()
    {
        await profile("alice", "alice@x.test");
        var alice = AccountPipeline.User("alice");
        await _app.Send(alice, new SetDigestTimeRequest("09:00"));

        // Text that doesn't parse as a time does not keep the earlier "09:00": the current user
        // then has no digest time at all.
        await _app.Send(alice, new SetDigestTimeRequest("nine o'clock"));

        var user = await _app.Send(alice, new PriraTor.WebApps.Account.API.Requests.Account.GetCurrentUser());
        Assert.Null(user.DigestTime);
    }

    [Fact]
    public async Task Digest_is_enabled_only_when_digest_days_are_configured()
    {
        var anyone = AccountPipeline.User("alice");
        // With no digest days in the cached settings, digest is reported off. Setting one day on
        // the same cached object turns it on for the next request.
        Assert.False(await _app.Send(anyone, new GetDigestEnabledRequest()));

        _app.Settings.Cached.NotificationSettings.DigestDays = new[] { "Monday" };

        Assert.True(await _app.Send(anyone, new GetDigestEnabledRequest()));
    }

    [Fact]
    public async Task Deleting_a_delegation_removes_it_and_drops_the_delegates_cached_permissions()
    {
        var alice = await profile("alice", "alice@x.test");
        var bob = await profile("bob", "bob@x.test");
        // Returns 0 only so the call fits InScope's result-returning form.
        await _app.InScope(async scope =>
        {
            await scope.Resolve<IProfileDelegatePermissionService>().AddDelegatePermission(alice, bob);
            return 0;
        });
        // Alice's one grant to bob; its Key names it in the delete requests.
        var grant = (await _app.InScope(scope => scope.Resolve<IProfileDelegatePermissionService>().GetDelegatePermissions(alice))).Single();
        // Emptied so the final assertion sees only clears caused by the deletion.
        _app.PermissionCache.Cleared.Clear();

        // Bob, the delegate, sends the delete without error, yet the grant stays in place.
        await _app.Send(AccountPipeline.User("bob"), new DeleteDelegatePermissionRequest(grant.Key));
        Assert.Single(await _app.InScope(scope => scope.Resolve<IProfileDelegatePermissionService>().GetDelegatePermissions(alice)));

        // When alice, the grantor, deletes it, the grant is gone and bob's cached permissions are
        // cleared.
        await _app.Send(AccountPipeline.User("alice"), new DeleteDelegatePermissionRequest(grant.Key));

        Assert.Empty(await _app.InScope(scope => scope.Resolve<IProfileDelegatePermissionService>().GetDelegatePermissions(alice)));
        Assert.Contains("bob", _app.PermissionCache.Cleared);
    }
}
