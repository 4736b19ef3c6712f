using PriraTor.WebApps.Util.Filter;

namespace WebApps.Tests.Util;

/// <summary>
/// The time member reads the machine's local clock; the test puts the process in a time zone where
/// it is now the afternoon, so it runs alone.
/// </summary>
[CollectionDefinition(nameof(TimeFilterMemberTests), DisableParallelization = true)]
public class TimeFilterMemberCollection;

[Collection(nameof(TimeFilterMemberTests))]
public class TimeFilterMemberTests
{
    [Fact]
    public async Task The_time_member_renders_an_afternoon_hour_on_the_24_hour_clock()
    {
        // Etc/GMT-N is N hours ahead of UTC: pick the zone where it is now 15 o'clock.
        var offset = (15 - DateTime.UtcNow.Hour + 24) % 24;
        if (offset > 14) offset -= 24;
        var tz = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", offset >= 0 ? $"Etc/GMT-{offset}" : $"Etc/GMT+{-offset}");
        TimeZoneInfo.ClearCachedData();
        try
        {
            string time = await new FilterHelper(new FilterContextBuilderFactory().Default().Build()).Process("{{time}}");

            Assert.Matches("^[0-9]{6}$", time);
            Assert.InRange(int.Parse(time[..2]), 15, 16);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
