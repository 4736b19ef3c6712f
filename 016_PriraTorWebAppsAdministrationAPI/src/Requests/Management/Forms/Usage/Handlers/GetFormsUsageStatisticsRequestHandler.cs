// Written for the build: the handler of the administration forms usage statistics (not shipped), over the SQL
// Server queries beside it (FormsAdminSqlServerQueries), as the indexing usage handler does: buckets of forms
// created and approved over the chosen range, in the server's local time. On another database the same buckets are
// counted from the read model's forms (UsageBuckets).
using System.Globalization;
using Dapper;
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms.Usage.Handlers;

internal class GetFormsUsageStatisticsRequestHandler : IRequestHandler<GetFormsUsageStatisticsRequest, FormsUsageStatisticsResult>
{
    private readonly FormsReadContext _readContext;

    public GetFormsUsageStatisticsRequestHandler(FormsReadContext readContext) => _readContext = readContext;

    public async Task<FormsUsageStatisticsResult> Handle(GetFormsUsageStatisticsRequest request, CancellationToken cancellationToken)
    {
        var now = DateTimeOffset.Now;
        var today = new DateTimeOffset(now.Date, now.Offset);
        var (query, start, end) = request.GraphType switch
        {
            UsageStatisticType.Last24Hours => (FormsAdminSqlServerQueries.Last24Hours, now.AddDays(-1), now),
            UsageStatisticType.LastWeek => (FormsAdminSqlServerQueries.LastWeek, now.AddDays(-7), now),
            UsageStatisticType.LastMonth => (FormsAdminSqlServerQueries.LastMonth, now.AddMonths(-1), now),
            UsageStatisticType.Last3Months => (FormsAdminSqlServerQueries.Last3Months, now.AddMonths(-3), now),
            UsageStatisticType.LastYear => (FormsAdminSqlServerQueries.LastYear, now.AddYears(-1), now),
            UsageStatisticType.Today => (FormsAdminSqlServerQueries.Last24Hours, today, today.AddDays(1)),
            UsageStatisticType.ThisWeek => (FormsAdminSqlServerQueries.LastWeek, today.AddDays(-(int)today.DayOfWeek), today.AddDays(7 - (int)today.DayOfWeek)),
            UsageStatisticType.ThisMonth => (FormsAdminSqlServerQueries.LastMonth, today.AddDays(1 - today.Day), today.AddDays(1 - today.Day).AddMonths(1)),
            UsageStatisticType.ThisYear => (FormsAdminSqlServerQueries.LastYear, today.AddDays(1 - today.DayOfYear), today.AddDays(1 - today.DayOfYear).AddYears(1)),
            _ => throw new ArgumentOutOfRangeException(nameof(request.GraphType), request.GraphType, null)
        };

        if (_readContext.Database.ProviderName != "Microsoft.EntityFrameworkCore.SqlServer")
        {
            // An approved form's Modified is when it was approved, as the SQL Server queries read it.
            var forms = await _readContext.Forms.AsNoTracking().Select(f => new { f.Created, f.Modified, f.Status }).ToListAsync(cancellationToken);
            return new FormsUsageStatisticsResult
            {
                Results = UsageBuckets.Count(request.GraphType, start, end, forms.Select(f => f.Created),
                        forms.Where(f => f.Status == FormStatusEnum.Approved).Select(f => f.Modified))
                    .Select(b => new FormsStatisticsResult { DateData = b.Date, DateDisplay = label(request.GraphType, b.Date), FormsCreated = b.Counts[0], FormsApproved = b.Counts[1] })
                    .ToList()
            };
        }

        var results = (await _readContext.Database.GetDbConnection().QueryAsync<FormsStatisticsResult>(query, new
        {
            StartDateTime = start,
            EndDateTime = end,
            TimeOffset = (now.Offset < TimeSpan.Zero ? "-" : "+") + now.Offset.ToString(@"hh\:mm")
        })).ToList();

        foreach (var bucket in results)
            bucket.DateDisplay = label(request.GraphType, bucket.DateData);

        return new FormsUsageStatisticsResult { Results = results };
    }

    /// <summary>An hour ("3PM"), a weekday, a week ("Week 12") or a month, by the range's bucket size.</summary>
    private static string label(UsageStatisticType type, DateTime date) => type switch
    {
        UsageStatisticType.Last24Hours or UsageStatisticType.Today => date.ToString("htt"),
        UsageStatisticType.LastWeek or UsageStatisticType.ThisWeek => date.DayOfWeek.ToString(),
        UsageStatisticType.LastMonth or UsageStatisticType.ThisMonth or UsageStatisticType.Last3Months =>
            $"Week {CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday)}",
        _ => date.ToString("MMMM")
    };
}
