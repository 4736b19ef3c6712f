/*
 * Narrows a query of stored files to those whose history holds at least one indexing action inside
 * a time window chosen by the constraint's type. The window comes from the current local time,
 * from the parsed from and to strings, or from the values getStartOfMonthDateTime returns. Each
 * branch adds one Where clause to the query it was given and returns it, so the filter composes
 * with other filters applied before or after.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using MediatR;
using System;
using System.Linq;
using System.Text.Json;


namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public partial class GenerateReportHandler: IRequestHandler<GenerateReportRequest, ReportSheet>
    {
        private IQueryable<StoredFileDto> filterLastActionQuery(IQueryable<StoredFileDto> filesQuery, ActionConstraint actionConstraint)
        {
            switch (actionConstraint.Type)
            {
                case "offsetDays":
                    //Apply the Offset
                    var offsetFromDate = DateTimeOffset.Now.AddDays(actionConstraint.DaysOffset * (-1)).Date;
                    // Any means one matching event inside the window is enough for a file to
                    // qualify, whatever its other history events are.
                    filesQuery = filesQuery.Where(y => y.History.Any(
                        (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                        && historyEvent.Timestamp >= offsetFromDate
                    ));
                    break;
                case "dateRange":
                    // A date counts as given only when the string is non-empty and parses to
                    // something other than the default DateTimeOffset; a non-empty string that
                    // cannot be parsed makes Parse throw.
                    var hasFromDate = string.IsNullOrEmpty(actionConstraint.FromDate) == false && DateTimeOffset.Parse(actionConstraint.FromDate) != default(DateTimeOffset);
                    var hasToDate = string.IsNullOrEmpty(actionConstraint.ToDate) == false && DateTimeOffset.Parse(actionConstraint.ToDate) != default(DateTimeOffset);
                    // When neither date is given, none of the branches run and the query comes
                    // back unfiltered, unlike the "none" case.
                    if (hasFromDate && hasToDate)
                    {
                        var dateRangeStartDate = DateTimeOffset.Parse(actionConstraint.FromDate).Date;
                        var toDate = DateTimeOffset.Parse(actionConstraint.ToDate).Date.AddDays(1);
                        // The upper bound is midnight at the end of the to-date, so actions
                        // throughout that day are kept: a range of 1 to 5 March keeps a 5 March
                        // 10:00 action in.
                        filesQuery = filesQuery.Where(y => y.History.Any(
                            (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                            && historyEvent.Timestamp >= dateRangeStartDate && historyEvent.Timestamp < toDate
                        ));
                    }
                    else if (hasFromDate && !hasToDate)
                    {
                        var startDate = DateTimeOffset.Parse(actionConstraint.FromDate).Date;
                        filesQuery = filesQuery.Where(y => y.History.Any(
                            (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                            && historyEvent.Timestamp >= startDate
                        ));
                    }
                    else if (!hasFromDate && hasToDate)
                    {
                        // In this branch the bound is the to-date at midnight with an inclusive
                        // comparison, not the end of that day as in the two-date branch.
                        var toDate = DateTimeOffset.Parse(actionConstraint.ToDate).Date;
                        filesQuery = filesQuery.Where(y => y.History.Any(
                            (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                            && historyEvent.Timestamp <= toDate
                        ));
                    }
                    break;
                case "currentMonth":
                    // This window has no upper bound, so it keeps every action from the returned
                    // start onward.
                    var startOfMonth = getStartOfMonthDateTime(0);
                    filesQuery = filesQuery.Where(y => y.History.Any(
                        (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                        && historyEvent.Timestamp >= startOfMonth
                    ));
                    break;
                case "previousMonth":
                    // Keeps actions from the start of last month up to the start of the
                    // current month.
                    var previousMonth = getStartOfMonthDateTime(-1);
                    // The half-open upper bound means an action stamped exactly at the current
                    // month's start falls only in the currentMonth window.
                    var endOfPreviousMonth = getStartOfMonthDateTime(0);
                    filesQuery = filesQuery.Where(y => y.History.Any(
                        (historyEvent) => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"
                        && historyEvent.Timestamp >= previousMonth && historyEvent.Timestamp < endOfPreviousMonth
                    ));
                    break;
                case "none":
                    // Only the time bound is dropped here; files with no indexing action in their
                    // history are still excluded.
                    filesQuery = filesQuery.Where(y => y.History.Any(historyEvent => historyEvent.Type == "PriraTor.WebApps.Indexing.Action"));
                    break;
                // Any other type, and a null type, leaves the query unchanged.
                default:
                    break;
            }

            return filesQuery;
        }


    }
}
