/*
 * Builds a forms report sheet from one stored report configuration. The configuration is picked by
 * id from cached settings, and its pages, statuses, last-modified constraints and created
 * constraints narrow a no-tracking forms query. Every filter is another Where on that same query,
 * so all conditions must hold together, and nothing reaches the database until the single
 * ToListAsync call. Each loaded form becomes one report line, and the lines are sorted newest
 * created first. User display names from the profile service and page names from page management
 * are then written onto the lines by grouping them on user id and page id.
 */
using System.Linq.Expressions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class GenerateFormsReportRequestHandler : IRequestHandler<GenerateFormsReportRequest,FormsReportSheet>
    {
        /// <summary>
        /// Page management is read twice: once to restrict the query to configured pages, and again
        /// once for each distinct page id when the lines are named.
        /// </summary>
        private readonly IPageManagementService _pageManagement;
            private readonly FormsReadContext _formsReadContext;
            private readonly SettingsManager _settingsManager;
            private readonly ILogger<GenerateFormsReportRequestHandler> _logger;
            private readonly IProfileService _profileService;
    
            public GenerateFormsReportRequestHandler(IPageManagementService pageManagement, FormsReadContext formsReadContext, SettingsManager settingsManager, ILogger<GenerateFormsReportRequestHandler> logger, IProfileService profileService)
            {
                _pageManagement = pageManagement;
                _formsReadContext = formsReadContext;
                _settingsManager = settingsManager;
                _logger = logger;
                _profileService = profileService;
            }
            /// <summary>
            /// Entry point for the mediator. Any exception from building the report, such as a date
            /// string that cannot be parsed or a query timeout, is logged with its stack and then
            /// rethrown with throw, so callers still receive the original exception.
            /// </summary>
            public async Task<FormsReportSheet> Handle(GenerateFormsReportRequest request, CancellationToken cancellationToken)
            {
                try
                {
                    return await GenerateReport(request, cancellationToken);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "An error occured when generating the report");
                    throw;
                }
            }
            
            private async Task<FormsReportSheet> GenerateReport(GenerateFormsReportRequest request, CancellationToken cancellationToken)
            {
                // The timeout is in seconds and applies to later commands issued through this
                // context instance, including the ToListAsync call below.
                _formsReadContext.Database.SetCommandTimeout(600);
                // Looks up the configuration by id. Cast throws InvalidCastException if the
                // matching entry is not a FormsReportConfiguration.
                var reportConfiguration =
                    _settingsManager.Cached.ReportConfigurations
                        .Where(rc => rc.Id == request.ReportConfigurationId)
                        .Cast<FormsReportConfiguration>()
                        .FirstOrDefault();
                            
                // The page sequence is lazy: it is narrowed here and enumerated only when the page
                // ids are collected below.
                var pages = _pageManagement.GetPages().OfType<IFormsPage>();
                // An empty PageIds list means all pages. Otherwise only forms pages whose id is
                // listed are kept.
                if (reportConfiguration.PageIds.Any())
                {
                    pages = pages.Where(p => reportConfiguration.PageIds.Contains(p.Id));
                }
                        
                var formsQuery = _formsReadContext.Forms.AsNoTracking().Include(f => f.Submission).AsQueryable();
                if (reportConfiguration.PageIds.Any())
                {
                    // The ids are copied into a list so that Contains can be translated into an IN
                    // condition. Configured ids with no matching forms page are dropped, so if
                    // none of them match, the list is empty and the query returns no forms.
                    var pageIds = pages.Select(p => p.Id).ToList();
                    formsQuery = formsQuery.Where(f => pageIds.Contains(f.PageId));
                }
                        
                // An empty FormStatuses list adds no status filter. Each value is cast to
                // FormStatus and collected, and if the collected list ends up empty, no status
                // filter is added either.
                if (reportConfiguration.FormStatuses.Any())
                {
                    var formStatusList = new List<FormStatus>();
                    foreach (var fs in reportConfiguration.FormStatuses)
                    {
                        try
                        {
                            FormStatus formStatusEnum = (FormStatus)fs;
                            formStatusList.Add(formStatusEnum);
                        }
                        catch (Exception)
                        {                            
                            _logger.LogWarning("Unable to parse form status enum: {0}", fs);
                        }
                    }
                
                    if(formStatusList.Any())
                    {
                        formsQuery = formsQuery.Where(y => formStatusList.Contains(y.Status));
                    }
                }

                // Constraints are read only when at least one has a from date, a to date, a
                // positive day offset, or is a "currentMonth" or "previousMonth" constraint.
                if (reportConfiguration.LastModifiedConstraints.Any(idc => !string.IsNullOrEmpty(idc.FromDate) || !string.IsNullOrEmpty(idc.ToDate) || idc.DaysOffset > 0 || idc.Type == "currentMonth" || idc.Type == "previousMonth"))
                {
                    // Once the check above passes, every constraint in the list is applied,
                    // including ones that did not qualify on their own. Each adds its own Where,
                    // so several constraints combine with AND, and a Type that matches no case
                    // adds nothing.
                    foreach (var idi in reportConfiguration.LastModifiedConstraints)
                    {
                        switch (idi.Type)
                        {
                            // Keeps forms last modified strictly before now minus DaysOffset days.
                            // With DaysOffset 30 the cutoff is thirty days before the current UTC
                            // time; with 0 the cutoff is the current time.
                            case "olderThanDays":
                                var olderThanDays = DateTimeOffset.UtcNow.AddDays(idi.DaysOffset * -1);
                                formsQuery = formsQuery.Where(i => i.Modified < olderThanDays);
                                break;

                            // Keeps forms modified at or after now minus DaysOffset days, that is,
                            // within the last DaysOffset days. This is the inclusive opposite of
                            // olderThanDays.
                            case "offsetDays":
                                var offsetFromDate = DateTimeOffset.UtcNow.AddDays(idi.DaysOffset * -1);
                                formsQuery = formsQuery.Where(i => i.Modified >= offsetFromDate);
                                break;

                            case "dateRange":
                                // A date counts as present only if its string is non-empty and
                                // parses to something other than default(DateTimeOffset). A string
                                // that cannot be parsed makes DateTimeOffset.Parse throw, which
                                // ends the request through Handle.
                                var hasFromDate = !string.IsNullOrEmpty(idi.FromDate) && DateTimeOffset.Parse(idi.FromDate) != default;
                                var hasToDate = !string.IsNullOrEmpty(idi.ToDate) && DateTimeOffset.Parse(idi.ToDate) != default;

                                if (hasFromDate && hasToDate)
                                {
                                    var dateRangeStartDate = DateTimeOffset.Parse(idi.FromDate);
                                    var toDate = DateTimeOffset.Parse(idi.ToDate);
                                    // Both sides are cut to their Date part, so the range is
                                    // inclusive by whole day: a range from the 1st to the 3rd
                                    // still keeps a form modified late on the 3rd.
                                    formsQuery = formsQuery.Where(i => i.Modified.Date >= dateRangeStartDate.Date && i.Modified.Date <= toDate.Date);
                                }
                                else if (hasFromDate)
                                {
                                    var startDate = DateTimeOffset.Parse(idi.FromDate);
                                    formsQuery = formsQuery.Where(i => i.Modified.Date >= startDate.Date);
                                }
                                else if (hasToDate)
                                {
                                    var toDate = DateTimeOffset.Parse(idi.ToDate);
                                    formsQuery = formsQuery.Where(i => i.Modified.Date <= toDate.Date);
                                }
                                break;

                            case "currentMonth":
                                // Compares the modified day with midnight on the first day of the
                                // current UTC month, so any form modified this month matches.
                                var startOfMonth = getStartOfMonthDateTime();
                                formsQuery = formsQuery.Where(i => i.Modified.Date >= startOfMonth);
                                break;

                            case "previousMonth":
                                var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                                var startOfCurrentMonth = getStartOfMonthDateTime();
                                // The full timestamp is compared and the start of the current
                                // month is the upper bound, so current-month forms do not match.
                                formsQuery = formsQuery.Where(i => i.Modified >= startOfPreviousMonth && i.Modified < startOfCurrentMonth);
                                break;
                        }
                    }
                }

                // Created constraints use the same gate and the same cases as the last-modified
                // ones above, but test Created instead of Modified. They add further AND
                // conditions to the same query.
                if (reportConfiguration.CreatedConstraints.Any(idc => !string.IsNullOrEmpty(idc.FromDate) || !string.IsNullOrEmpty(idc.ToDate) || idc.DaysOffset > 0 || idc.Type == "currentMonth" || idc.Type == "previousMonth"))
                {
                    foreach (var idi in reportConfiguration.CreatedConstraints)
                    {
                        switch (idi.Type)
                        {
                            case "olderThanDays":
                                var olderThanDays = DateTimeOffset.UtcNow.AddDays(idi.DaysOffset * -1);
                                formsQuery = formsQuery.Where(i => i.Created < olderThanDays);
                                break;

                            case "offsetDays":
                                var offsetFromDate = DateTimeOffset.UtcNow.AddDays(idi.DaysOffset * -1);
                                formsQuery = formsQuery.Where(i => i.Created >= offsetFromDate);
                                break;

                            case "dateRange":
                                var hasFromDate = !string.IsNullOrEmpty(idi.FromDate) && DateTimeOffset.Parse(idi.FromDate) != default;
                                var hasToDate = !string.IsNullOrEmpty(idi.ToDate) && DateTimeOffset.Parse(idi.ToDate) != default;

                                if (hasFromDate && hasToDate)
                                {
                                    var dateRangeStartDate = DateTimeOffset.Parse(idi.FromDate);
                                    var toDate = DateTimeOffset.Parse(idi.ToDate);
                                    formsQuery = formsQuery.Where(i => i.Created.Date >= dateRangeStartDate.Date && i.Created.Date <= toDate.Date);
                                }
                                else if (hasFromDate)
                                {
                                    var startDate = DateTimeOffset.Parse(idi.FromDate);
                                    formsQuery = formsQuery.Where(i => i.Created.Date >= startDate.Date);
                                }
                                else if (hasToDate)
                                {
                                    var toDate = DateTimeOffset.Parse(idi.ToDate);
                                    formsQuery = formsQuery.Where(i => i.Created.Date <= toDate.Date);
                                }
                                break;

                            case "currentMonth":
                                var startOfMonth = getStartOfMonthDateTime();
                                formsQuery = formsQuery.Where(i => i.Created.Date >= startOfMonth);
                                break;

                            case "previousMonth":
                                var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                                var startOfCurrentMonth = getStartOfMonthDateTime();
                                // The start of the current month is the upper bound, so
                                // current-month forms do not match.
                                formsQuery = formsQuery.Where(i => i.Created >= startOfPreviousMonth && i.Created < startOfCurrentMonth);
                                break;
                        }
                    }
                }

                // The query runs here, once, with all filters applied. Forms are loaded without
                // change tracking and together with their Submission.
                var forms = await formsQuery.ToListAsync();
        
                // Create new report
                var reportSheet = new FormsReportSheet();
                var reportLines = new List<FormsReportLine>();
                        
                // One line is appended per form, in load order; the lines are sorted afterwards.
                foreach (var form in forms)
                {
                    await processReportLine(form, reportConfiguration, reportLines);
                }

                // Sorts newest created first. ToArray holds the same line objects, so the name
                // updates below appear in the returned sheet.
                reportSheet.Lines = reportLines.OrderByDescending(line => line.Created).ToArray();

                // Profiles are fetched in one call for the distinct user ids of all lines, rather
                // than once per line.
                var allUsers = await _profileService.GetSummary(reportLines.Select(l => l.UserId).Distinct().ToArray());
            
                // Lines whose user has no matching profile keep the display name they were created
                // with.
                foreach (var formUser in reportSheet.Lines.GroupBy(l => l.UserId))
                {
                    var usr = allUsers.FirstOrDefault(y => y.IdentityId == formUser.Key);
                    if (usr != null)
                    {
                        foreach (var info in formUser)
                        {
                            info.UserDisplayName = usr.Name;
                        }
                    }
                }
                
                // Each distinct page id is looked up once. Lines whose page is not found keep the
                // placeholder name set when the line was built.
                foreach (var formPage in reportSheet.Lines.GroupBy(y => y.PageId))
                {
                    var pp = pageFromId(formPage.Key);
                    if (pp != null)
                    {
                        foreach (var pInfo in formPage)
                        {
                            pInfo.PageName = pp.Name;
                        }
                    }
                }

                return reportSheet;
            }
            
            /// <summary>
            /// Maps one form to a report line and appends it to the caller's list. The page name
            /// starts as a placeholder, which the caller replaces when the page is found. The
            /// status text is the enum name.
            /// </summary>
            private async Task processReportLine(FormDto form, FormsReportConfiguration reportConfiguration, List<FormsReportLine> reportLines)
            {
                var _pageName = "Unknown Page";
                reportLines.Add(new FormsReportLine()
                {
                    FormId = form.Id,
                    SubmissionId = form.SubmissionId,
                    Email = form.Email,
                    Created = form.Created,
                    FormStatus = form.Status == FormStatus.Pending ? "Pending" : form.Status.ToString(),
                    LastModified = form.Modified,
                    PageId = form.PageId,
                    PageName = _pageName,
                    Token = form.Token,
                    UserId = form.UserId
                });
            }

            /// <summary>
            /// Returns midnight on the first day of the month that lies monthOffset months from the
            /// current UTC time. AddMonths rolls the year over, so -1 in January gives the first of
            /// December of the previous year. The result has DateTimeKind.Unspecified.
            /// </summary>
            private static DateTime getStartOfMonthDateTime(int monthOffset = 0)
            {
                var _now = DateTime.UtcNow.AddMonths(monthOffset);
                return new DateTime(_now.Year, _now.Month, 1);
            }
            
            /// <summary>
            /// Searches all forms pages on every call and returns null when no page has the id.
            /// </summary>
            private IFormsPage pageFromId(string id)
            {
                return _pageManagement.GetPages().OfType<IFormsPage>().FirstOrDefault(page => page.Id == id);
            }
    }
}
