/*
 * Runs the forms quota services in the shared throughput host. A licence with a DFA quota is
 * loaded, the pool updater opens or updates a pool from it, and the quota facade counts
 * submissions against the active pool. Whether the licence allows overage decides what happens
 * once the used quota reaches the total.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Forms.Throughput;
using static WebApps.Tests.Throughput.ThroughputHost;

namespace WebApps.Tests.Throughput;

/// <summary>
/// Forms throughput (054 with its storage repository 055): the licence's DFA quota opens a pool that counts
/// submissions; with overage allowed the used-up pool keeps counting, without it the count is refused.
/// </summary>
[Collection("Throughput")]
public class FormsThroughputTests : IDisposable
{
    private readonly ThroughputHost _host = new(services =>
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(typeof(PoolUpdater).Assembly, typeof(ThroughputRepository).Assembly));
        services.AddTransient<IThroughputRepository, ThroughputRepository>();
        services.AddTransient<IPoolUpdater, PoolUpdater>();
        services.AddTransient<IQuotaFacade, QuotaFacade>();
    });

    public void Dispose() => _host.Dispose();

    /// <summary>
    /// Loads a licence with a quota of 2 and the given overage option, pushes it into the pool
    /// through the updater, then resolves the facade.
    /// </summary>
    private async Task<IQuotaFacade> open(string overage)
    {
        _host.LoadLicence(("DFA", Option("Quota", "2") + Option("QuotaOverageAllowed", overage)));
        await _host.Services.GetRequiredService<IPoolUpdater>().Update(_host.Licences.License!, _host.Licences.LicenseQuota, default);
        return _host.Services.GetRequiredService<IQuotaFacade>();
    }

    [Fact]
    public async Task Submissions_count_against_the_licence_pool_and_overage_keeps_counting()
    {
        var facade = await open("true");

        Assert.True(await facade.CountQuota(Guid.NewGuid(), "page", default));
        Assert.True(await facade.CountQuota(Guid.NewGuid(), "page", default));
        Assert.True(await facade.CanProcess());
        // A third count with overage allowed is accepted, so the used quota reaches 3 against a
        // total of 2.
        Assert.True(await facade.CountQuota(Guid.NewGuid(), "page", default));

        var pool = Assert.Single(await facade.ActivePools());
        Assert.Equal(2, pool.TotalQuota);
        Assert.Equal(3, pool.UsedQuota);
    }

    [Fact]
    public async Task Without_overage_a_used_up_pool_refuses()
    {
        var facade = await open("false");

        Assert.True(await facade.CountQuota(Guid.NewGuid(), "page", default));
        Assert.True(await facade.CountQuota(Guid.NewGuid(), "page", default));

        // After two counts the pool of 2 is used up: CanProcess is false, and a third count is
        // refused without being recorded, which leaves the used quota at 2.
        Assert.False(await facade.CanProcess());
        Assert.False(await facade.CountQuota(Guid.NewGuid(), "page", default));
        Assert.Equal(2, Assert.Single(await facade.ActivePools()).UsedQuota);
    }

    [Fact]
    public async Task A_changed_licence_quota_is_saved_on_the_open_pool()
    {
        var facade = await open("true");

        _host.LoadLicence(("DFA", Option("Quota", "5") + Option("QuotaOverageAllowed", "true")));
        // Updating from the new licence changes the total of the existing pool; no second pool is
        // opened.
        await _host.Services.GetRequiredService<IPoolUpdater>().Update(_host.Licences.License!, _host.Licences.LicenseQuota, default);

        Assert.Equal(5, Assert.Single(await facade.ActivePools()).TotalQuota);
    }
}
