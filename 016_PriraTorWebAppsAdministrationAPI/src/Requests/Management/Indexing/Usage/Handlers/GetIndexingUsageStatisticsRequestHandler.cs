// Written for the build: the handler of the administration indexing usage statistics (not shipped), over the
// SQL Server queries beside it (IndexingAdminSqlServerQueries), as the indexing app's own page statistics
// (024) do for one page: buckets of uploaded and indexed items over the chosen range, in the server's local
// time. On another database the same buckets are counted from the read model's items (UsageBuckets).
using System.Globalization;
using Dapper;
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Usage.Handlers;

/// <summary>
/// Resolves one usage graph in two steps: GraphType picks a time window and an SQL text, then the
/// buckets are counted by SQL Server or, on any other provider, in memory.
/// </summary>
internal class GetIndexingUsageStatisticsRequestHandler : IRequestHandler<GetIndexingUsageStatisticsRequest, IndexingUsageStatisticsResult>
{
    private readonly IndexingReadContext _readContext;

    public GetIndexingUsageStatisticsRequestHandler(IndexingReadContext readContext) => _readContext = readContext;

    /// <summary>
    /// Rolling types (Last...) end at the current moment and start one period earlier. Calendar
    /// types (Today, This...) start at local midnight on the first day of the period and end one
    /// period later, so part of their window can lie in the future.
    /// </summary>
    public async Task<IndexingUsageStatisticsResult> Handle(GetIndexingUsageStatisticsRequest request, CancellationToken cancellationToken)
    {
        var start = DateTimeOffset.Now;
        var end = DateTimeOffset.Now;
        // Local midnight, keeping today's offset. It anchors every calendar range below.
        var today = new DateTimeOffset(start.Date, start.Offset);
        string query;
        switch (request.GraphType)
        {
            case UsageStatisticType.Last24Hours:
                query = IndexingAdminSqlServerQueries.Last24Hours;
                start = start.AddDays(-1);
                break;
            case UsageStatisticType.LastWeek:
                query = IndexingAdminSqlServerQueries.LastWeek;
                start = start.AddDays(-7);
                break;
            case UsageStatisticType.LastMonth:
                query = IndexingAdminSqlServerQueries.LastMonth;
                start = start.AddMonths(-1);
                break;
            case UsageStatisticType.Last3Months:
                query = IndexingAdminSqlServerQueries.Last3Months;
                start = start.AddMonths(-3);
                break;
            case UsageStatisticType.LastYear:
                query = IndexingAdminSqlServerQueries.LastYear;
                start = start.AddYears(-1);
                break;
            case UsageStatisticType.Today:
                // Each calendar type reuses the query of its rolling counterpart; only the window
                // passed to it differs.
                query = IndexingAdminSqlServerQueries.Last24Hours;
                start = today;
                end = start.AddDays(1);
                break;
            case UsageStatisticType.ThisWeek:
                query = IndexingAdminSqlServerQueries.LastWeek;
                // DayOfWeek counts from Sunday as 0, so weeks start on Sunday. On a Wednesday (3)
                // the start moves back three days.
                start = today.AddDays(-(int)today.DayOfWeek);
                end = start.AddDays(7);
                break;
            case UsageStatisticType.ThisMonth:
                query = IndexingAdminSqlServerQueries.LastMonth;
                // On the 17th, 1 - 17 = -16 days lands on the 1st.
                start = today.AddDays(1 - today.Day);
                end = start.AddMonths(1);
                break;
            case UsageStatisticType.ThisYear:
                query = IndexingAdminSqlServerQueries.LastYear;
                // With DayOfYear 45 the start moves back 44 days to 1 January.
                start = today.AddDays(1 - today.DayOfYear);
                end = start.AddYears(1);
                break;
            default:
                // A GraphType outside these nine cases is rejected before the database is touched.
                throw new ArgumentOutOfRangeException(nameof(request.GraphType), request.GraphType, null);
        }

        // On any provider other than SQL Server, every item's Added and Indexed times are passed
        // to UsageBuckets. Counts[0] and Counts[1] follow the order of the two sequences: uploaded
        // first, then indexed. Items never indexed still pass their Added time.
        if (_readContext.Database.ProviderName != "Microsoft.EntityFrameworkCore.SqlServer")
        {
            // AsNoTracking and a two-column projection keep the read small, but it has no date
            // filter and reads every row of Items.
            var items = await _readContext.Items.AsNoTracking().Select(i => new { i.Added, i.Indexed }).ToListAsync(cancellationToken);
            return new IndexingUsageStatisticsResult
            {
                Results = UsageBuckets.Count(request.GraphType, start, end, items.Select(i => i.Added),
                        items.Where(i => i.Indexed != null).Select(i => i.Indexed!.Value))
                    .Select(b => new IndexingStatisticsResult { DateData = b.Date, DateDisplay = label(request.GraphType, b.Date), ItemsUploaded = b.Counts[0], ItemsIndexed = b.Counts[1] })
                    .ToList()
            };
        }

        // Dapper runs the chosen SQL text with these named parameters and maps each row's columns
        // to IndexingStatisticsResult by name.
        var results = (await _readContext.Database.GetDbConnection().QueryAsync<IndexingStatisticsResult>(query, new
        {
            StartDateTime = start,
            EndDateTime = end,
            TimeOffset = serverOffset()
        })).ToList();

        // Labels are computed here from each row's DateData, by the same label function the
        // in-memory path uses.
        foreach (var bucket in results)
            bucket.DateDisplay = label(request.GraphType, bucket.DateData);

        return new IndexingUsageStatisticsResult { Results = results };
    }

    /// <summary>An hour ("3PM"), a weekday, a week ("Week 12") or a month, by the range's bucket size.</summary>
    private static string label(UsageStatisticType type, DateTimeOffset date) => type switch
    {
        UsageStatisticType.Last24Hours or UsageStatisticType.Today => date.ToString("htt"),
        UsageStatisticType.LastWeek or UsageStatisticType.ThisWeek => date.DayOfWeek.ToString(),
        UsageStatisticType.LastMonth or UsageStatisticType.ThisMonth or UsageStatisticType.Last3Months =>
            $"Week {CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.DateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday)}",
        _ => date.ToString("MMMM")
    };

    /// <summary>The server's offset from UTC as "+hh:mm", which the queries shift item times by.</summary>
    private static string serverOffset()
    {
        // Takes the offset in effect right now, daylight saving included.
        var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
        // The sign comes from TotalMinutes, and Abs strips it from both parts. +5:30 gives
        // "+05:30"; -3:30 (Hours -3, Minutes -30) gives "-03:30".
        return $"{(offset.TotalMinutes >= 0 ? "+" : "-")}{Math.Abs(offset.Hours):D2}:{Math.Abs(offset.Minutes):D2}";
    }
}
