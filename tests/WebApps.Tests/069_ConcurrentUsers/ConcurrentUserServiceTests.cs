/*
 * Checks the concurrent-user limit read from the loaded licence. With one seat for DFA, a second
 * caller is refused while the seat holder keeps access, and a module with no seat option lets
 * every caller through.
 */
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.ConcurrentUsers;
using PriraTor.WebApps.Licensing;

namespace WebApps.Tests.ConcurrentUsers;

/// <summary>
/// The concurrent-user limit in the loaded licence refuses a seat once every seat is taken.
/// </summary>
public class ConcurrentUserServiceTests
{
    /// <summary>
    /// Builds the service over a licence with only DFA enabled, whose ConcurrentUsers option
    /// carries the given seat count as text.
    /// </summary>
    private static ConcurrentUserServiceBase service(string seats) =>
        new(new LoadedLicence(new PriraTor.WebApps.Licensing.License
        {
            LicensedModules =
            {
                new PriraTor.WebApps.Licensing.Module { Name = "DFA", Enabled = true, Options = { new Option { Name = "ConcurrentUsers", Value = seats } } }
            }
        }));

    [Fact]
    public async Task A_second_user_is_refused_when_the_only_seat_is_taken()
    {
        var users = service("1");

        Assert.True(await users.CanUse("DFA", "s1", "alice"));
        // Second and third arguments that differ from the first call ask for a new seat, and with
        // the single seat held the answer is false.
        Assert.False(await users.CanUse("DFA", "s2", "bob"));
        // The seat holder keeps access.
        Assert.True(await users.CanUse("DFA", "s1", "alice"));
    }

    [Fact]
    public async Task A_module_without_a_seat_limit_is_not_counted()
    {
        var users = service("1");

        Assert.True(await users.CanUse("RIA", "s1", "alice"));
        Assert.True(await users.CanUse("RIA", "s2", "bob"));
    }

    /// <summary>
    /// Only License and HostName answer and LicenseQuota is null; Load, Status and TryGetModule
    /// throw, so these tests pass only while CanUse reaches the licence through License.
    /// </summary>
    private class LoadedLicence(PriraTor.WebApps.Licensing.License licence) : ILicenseManager
    {
        public void Load(Stream stream) => throw new NotSupportedException();
        public PriraTor.WebApps.Licensing.License License { get; } = licence;
        public ILicenseQuota LicenseQuota => null;
        public ILicenseStatus Status => throw new NotSupportedException();
        public string HostName => "web01";
        public bool TryGetModule(string name, out PriraTor.WebApps.Licensing.Module module) => throw new NotSupportedException();
    }
}
