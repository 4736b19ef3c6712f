/*
 * Builds an indexing report sheet for one stored report configuration. It narrows a no-tracking
 * query over read-model items, loads the matches, turns each item into a report line and attaches
 * e-mail addresses for the last-actioned-by identities. The configuration is looked up by the
 * request's id in the cached settings, and its page list fixes which queue types are eligible.
 * Status, in-queue, added, last-modified, file-name and metadata constraints each append Where
 * clauses to the same query, so all of them must hold together. When action constraints are set, a
 * batched second phase checks files against the file context before the matching items are
 * reloaded. Any exception is logged and rethrown.
 */
using System.Linq.Expressions;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Infrastructure.Services.PermissionService.Security;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using ItemDto = PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler:
    IRequestHandler<GenerateIndexingReportRequest, IndexingReportSheet>
{
    /// <summary>
    /// Runs the whole report in one pass, so the caller gets either a filled sheet or the original
    /// exception after it has been logged.
    /// </summary>
    public async Task<IndexingReportSheet> Handle(GenerateIndexingReportRequest request, CancellationToken cancellationToken)
    {
        try
        {
            // Raises the command timeout of both contexts to 600 seconds before any query runs,
            // because the include-heavy item query and the batched file queries below execute on
            // these contexts.
            _fileContext.Database.SetCommandTimeout(600);
            _indexingReadModel.Database.SetCommandTimeout(600);
            // Picks the configuration whose Id matches the request. Cast throws
            // InvalidCastException if the matching entry is not an IndexingReportConfiguration,
            // and with no match the result is null.
            var reportConfiguration = _settingsManager.Cached.ReportConfigurations.Where(rc => rc.Id == request.ConfigurationId).Cast<IndexingReportConfiguration>().FirstOrDefault();
            
            // Only pages that implement IIndexingPage can contribute queue types.
            var pages = _pageManagement
                .GetPages()
                .OfType<IIndexingPage>();
            
            // An empty PageIds list keeps every indexing page; otherwise pages are matched by the
            // string form of their Id.
            if (reportConfiguration.PageIds.Any())
                pages = pages.Where(p => reportConfiguration.PageIds.Contains(p.Id.ToString()));
            
            // Queue types from all chosen pages are flattened into one list, which is used both
            // for the filter below and for building lines.
            var queueTypes = pages.SelectMany(p => p.QueueTypes).ToList();
            
            // Eagerly loads the queue, metadata values, processors, notes and file of each item so
            // the loaded items carry them into processReportLine. AsNoTracking keeps these
            // read-only rows out of the change tracker.
            var query = _indexingReadModel.Items
                .Include(q => q.Queue)
                .Include(dto => dto.MetadataValues)
                .Include(dto => dto.ProcesorsV2)
                .Include(dto => dto.Notes)
                .Include(dto => dto.File)
                .AsQueryable()
                .AsNoTracking();
            
            // The ids are copied into a list so that Contains can be translated into an SQL IN
            // over the queue's TypeId.
            var queueTypeIds = queueTypes.Select(q => q.Id).ToList();
            query = query.Where(i => queueTypeIds.Contains(i.Queue.TypeId));
            
            // The status flags apply only when at least one is set, so with all three false no
            // status is filtered out. Each flag left false removes one status; for example,
            // DequeuedItems false with the other two true excludes only Active items.
            if (reportConfiguration.DequeuedItems || reportConfiguration.EnqueuedItems || reportConfiguration.IndexedItems)
            {
                if (!reportConfiguration.DequeuedItems)
                    query = query.Where(item => item.Status != ItemStatus.Active);
                
                if (!reportConfiguration.EnqueuedItems)
                    query = query.Where(item => item.Status != ItemStatus.Enqueued);
                
                if (!reportConfiguration.IndexedItems)
                    query = query.Where(item => item.Status != ItemStatus.Processing);
            }

            if (reportConfiguration.InQueueSinceConstraints.Any())
            {
                // Constraints are applied only when at least one has a date, a positive offset or a
                // month type. If so, every entry in the list is applied, including ones without
                // values.
                if (reportConfiguration.InQueueSinceConstraints.Any(idc =>
                        !string.IsNullOrEmpty(idc.FromDate) || !string.IsNullOrEmpty(idc.ToDate) || idc.DaysOffset > 0 || idc.Type == "currentMonth" || idc.Type == "previousMonth"))
                {
                    // Each constraint adds its own Where, so two constraints in the same list must
                    // both hold. A Type that matches no case adds nothing.
                    foreach (var idc in reportConfiguration.InQueueSinceConstraints)
                    {
                        
                        switch (idc.Type)
                        {
                            // Keeps items that entered the queue before now minus DaysOffset days;
                            // for example, DaysOffset 30 keeps items queued earlier than this
                            // moment 30 days ago. The cutoff is taken from UtcNow when the clause
                            // is built.
                            case "olderThanDays":
                                var olderThanDays = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.InQueueSince < olderThanDays);
                                break;
                            // Uses the same cutoff from the other side: items that entered the
                            // queue within the last DaysOffset days, with the cutoff itself
                            // included.
                            case "offsetDays":
                                var offsetFromDate = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.InQueueSince >= offsetFromDate);
                                break;
                            case "dateRange":
                            {
                                // A bound counts as set only if it parses to a non-default value.
                                // DateTimeOffset.Parse throws FormatException on text it cannot
                                // read, and that exception reaches the outer catch.
                                var hasFromDate = !string.IsNullOrEmpty(idc.FromDate) && DateTimeOffset.Parse(idc.FromDate) != default;
                                var hasToDate = !string.IsNullOrEmpty(idc.ToDate) && DateTimeOffset.Parse(idc.ToDate) != default;

                                if (hasFromDate && hasToDate)
                                {
                                    var dateRangeStartDate = DateTimeOffset.Parse(idc.FromDate);
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    // Both sides are compared by calendar date, so the whole
                                    // ToDate day is included, and rows with a null InQueueSince
                                    // are excluded.
                                    query = query.Where(i => i.InQueueSince != null && i.InQueueSince.Value.Date >= dateRangeStartDate.Date && 
                                                             i.InQueueSince.Value.Date <= toDate.Date);
                                }
                                else if (hasFromDate && !hasToDate)
                                {
                                    var startDate = DateTimeOffset.Parse(idc.FromDate);
                            
                                    query = query.Where(i => i.InQueueSince != null &&
                                                             i.InQueueSince.Value.Date >= startDate.Date);
                                }
                                else if (!hasFromDate && hasToDate)
                                {
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    query = query.Where(i => i.InQueueSince != null &&
                                                             i.InQueueSince.Value.Date <= toDate.Date);
                                }
                                // With neither bound set, dateRange adds no filter.
                                break;
                            }
                            case "currentMonth":
                                // currentMonth sets only a lower bound; previousMonth ends where the
                                // current month starts.
                                var startOfMonth = getStartOfMonthDateTime();
                                // The date part of InQueueSince is compared with the month start,
                                // so any time on the first day qualifies and rows with a null
                                // value drop out.
                                query = query.Where(i => i.InQueueSince != null && 
                                                         i.InQueueSince.Value.Date >= startOfMonth);
                                break;
                            case "previousMonth":
                                var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                                var startOfCurrentMonth = getStartOfMonthDateTime(0);
                                // Half-open interval: the previous month's start is included and
                                // the current month's start is excluded. A null InQueueSince fails
                                // both comparisons and drops out.
                                query = query.Where(i => i.InQueueSince >= startOfPreviousMonth && i.InQueueSince < startOfCurrentMonth);
                                break;
                        }
                    }
                }
            }
            // Added follows the same rules as the in-queue constraints, but it is read without a
            // null check because its Date is taken directly.
            if (reportConfiguration.ItemDateConstraints.Any())
            {
                if (reportConfiguration.ItemDateConstraints.Any(idc =>
                        !string.IsNullOrEmpty(idc.FromDate) || !string.IsNullOrEmpty(idc.ToDate) || idc.DaysOffset > 0 || idc.Type == "currentMonth" || idc.Type == "previousMonth"))
                {
                    foreach (var idc in reportConfiguration.ItemDateConstraints)
                    {
                        
                        switch (idc.Type)
                        {
                            case "olderThanDays":
                                var olderThanDays = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.Added < olderThanDays);
                                break;
                            case "offsetDays":
                                var offsetFromDate = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.Added >= offsetFromDate);
                                break;
                            case "dateRange":
                            {
                                var hasFromDate = !string.IsNullOrEmpty(idc.FromDate) && DateTimeOffset.Parse(idc.FromDate) != default;
                                var hasToDate = !string.IsNullOrEmpty(idc.ToDate) && DateTimeOffset.Parse(idc.ToDate) != default;

                                if (hasFromDate && hasToDate)
                                {
                                    var dateRangeStartDate = DateTimeOffset.Parse(idc.FromDate);
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    query = query.Where(i => i.Added.Date >= dateRangeStartDate.Date && i.Added.Date <= toDate.Date);
                                }
                                else if (hasFromDate && !hasToDate)
                                {
                                    var startDate = DateTimeOffset.Parse(idc.FromDate);
                            
                                    query = query.Where(i => i.Added.Date >= startDate.Date);
                                }
                                else if (!hasFromDate && hasToDate)
                                {
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    query = query.Where(i => i.Added.Date <= toDate.Date);
                                }
                                break;
                            }
                            case "currentMonth":
                                var startOfMonth = getStartOfMonthDateTime();
                                // Unlike the dateRange case, currentMonth compares the full Added
                                // timestamp rather than its date with the month start.
                                query = query.Where(i => i.Added >= startOfMonth);
                                break;
                            case "previousMonth":
                                var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                                var startOfCurrentMonth = getStartOfMonthDateTime(0);
                                query = query.Where(i => i.Added >= startOfPreviousMonth && i.Added < startOfCurrentMonth);
                                break;
                        }
                    }
                }
            }
            
            // Modified is nullable, so every branch that reads its Value first requires the value
            // to be present.
            if (reportConfiguration.LastModifiedConstraints.Any())
            {
                if (reportConfiguration.LastModifiedConstraints.Any(idc =>
                        !string.IsNullOrEmpty(idc.FromDate) || !string.IsNullOrEmpty(idc.ToDate) || idc.DaysOffset > 0 || idc.Type == "currentMonth" || idc.Type == "previousMonth"))
                {
                    foreach (var idc in reportConfiguration.LastModifiedConstraints)
                    {
                        
                        switch (idc.Type)
                        {
                            case "olderThanDays":
                                var olderThanDays = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.Modified < olderThanDays);
                                break;
                            case "offsetDays":
                                var offsetFromDate = DateTimeOffset.UtcNow.AddDays(idc.DaysOffset * -1);
                                query = query.Where(i => i.Modified >= offsetFromDate);
                                break;
                            case "dateRange":
                            {
                                var hasFromDate = !string.IsNullOrEmpty(idc.FromDate) && DateTimeOffset.Parse(idc.FromDate) != default;
                                var hasToDate = !string.IsNullOrEmpty(idc.ToDate) && DateTimeOffset.Parse(idc.ToDate) != default;

                                if (hasFromDate && hasToDate)
                                {
                                    var dateRangeStartDate = DateTimeOffset.Parse(idc.FromDate);
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    query = query.Where(i => i.Modified != null && i.Modified.Value.Date >= dateRangeStartDate.Date && 
                                                             i.Modified.Value.Date <= toDate.Date);
                                }
                                else if (hasFromDate && !hasToDate)
                                {
                                    var startDate = DateTimeOffset.Parse(idc.FromDate);
                            
                                    query = query.Where(i => i.Modified != null &&
                                                             i.Modified.Value.Date >= startDate.Date);
                                }
                                else if (!hasFromDate && hasToDate)
                                {
                                    var toDate = DateTimeOffset.Parse(idc.ToDate);
                            
                                    query = query.Where(i => i.Modified != null &&
                                                             i.Modified.Value.Date <= toDate.Date);
                                }
                                break;
                            }
                            case "currentMonth":
                                var startOfMonth = getStartOfMonthDateTime();
                                query = query.Where(i => i.Modified != null &&  
                                                         i.Modified.Value.Date >= startOfMonth);
                                break;
                            case "previousMonth":
                                var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                                var startOfCurrentMonth = getStartOfMonthDateTime(0);
                                query = query.Where(i => i.Modified >= startOfPreviousMonth && i.Modified < startOfCurrentMonth);
                                break;
                        }
                    }
                }
            }

            // Name constraints take effect only when at least one has a value. Entries with an
            // empty value, or with an Id other than "name", are then skipped one by one.
            if (reportConfiguration.ItemConstraints.Any())
            {
                if (reportConfiguration.ItemConstraints.Any(ic => !string.IsNullOrEmpty(ic.Value)))
                {
                    foreach (var itemConstraint in reportConfiguration.ItemConstraints)
                    {
                        if (!string.IsNullOrEmpty(itemConstraint.Value) && itemConstraint.Id == "name")
                        {
                            switch (itemConstraint.Type)
                            {
                                case "equals":
                                    // equals is case-insensitive because ToLower is applied to
                                    // both the file name and the value.
                                    query = query.Where(i => i.File.Name.ToLower() == itemConstraint.Value.ToLower());
                                    break;
                                case "contains":
                                    // contains wraps the value in % for SQL LIKE, so any % or _
                                    // inside the value also act as wildcards, and case sensitivity
                                    // follows the database collation.
                                    query = query.Where(i => EF.Functions.Like(i.File.Name, string.Format("%{0}%", itemConstraint.Value)));
                                    break;
                            }
                        }
                        
                    }
                }
            }
            
            if (reportConfiguration.MetadataConstraints.Any())
            {
                if (reportConfiguration.MetadataConstraints.Any(mdc => !string.IsNullOrEmpty(mdc.Value)))
                {
                    // Unlike name constraints, each entry here is checked for Id and Type rather
                    // than Value. Once any entry has a value, an entry with an empty or null Value
                    // still applies and matches against that empty value.
                    foreach (var metadataConstraint in reportConfiguration.MetadataConstraints)
                    {
                        if (!string.IsNullOrEmpty(metadataConstraint.Id) && !string.IsNullOrEmpty(metadataConstraint.Type))
                        {
                            switch (metadataConstraint.Type)
                            {
                                case "equals":
                                    // An item matches when a single metadata row has both the
                                    // constraint's key and its value. Several metadata constraints
                                    // each need their own matching row.
                                    query = query.Where(i => i.MetadataValues.Any(metadata => (metadata.FieldKey == metadataConstraint.Id && metadata.FieldValue == metadataConstraint.Value)));
                                    break;
                                case "contains":
                                    query = query.Where(i => i.MetadataValues.Any(metadata => (metadata.FieldKey == metadataConstraint.Id && EF.Functions.Like(metadata.FieldValue, string.Format("%{0}%", metadataConstraint.Value)))));
                                    break;
                            }
                        }
                    }
                }
            }

            // Holds the final items from whichever phase runs.
            var ids = new List<ItemDto>();
            // Action constraints run in a second phase because the last-action filter works on the
            // file context, not the indexing read model. A "none" or month constraint enters this
            // branch even with no dates or offset.
            if (reportConfiguration.ActionConstraints.Any() && reportConfiguration.ActionConstraints.Any(ac=>!string.IsNullOrEmpty(ac.FromDate) || !string.IsNullOrEmpty(ac.ToDate) || ac.DaysOffset > 0 || ac.Type == "none" || ac.Type == "currentMonth" || ac.Type == "previousMonth"))
            {
                // The returned pair is used below as an optional lower bound (Item1) and an
                // optional upper bound (Item2) on Modified.
                var dateRanges = calculateModifiedDateTimes(reportConfiguration.ActionConstraints);

                // The pre-filter goes on a separate variable so that query itself stays unchanged,
                // because query is reused for every batch below.
                var modifiedQuery = query;
                // The outer bounds from calculateModifiedDateTimes narrow the candidates by
                // Modified before any file lookup; the upper bound takes in the whole of its day. A
                // missing bound leaves that side open.
                if (dateRanges.Item1.HasValue) modifiedQuery = modifiedQuery.Where(y => y.Modified >= dateRanges.Item1);
                if (dateRanges.Item2.HasValue) modifiedQuery = modifiedQuery.Where(y => y.Modified < dateRanges.Item2.Value.AddDays(1));
                
                // Only the file ids of the candidates are loaded in this round trip.
                var currentFileIds = await modifiedQuery
                    .Select(dto => dto.File.Id)
                    .ToListAsync();
                
               // Ids are processed 250 at a time so each IN list stays bounded; for example, 600
               // ids give batches of 250, 250 and 100.
               for (var x = 0; x < currentFileIds.Count; x += 250)
               {
                   var currentIds = currentFileIds.Skip(x).Take(250).ToList();
                   
                   // Each batch starts from the files with these ids and gets one filter per
                   // action constraint through filterLastActionQuery.
                   var currentFileQuery = _fileContext.Files.Where(y => currentIds.Contains(y.Id));

                   foreach (var actionConstraint in reportConfiguration.ActionConstraints) 
                       currentFileQuery = filterLastActionQuery(currentFileQuery, actionConstraint); 
                   
                   var currentFilteredFileIds = await currentFileQuery.Select(y => y.Id).ToListAsync();

                   // Reloads full items for the surviving file ids from query rather than
                   // modifiedQuery, so the Modified bounds only narrow the candidate set.
                   var dto = await query.Where(y => currentFilteredFileIds.Contains(y.File.Id)).ToListAsync();
               
                   ids.AddRange(dto);
               }
            }
            else
            {
                // Without usable action constraints, the whole filtered query is loaded in one go.
                ids = await query.ToListAsync();
            }

            // metadataColumns is passed to processReportLine together with lines and is then
            // turned into the sheet's column array.
            var metadataColumns = new List<MetadataPair>();
            var indexingReportSheet = new IndexingReportSheet();
            var lines = new List<IndexingReportLine>();
            // Lines are built one item at a time and each call is awaited in order, so the shared
            // lists are never used concurrently.
            foreach (var img in ids)
            {
              await processReportLine(img, reportConfiguration, lines, queueTypes, metadataColumns);
              
            }
            
            indexingReportSheet.MetadataColumns = metadataColumns.ToArray();
            
            if (reportConfiguration.MetadataIds.Any())
            {
                // Orders columns by their position in MetadataIds. A key not in that list gets
                // IndexOf -1 and sorts first, and OrderBy keeps equal keys in their original
                // order.
                var kvp = indexingReportSheet.MetadataColumns.OrderBy(m => reportConfiguration.MetadataIds.IndexOf(m.Key));
                indexingReportSheet.MetadataColumns = kvp.ToArray();

            }
            // Runs after the column order is final and before lines are sorted, receiving the
            // sheet and the still unsorted lines.
            processMetadataLines(indexingReportSheet, lines);
            // Newest Created comes first.
            indexingReportSheet.Lines = lines.OrderByDescending(line => line.Created).ToArray();
            
            //Get Email Addresses for Last Actioned By and Attach to lines
            var profiles = await _profileService
                .GetSummary(lines
                    .Select(l => l.LastActionedBy).ToArray());
            
            // Grouping by LastActionedBy means each identity is looked up only once. Lines whose
            // identity has no profile keep their existing LastActionedByEmail.
            foreach (var lastActionedBy in indexingReportSheet.Lines.GroupBy(l => l.LastActionedBy))
            {
                // Profiles are matched by IdentityId, and the first one wins if several share an
                // id.
                var profile = profiles.FirstOrDefault(y => y.IdentityId == lastActionedBy.Key);
                if (profile != null)
                {
                    foreach (var line in lastActionedBy) line.LastActionedByEmail = profile.Email;
                }
            }
            
            return indexingReportSheet;
        }
        catch (Exception ex)
        {
            // The exception is logged with its details and rethrown with a bare throw, which keeps
            // the original stack trace for callers.
            _logger.LogError(ex, "An error occured when generating the report");
            throw;
        }
    }
}
