/*
 * Covers route schedules, route chains and route metrics. RouteSchedule parses a six-part
 * pipe-separated string, and IsScheduled says whether a route may run at a given time; the
 * enabled-during and disabled-during modes give opposite answers. The chain tests show that
 * RouteChain looks routes up by uid on each read. The metrics tests count from eight parallel
 * tasks using mixed key casing.
 */
using PriraTor.Configuration.Models;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;

namespace Routing.Tests.RoutingRules;

public class RouteScheduleTests
{
    // Monday 22:00 to 06:00 (minutes from midnight), stored as "enabled|mode|range|days|start|finish".
    private static RouteSchedule Overnight(RouteScheduleTimeModes mode) => new($"1|{(int)mode}|7|{(int)ScheduleDays.Monday}|1320|360");

    [Theory]
    [InlineData("2024-06-03 23:30", true)]   // Monday night
    [InlineData("2024-06-04 02:00", true)]   // Tuesday early morning still belongs to Monday's window
    [InlineData("2024-06-04 23:30", false)]  // Tuesday night is not scheduled
    [InlineData("2024-06-03 21:59", false)]
    public void An_overnight_window_belongs_to_the_day_it_starts(string time, bool in_window)
    {
        // 3 June 2024 is a Monday, so 02:00 on the 4th still falls inside Monday's window, while
        // 23:30 on the 4th begins a Tuesday window that the Monday-only mask leaves out.
        Assert.Equal(in_window, Overnight(RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules).IsScheduled(DateTime.Parse(time)));
        Assert.Equal(!in_window, Overnight(RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules).IsScheduled(DateTime.Parse(time)));
    }

    [Fact]
    public void A_schedule_setting_round_trips_and_a_disabled_schedule_never_blocks()
    {
        // Start 540 and finish 1020 are 09:00 and 17:00, and 127 is the every-day mask also used
        // below. The leading 0 turns the schedule off, so noon on a Wednesday still counts as
        // scheduled despite the disabled-during mode.
        var schedule = new RouteSchedule($"0|{(int)RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules}|7|127|540|1020");

        Assert.Equal($"0|{(int)RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules}|7|127|540|1020", schedule.ToString());
        Assert.Equal("0900", schedule.StartTime);
        Assert.True(schedule.IsScheduled(new DateTime(2024, 6, 5, 12, 0, 0)));
        Assert.Throws<ArgumentOutOfRangeException>(() => new RouteSchedule("1|1|7"));
    }

    [Fact]
    public void A_route_runs_within_its_windows_and_pauses_during_blocked_ones()
    {
        // Every day, start equal to finish: a whole-day window.
        var all_day = new[] { $"1|{(int)RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules}|7|127|0|0" };
        var blocked_all_day = new[] { $"1|{(int)RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules}|7|127|0|0" };

        // Whole-day windows on every day make these results independent of the time the test runs.
        // Mode Disabled ignores the settings, and an empty list leaves the route scheduled.
        Assert.True(RouteSchedules.IsRouteScheduled(RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules, all_day));
        Assert.False(RouteSchedules.IsRouteScheduled(RouteScheduleTimeModes.DisabledOnlyDuringSetSchedules, blocked_all_day));
        Assert.True(RouteSchedules.IsRouteScheduled(RouteScheduleTimeModes.Disabled, blocked_all_day));
        Assert.True(RouteSchedules.IsRouteScheduled(RouteScheduleTimeModes.EnabledOnlyDuringSetSchedules, []));
    }
}

public class RouteChainAndMetricsTests
{
    [Fact]
    public void A_chain_resolves_its_routes_by_uid_on_every_read()
    {
        var routes = new PrimaryConfigurationCollection<RouteConfiguration>();
        var first = new RouteConfiguration().CloneAsNew("First");
        var second = new RouteConfiguration().CloneAsNew("Second");
        routes.Add(first);
        routes.Add(second);
        var chain = new RouteChain(routes);
        chain.Add(second);
        chain.Add(first);

        var renamed = second.DeepClone();
        renamed.Name = "Second (edited)";
        routes.ReplaceItemByUid(second.Meta.Uid, renamed);

        // The chain was filled with the original objects but returns the renamed copy, so it keeps
        // uids rather than object references. The upper-cased uid still matches.
        Assert.Equal("Second (edited)", chain.PrimaryRoute.Name);
        Assert.Equal(new[] { "Second (edited)", "First" }, chain.Select(r => r.Name));
        Assert.True(chain.ContainsUid(first.Meta.Uid.ToUpperInvariant()));
    }

    [Fact]
    public async Task Metrics_count_documents_per_route_and_rule_across_threads()
    {
        var metrics = new RouteServerMetrics();
        var route = new RouteMetrics("Invoices");
        route.Rules["Rule A"] = new RouteRuleMetrics("Rule A");
        metrics.Routes["Invoices"] = route;

        // Eight tasks of 1000 increments each must give 8000. The keys "INVOICES", "invoices" and
        // "rule a" reach the entries stored as "Invoices" and "Rule A".
        await Task.WhenAll(Enumerable.Range(0, 8).Select(_ => Task.Run(() =>
        {
            for (var i = 0; i < 1000; i++)
            {
                metrics.Routes["INVOICES"].IncrementImportedDocumentCount();
                metrics.Routes["invoices"].Rules["rule a"].IncrementOutputDocumentCount();
            }
        })));

        Assert.Equal(8000, route.ImportedDocumentCount);
        Assert.Equal(8000, ((PriraTor.Server.Metrics.IRouteServerMetrics)metrics).Routes.Single().Rules.Single().OutputDocumentCount);
    }
}
