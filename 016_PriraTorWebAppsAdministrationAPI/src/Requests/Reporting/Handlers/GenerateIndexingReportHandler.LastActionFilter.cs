/*
 * Narrows a query of stored files to those whose history holds at least one indexing action event
 * inside a time window picked by the constraint's type. Each case adds a Where clause to the same
 * query, so nothing runs until the caller enumerates the result. The date-range case parses its
 * bounds from strings. An unknown type returns the query unchanged.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Dawn;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.EF.DbContext;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.RenderingModels;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Forms.Contracts.Definitions;
using PriraTor.WebApps.Util.Templates;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler : IRequestHandler<GenerateIndexingReportRequest, IndexingReportSheet>
{
       /// <summary>
       /// Matches any qualifying history event, not only the newest one, so a file passes if even
       /// one indexing action falls in the window.
       /// </summary>
       private IQueryable<StoredFileDto> filterLastActionQuery(IQueryable<StoredFileDto> filesQuery, ActionConstraint actionConstraint)
    {
         switch (actionConstraint.Type)
         {
              case "offsetDays":
                  // Taking .Date drops the time, so the whole first day counts: with DaysOffset 7
                  // at 15:00 on the 10th, the bound is midnight on the 3rd.
                  var offsetFromDate = DateTimeOffset.Now.AddDays(actionConstraint.DaysOffset * -1).Date;
                  filesQuery = filesQuery.Where(y => y.History.Any(history =>  history.Type == "PriraTor.WebApps.Indexing.Action"  && history.Timestamp >= offsetFromDate));
                  break;
              case "dateRange":
                  // A non-empty string that is not a valid date makes Parse throw, and a value
                  // equal to default counts as absent.
                  var hasFromDate = !string.IsNullOrEmpty(actionConstraint.FromDate) && (DateTimeOffset.Parse(actionConstraint.FromDate) != default);
                  var hasToDate = !string.IsNullOrEmpty(actionConstraint.ToDate) && (DateTimeOffset.Parse(actionConstraint.ToDate) != default);
                  if (hasFromDate && hasToDate)
                  {
                      var dateRangeStartDate = DateTimeOffset.Parse(actionConstraint.FromDate).Date;
                      // Adding one day turns ToDate into an exclusive bound at the next midnight,
                      // so events late on the ToDate day still match: a ToDate on the 31st gives a
                      // bound below midnight on the 1st.
                      var toDate = DateTimeOffset.Parse(actionConstraint.ToDate).Date.AddDays(1);
                      filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                             historyEvent.Type == "PriraTor.WebApps.Indexing.Action" &&
                             historyEvent.Timestamp >= dateRangeStartDate
                             && historyEvent.Timestamp < toDate));
                  }
                  else if (hasFromDate)
                  {
                      // Only a lower bound is set here, so events with any later timestamp match.
                      var startDate = DateTimeOffset.Parse(actionConstraint.FromDate).Date;
                      filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                             historyEvent.Type == "PriraTor.WebApps.Indexing.Action" &&
                             historyEvent.Timestamp >= startDate
                      ));
                  }
                  else if (hasToDate)
                  {
                      // Only an upper bound is set here, so every earlier indexing action matches.
                      var toDate = DateTimeOffset.Parse(actionConstraint.ToDate).Date.AddDays(1);
                      filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                             historyEvent.Type == "PriraTor.WebApps.Indexing.Action" &&
                             historyEvent.Timestamp < toDate));
                  }
                  // With neither date present, this case adds no filter at all.
                  break;
              case "currentMonth":
                  // There is no upper bound, so timestamps after now would also match.
                  var startOfMonth = getStartOfMonthDateTime(0);
                  filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                         historyEvent.Type == "PriraTor.WebApps.Indexing.Action" &&
                         historyEvent.Timestamp >= startOfMonth));
                  break;
              case "previousMonth":
                  // Keeps actions from the first of last month up to, but not including, the
                  // first of the current month.
                  var previousMonth = getStartOfMonthDateTime(-1);
                  var currentMonthStart = getStartOfMonthDateTime(0);
                  filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                         historyEvent.Type == "PriraTor.WebApps.Indexing.Action" &&
                         historyEvent.Timestamp >= previousMonth
                         && historyEvent.Timestamp < currentMonthStart));
                  break;
              // Even with no time constraint, files lacking any indexing action are still dropped.
              case "none":
                  filesQuery = filesQuery.Where(y => y.History.Any(historyEvent =>
                         historyEvent.Type == "PriraTor.WebApps.Indexing.Action"));
                  break;
            
         }
        
        // Types that match no case reach here with the query unchanged.
        return filesQuery;
    }
}
