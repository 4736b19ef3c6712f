/*
 * Serves chart data for one indexing page: for each time bucket in a chosen window, how many items
 * were uploaded and how many were indexed. Handle checks that the user may view the page overview
 * and then picks a query set by database provider. Each path builds a start and end time from the
 * graph type and collects the ids of the page's live queues. It runs the query through Dapper on
 * the read context's connection, passing those values and the server's UTC offset. parseDates then
 * writes a display label onto each returned row.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Usage;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using System.Security.Principal;
using Dapper;
using PriraTor.WebApps.App.Indexing.API.Requests.Usage.Handlers.Scripts;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage.Handlers;

public class GetIndexingManagementUsageStatisticsRequestHandler(IndexingReadContext readContext, SettingsModel settingsModel, IPermissionsService authz, IPrincipal user, ConfigurationService configurationService) :
    IRequestHandler<GetIndexingManagementUsageStatisticsRequest, IndexingManagementUsageStatisticsResult>
{
    private readonly IndexingReadContext _readContext = readContext;
    private readonly ConfigurationService _configurationService = configurationService;
    private readonly SettingsModel _settingsModel = settingsModel;
    private readonly IPrincipal _user = user;
    private readonly IPermissionsService _authz = authz;

    /// <summary>
    /// The permission check runs before the provider test, so a caller without the overview right
    /// gets 403 even on SQLite. Past the SQLite check, only the exact configured value "sqlServer"
    /// selects handleSqlServer; every other value falls through to the schema query set.
    /// </summary>
    public async Task<IndexingManagementUsageStatisticsResult> Handle(GetIndexingManagementUsageStatisticsRequest request, CancellationToken cancellationToken)
    {
        guard(request);

        if (_readContext.Database.ProviderName == "Microsoft.EntityFrameworkCore.Sqlite")
        {
            // The queries use SQL Server functions such as switchoffset, which SQLite lacks, so an
            // empty result is returned instead of querying.
            return new IndexingManagementUsageStatisticsResult();
        }

        if (_configurationService.IndexingDatabaseProvider() == "sqlServer")
        {
            return await handleSqlServer(request, cancellationToken);
        }

        return await handleSqlServerSchema(request, cancellationToken);
    }

    private List<Guid> getTypeIds(GetIndexingManagementUsageStatisticsRequest request)
    {
        var page = _settingsModel.AppPages.Where(y => y.Id == request.PageId).Cast<RIAPage>().FirstOrDefault();

        if (page == null)
        {
            throw new KeyNotFoundException("Unable to find page with id: " + request.PageId);
        }

        return page.Queues.Where(y => y.Deleted == false).Select(y => y.Id).ToList();
    }

    /// <summary>
    /// A refusal from the permission service ends the request with an HttpResponseException
    /// carrying 403 and no body.
    /// </summary>
    private void guard(GetIndexingManagementUsageStatisticsRequest request)
    {
        if (!_authz.Authorize(_user, IndexingResource.ForPage(request.PageId), "http://webapps.prirator.com/authorization/operations/indexing/page#overview"))
        {
            throw new HttpResponseException(HttpStatusCode.Forbidden, null);
        }
    }

    /// <summary>
    /// Rolling graph types keep endDate at now and move startDate back one span; for example,
    /// LastWeek at Friday 15:00 gives last Friday 15:00 to now. Calendar graph types move startDate
    /// to the start of the current period and set endDate one period later, so the window also
    /// covers time still to come. Each calendar type reuses the rolling query with the same bucket
    /// size.
    /// </summary>
    private async Task<IndexingManagementUsageStatisticsResult> handleSqlServerSchema(GetIndexingManagementUsageStatisticsRequest request, CancellationToken cancellationToken)
    {
        string queryString = "";
        var startDate = DateTimeOffset.Now;
        var endDate = DateTimeOffset.Now;

        switch (request.GraphType)
        {
            case IndexingManagementUsageStatisticType.Last24Hours:
                queryString = IndexingManagementSqlSchemaQueries.Last24Hours;

                startDate = startDate.AddDays(-1);
                break;

            case IndexingManagementUsageStatisticType.LastWeek:
                queryString = IndexingManagementSqlSchemaQueries.LastWeek;

                startDate = startDate.AddDays(-7);
                break;

            case IndexingManagementUsageStatisticType.LastMonth:
                queryString = IndexingManagementSqlSchemaQueries.LastMonth;

                startDate = startDate.AddMonths(-1);
                break;

            case IndexingManagementUsageStatisticType.Last3Months:
                queryString = IndexingManagementSqlSchemaQueries.Last3Months;

                startDate = startDate.AddMonths(-3);
                break;

            case IndexingManagementUsageStatisticType.LastYear:
                queryString = IndexingManagementSqlSchemaQueries.LastYear;

                startDate = startDate.AddYears(-1);
                break;

            case IndexingManagementUsageStatisticType.Today:
                // At 14:37, startDate becomes today's midnight and endDate tomorrow's midnight, so
                // the hourly query returns 25 hour marks.
                queryString = IndexingManagementSqlSchemaQueries.Last24Hours;

                // Zero-out the time (strip it off)
                startDate = startDate.AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddDays(1);
                break;

            case IndexingManagementUsageStatisticType.ThisWeek:
                // On a Wednesday (3) at 14:30, startDate moves back three days to Sunday 14:30 and
                // then to Sunday 00:00. endDate is the next Sunday, so the daily query returns
                // eight day marks.
                queryString = IndexingManagementSqlSchemaQueries.LastWeek;

                // Go back to start of week (sunday, starts at 0) zero-out time to get whole past week
                startDate = startDate.AddDays(-(int)startDate.DayOfWeek).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddDays(7);
                break;

            case IndexingManagementUsageStatisticType.ThisMonth:
                // On the 17th at 09:45, AddDays(-16) reaches the 1st and the hour and minute
                // subtraction reaches 00:00. endDate is the 1st of next month, and the weekly
                // query buckets the span.
                queryString = IndexingManagementSqlSchemaQueries.LastMonth;

                // Go back to start of month (day starts at 1) zero-out time to get whole past month
                startDate = startDate.AddDays(1 - startDate.Day).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddMonths(1);
                break;
            case IndexingManagementUsageStatisticType.ThisYear:
                // Month and Day are read from the unchanged startDate throughout the chain, since
                // the assignment happens only at the end. On 31 May, AddMonths(-4) gives 31
                // January and AddDays(-30) gives 1 January; endDate is 1 January next year.
                queryString = IndexingManagementSqlSchemaQueries.LastYear;

                // Go back to start of year (jan starts at 1) zero-out time to get whole year
                startDate = startDate.AddMonths(1 - startDate.Month).AddDays(1 - startDate.Day).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddYears(1);
                break;
            default:
                break;
        }

        // An unknown page id throws here, before the database is touched.
        var typeIds = getTypeIds(request);

        // The offset, for example "+02:00", is passed to switchoffset so that buckets follow local
        // clock time rather than UTC.
        var timeZone = getCurrentTimeZone();

        // Dapper binds each property of the anonymous object to the @ parameter of the same name
        // and expands the TypeIds list for the IN clause.
        var result = await _readContext.Database.GetDbConnection().QueryAsync<IndexingManagementStatisticsResult>(queryString, new
        {
            StartDateTime = startDate,
            EndDateTime = endDate,
            TimeOffset = timeZone,
            TypeIds = typeIds,
        });

        // Labels are set on the returned row objects in place, so this call sits between the query
        // and the building of Results.
        parseDates(request, result);

        return new IndexingManagementUsageStatisticsResult()
        {
            Results = result.ToList(),
        };
    }
    
    /// <summary>
    /// Mirrors handleSqlServerSchema but takes its SQL from IndexingManagementSqlServerQueries, so
    /// a change to the window rules must be made in both methods.
    /// </summary>
    private async Task<IndexingManagementUsageStatisticsResult> handleSqlServer(GetIndexingManagementUsageStatisticsRequest request, CancellationToken cancellationToken)
    {
        string queryString = "";
        var startDate = DateTimeOffset.Now;
        var endDate = DateTimeOffset.Now;

        switch (request.GraphType)
        {
            case IndexingManagementUsageStatisticType.Last24Hours:
                queryString = IndexingManagementSqlServerQueries.Last24Hours;

                startDate = startDate.AddDays(-1);
                break;

            case IndexingManagementUsageStatisticType.LastWeek:
                queryString = IndexingManagementSqlServerQueries.LastWeek;

                startDate = startDate.AddDays(-7);
                break;

            case IndexingManagementUsageStatisticType.LastMonth:
                queryString = IndexingManagementSqlServerQueries.LastMonth;

                startDate = startDate.AddMonths(-1);
                break;

            case IndexingManagementUsageStatisticType.Last3Months:
                queryString = IndexingManagementSqlServerQueries.Last3Months;

                startDate = startDate.AddMonths(-3);
                break;

            case IndexingManagementUsageStatisticType.LastYear:
                queryString = IndexingManagementSqlServerQueries.LastYear;

                startDate = startDate.AddYears(-1);
                break;

            case IndexingManagementUsageStatisticType.Today:
                queryString = IndexingManagementSqlServerQueries.Last24Hours;

                // Zero-out the time (strip it off)
                startDate = startDate.AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddDays(1);
                break;

            case IndexingManagementUsageStatisticType.ThisWeek:
                queryString = IndexingManagementSqlServerQueries.LastWeek;

                // Go back to start of week (sunday, starts at 0) zero-out time to get whole past week
                startDate = startDate.AddDays(-(int)startDate.DayOfWeek).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddDays(7);
                break;

            case IndexingManagementUsageStatisticType.ThisMonth:
                queryString = IndexingManagementSqlServerQueries.LastMonth;

                // Go back to start of month (day starts at 1) zero-out time to get whole past month
                startDate = startDate.AddDays(1 - startDate.Day).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddMonths(1);
                break;
            case IndexingManagementUsageStatisticType.ThisYear:
                queryString = IndexingManagementSqlServerQueries.LastYear;

                // Go back to start of year (jan starts at 1) zero-out time to get whole year
                startDate = startDate.AddMonths(1 - startDate.Month).AddDays(1 - startDate.Day).AddHours(-startDate.Hour).AddMinutes(-startDate.Minute);
                endDate = startDate.AddYears(1);
                break;
        }

        var typeIds = getTypeIds(request);

        var timeZone = getCurrentTimeZone();

        var result = await _readContext.Database.GetDbConnection().QueryAsync<IndexingManagementStatisticsResult>(queryString, new
        {
            StartDateTime = startDate,
            EndDateTime = endDate,
            TimeOffset = timeZone,
            TypeIds = typeIds,
        });

        parseDates(request, result);

        return new IndexingManagementUsageStatisticsResult()
        {
            Results = result.ToList(),
        };
    }

    #region Client

    /// <summary>
    /// Sets DateDisplay on each row from its DateData, picking the label style by the bucket size
    /// of the graph type. Formatted labels follow the current culture. A graph type not listed
    /// leaves DateDisplay unset.
    /// </summary>
    private static void parseDates(GetIndexingManagementUsageStatisticsRequest request, IEnumerable<IndexingManagementStatisticsResult> results)
    {
        switch (request.GraphType)
        {
            case IndexingManagementUsageStatisticType.Last24Hours:
            case IndexingManagementUsageStatisticType.Today:
                foreach (var data in results)
                {
                    // "htt" gives the unpadded 12-hour hour plus the AM/PM designator, so 15:00
                    // becomes "3PM" under en-US.
                    data.DateDisplay = data.DateData.ToString("htt");
                }
                break;

            case IndexingManagementUsageStatisticType.LastWeek:
            case IndexingManagementUsageStatisticType.ThisWeek:
                foreach (var data in results)
                {
                    data.DateDisplay = data.DateData.DayOfWeek.ToString();
                }
                break;

            case IndexingManagementUsageStatisticType.LastMonth:
            case IndexingManagementUsageStatisticType.ThisMonth:
                foreach (var data in results)
                {
                    // Weeks start on Monday, and week 1 is the first week with at least four days
                    // in the new year.
                    var weekNumber = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(data.DateData.DateTime,
                        System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                    data.DateDisplay = $"Week {weekNumber}";
                }
                break;

            case IndexingManagementUsageStatisticType.Last3Months:
                foreach (var data in results)
                {
                    var weekNumber = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(data.DateData.DateTime,
                        System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                    data.DateDisplay = $"Week {weekNumber}";
                }
                break;
            case IndexingManagementUsageStatisticType.LastYear:
            case IndexingManagementUsageStatisticType.ThisYear:
                foreach (var data in results)
                {
                    data.DateDisplay = data.DateData.ToString("MMMM");
                }
                break;
        }
    }

    /// <summary>
    /// Formats the server's current UTC offset as sign, two-digit hours, a colon and two-digit
    /// minutes, the form switchoffset accepts. For UTC−5:30, TotalMinutes is −330, so the result is
    /// "-05:30"; a zero offset gives "+00:00". The offset in force at the moment of the call,
    /// daylight saving included, applies to every bucket.
    /// </summary>
    private static string getCurrentTimeZone()
    {
        var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
        // The sign comes from TotalMinutes because for an offset like −00:30 Hours is zero and
        // only Minutes carries the sign.
        var sign = offset.TotalMinutes >= 0 ? "+" : "-";

        var hours = Math.Abs(offset.Hours);
        var minutes = Math.Abs(offset.Minutes);

        // Formatting to ensure two digits for hours and minutes
        string hoursStr = hours.ToString("D2");
        string minutesStr = minutes.ToString("D2");

        // Combine to form the time zone offset string
        string clientTimeZone = sign + hoursStr + ":" + minutesStr;

        return clientTimeZone;
    }

    #endregion
}
