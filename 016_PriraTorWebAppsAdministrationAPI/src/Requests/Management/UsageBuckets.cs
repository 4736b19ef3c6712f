// Written for the build: the usage buckets that the administration usage handlers (forms and indexing) count where
// the read model is not on SQL Server (the shipped queries, FormsAdminSqlServerQueries and
// IndexingAdminSqlServerQueries, are SQL Server's), counted as those queries count them: one bucket per hour, day,
// week or month, by the range's kind, from the start's bucket to the end's, each with the times (in the server's
// local time) that fall in it.
using PriraTor.WebApps.Administration.API.Models.Management.Usage;

namespace PriraTor.WebApps.Administration.API.Requests.Management;

internal static class UsageBuckets
{
    /// <summary>Each bucket's start and, for each series of times, how many fall in it.</summary>
    public static List<(DateTime Date, int[] Counts)> Count(UsageStatisticType type, DateTimeOffset start, DateTimeOffset end,
        params IEnumerable<DateTimeOffset>[] series)
    {
        var counts = series.Select(times => times.GroupBy(t => bucket(type, t.ToLocalTime().DateTime)).ToDictionary(g => g.Key, g => g.Count())).ToList();
        var buckets = new List<(DateTime, int[])>();
        for (var date = bucket(type, start.DateTime); date <= bucket(type, end.DateTime); date = next(type, date))
            buckets.Add((date, counts.Select(c => c.GetValueOrDefault(date)).ToArray()));
        return buckets;
    }

    /// <summary>
    /// The start of the bucket a time falls in; a week's as SQL Server's DATEADD(week, DATEDIFF(week, 0, t), 0) gives it
    /// (weeks from Sunday, named by the Monday after that Sunday).
    /// </summary>
    private static DateTime bucket(UsageStatisticType type, DateTime time) => type switch
    {
        UsageStatisticType.Last24Hours or UsageStatisticType.Today => time.Date.AddHours(time.Hour),
        UsageStatisticType.LastWeek or UsageStatisticType.ThisWeek => time.Date,
        UsageStatisticType.LastMonth or UsageStatisticType.Last3Months or UsageStatisticType.ThisMonth => time.Date.AddDays(1 - (int)time.DayOfWeek),
        _ => new DateTime(time.Year, time.Month, 1)
    };

    private static DateTime next(UsageStatisticType type, DateTime bucket) => type switch
    {
        UsageStatisticType.Last24Hours or UsageStatisticType.Today => bucket.AddHours(1),
        UsageStatisticType.LastWeek or UsageStatisticType.ThisWeek => bucket.AddDays(1),
        UsageStatisticType.LastMonth or UsageStatisticType.Last3Months or UsageStatisticType.ThisMonth => bucket.AddDays(7),
        _ => bucket.AddMonths(1)
    };
}
