using System.IO.Abstractions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Keys;

namespace WebApps.Tests.Account;

public class KeyManagerServiceTests : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"keys-{Guid.NewGuid():N}", "keys.json");

    public void Dispose()
    {
        var directory = Path.GetDirectoryName(_path)!;
        if (Directory.Exists(directory))
        {
            Directory.Delete(directory, true);
        }
    }

    private KeyManagerService service() => new(new FileSystem(), _path);

    // 011's first-commit callers are 012's key request handlers (Add/Get/DeleteApplicationKey);
    // 012 is not built yet, so the one key test goes to the service those handlers call.
    [Fact]
    public async Task An_issued_key_is_found_by_its_value_and_survives_a_restart()
    {
        var alice = new TestProfile("alice", "Alice");
        var key = await service().Create(alice);

        Assert.True(key.Enabled);
        Assert.Equal("alice", key.User);
        Assert.Equal(64, key.Key.Length);

        var restarted = service();
        var found = restarted.GetApplicationKey(key.Key);
        Assert.NotNull(found);
        Assert.Equal(key.Id, found!.Id);
        Assert.Null(restarted.GetApplicationKey(key.Key.ToUpperInvariant()));
        Assert.Null(restarted.GetApplicationKey(""));
    }

    private class TestProfile(string identityId, string name) : IProfile
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string IdentityId { get; } = identityId;
        public string Name { get; } = name;
        public string Email => null;
        public string Manager => null;
        public string Homepage => null;
        public string DigestTime => null;
        public string IntrayTime => null;
        public string IntrayDays => null;
        public DateTimeOffset LastActive => DateTimeOffset.Now;
        public List<PriraTor.WebApps.Account.Notifications.IProfileNotification> Notifications => new();
        public List<PriraTor.WebApps.Account.UserDefined.IProfileUserDefinedValue> UserDefinedValues => new();
        public IProfile ManagerProfile => null;
        public int? PermissionDelegatesCount => null;
    }
}
