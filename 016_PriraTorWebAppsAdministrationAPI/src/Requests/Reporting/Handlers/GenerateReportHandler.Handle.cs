/*
 * Builds a report sheet for a configured report by turning its saved settings into one deferred
 * database query over indexing items and then shaping the loaded items into report lines. The
 * handler finds the report configuration by id and limits items to the queue types of the chosen
 * indexing pages. It then stacks status, queue-time, added-date, modified-date, file-name and
 * metadata filters onto that query. If action constraints are set, matching file ids are checked
 * against the file store in batches before items are loaded; otherwise the query runs once. Each
 * loaded item is then passed to line building, metadata columns are gathered, lines are sorted
 * newest first and given profile emails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public partial class GenerateReportHandler : IRequestHandler<GenerateReportRequest, ReportSheet>
    {
        /// <summary>
        /// Every filter below only narrows the same IQueryable, so nothing reaches the database
        /// until a ToListAsync call. Any exception, including a FormatException from an unparseable
        /// date string, is logged and rethrown by the catch at the end.
        /// </summary>
        public async Task<ReportSheet> Handle(GenerateReportRequest request, CancellationToken cancellationToken)
        {
            try
            {
                // Both contexts get a 600-second command timeout because the report queries pull
                // several related tables and, on the action path, make one round trip per batch.
                _fileContext.Database.SetCommandTimeout(600);
                _indexingReadModel.Database.SetCommandTimeout(600);

                // The configuration is read from the cached settings, and if ids repeat the first
                // entry with a matching ReportId is used.
                var reportConfiguration = _settingsManager.Cached.ReportConfigurations.FirstOrDefault(rc => rc.ReportId == request.ReportId);

                var pages = _pageManagement.GetPages().OfType<IIndexingPage>();
                // An empty PageIds list means no page restriction, so every indexing page is used;
                // otherwise only pages whose Id is listed remain.
                if (reportConfiguration.PageIds.Any())
                {
                    pages = pages.Where(p => reportConfiguration.PageIds.Contains(p.Id));
                }

                // Queue types are kept as a list because they are used twice: their ids filter the
                // query here, and the full objects are passed to processReportLine for every item.
                var queueTypes = pages.SelectMany(p => p.QueueTypes).ToList();

                // The includes load the file, notes, processors, metadata values and queue with
                // each item, so line building can read them without more queries. AsNoTracking
                // keeps the loaded entities out of the change tracker since they are only read.
                var query = _indexingReadModel.Items.Include(ie => ie.File)
                    .Include(dto => dto.Notes)
                    .Include(dto => dto.ProcesorsV2)
                    .Include(dto => dto.MetadataValues)
                    .Include(i => i.Queue)
                    .AsNoTracking()
                    .AsQueryable();

                var queueTypeIds = queueTypes.Select(q => q.Id).ToList();
                // The ids are materialised first so EF can translate Contains into an IN clause
                // over the queue type ids.
                query = query.Where(i => queueTypeIds.Contains(i.Queue.TypeId));

                // Status filtering only happens when at least one of the three flags is set; with
                // all three false no status filter is added. When some are set, each unset flag
                // removes its status. For example, with only IndexedItems set, Processing and
                // Queued items are dropped and Completed items, plus any other status, remain.
                if (reportConfiguration.DequeuedItems ||
                    reportConfiguration.EnqueuedItems ||
                    reportConfiguration.IndexedItems)
                {
                    if (!reportConfiguration.DequeuedItems)
                    {
                        query = query.Where(item => item.Status != ItemStatus.Processing);
                    }

                    if (!reportConfiguration.EnqueuedItems)
                    {
                        query = query.Where(item => item.Status != ItemStatus.Queued);
                    }

                    if (!reportConfiguration.IndexedItems)
                    {
                        query = query.Where(item => item.Status != ItemStatus.Completed);
                    }
                }
                
                #region Filtering
                // Queue-time constraints apply only if at least one of them has a from or to date
                // or a positive DaysOffset. Once that holds, every constraint in the list is
                // applied in turn and each narrows the query further, so they combine with AND. A
                // list holding only currentMonth entries with no dates and no offset never passes
                // this check.
                if (reportConfiguration.InQueueSinceConstraints.Any() &&
                    reportConfiguration.InQueueSinceConstraints.Any(idc => !(string.IsNullOrEmpty(idc.FromDate) && string.IsNullOrEmpty(idc.ToDate)) || idc.DaysOffset > 0)
                    )
                {
                    foreach (var inQueueConstraint in reportConfiguration.InQueueSinceConstraints)
                    {
                        if (inQueueConstraint.Type == "olderThanDays")
                        {
                            // The cutoff is the current UTC time minus DaysOffset days; with
                            // DaysOffset 7 this keeps items that entered the queue more than seven
                            // days ago.
                            var olderThanDays = DateTimeOffset.UtcNow.AddDays(inQueueConstraint.DaysOffset * -1);
                            query = query.Where(i => i.InQueueSince < olderThanDays);
                        }
                        else if (inQueueConstraint.Type == "offsetDays")
                        {
                            // offsetDays uses the same cutoff but keeps items at or after it, so
                            // olderThanDays and offsetDays with equal offsets split the items with
                            // a non-null InQueueSince into two disjoint sets.
                            var offsetFromDate = DateTimeOffset.UtcNow.AddDays(inQueueConstraint.DaysOffset * -1);
                            query = query.Where(i => i.InQueueSince >= offsetFromDate);
                        }
                        else if (inQueueConstraint.Type == "dateRange")
                        {
                            bool fromDateProvided;
                            bool toDateProvided;

                            // A date counts as provided only if the string is non-empty and parses
                            // to something other than the default value. Parse throws on text it
                            // cannot read, which ends the request through the catch below.
                            fromDateProvided = !string.IsNullOrEmpty(inQueueConstraint.FromDate) && DateTimeOffset.Parse(inQueueConstraint.FromDate) != default(DateTimeOffset);
                            toDateProvided = !string.IsNullOrEmpty(inQueueConstraint.ToDate) && DateTimeOffset.Parse(inQueueConstraint.ToDate) != default(DateTimeOffset);

                            if (fromDateProvided && toDateProvided)
                            {
                                var dateRangeStartDate = DateTimeOffset.Parse(inQueueConstraint.FromDate);
                                var toDate = DateTimeOffset.Parse(inQueueConstraint.ToDate);
                                // Comparing only the Date parts makes the range whole days,
                                // inclusive at both ends, so a to-date at any time of day keeps
                                // items from all of that day. Items with no InQueueSince are
                                // dropped.
                                query = query.Where(i => 
                                    i.InQueueSince.HasValue && 
                                    i.InQueueSince.Value.Date >= dateRangeStartDate.Date && 
                                    i.InQueueSince.Value.Date <= toDate.Date);
                            }
                            else if (fromDateProvided && !toDateProvided)
                            {
                                var startDate = DateTimeOffset.Parse(inQueueConstraint.FromDate);
                                query = query.Where(i => 
                                    i.InQueueSince.HasValue && 
                                    i.InQueueSince.Value.Date >= startDate.Date);
                            }
                            else if (!fromDateProvided && toDateProvided)
                            {
                                var toDate = DateTimeOffset.Parse(inQueueConstraint.ToDate);
                                query = query.Where(i => 
                                    i.InQueueSince.HasValue && 
                                    i.InQueueSince.Value.Date <= toDate.Date);
                            }
                        }
                        else if (inQueueConstraint.Type == "currentMonth")
                        {
                            // The month bound comes from getStartOfMonthDateTime called with 0;
                            // previousMonth below calls it with -1 and 0 and keeps values from the
                            // first bound up to, but not including, the second.
                            var startOfMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i => 
                                i.InQueueSince != null && 
                                i.InQueueSince.Value.Date >= startOfMonth);
                        }
                        else if (inQueueConstraint.Type == "previousMonth")
                        {
                            var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                            var startOfCurrentMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i =>  i.InQueueSince >= startOfPreviousMonth && i.InQueueSince < startOfCurrentMonth);
                        }
                    }
                }

                // Added-date constraints use the same guard, types and day-based comparisons as
                // the queue-time block, but read the item's Added value. Added is a non-nullable
                // value here, so no HasValue check is needed.
                if (reportConfiguration.ItemDateConstraints.Any() &&
                    reportConfiguration.ItemDateConstraints.Any(idc => !(string.IsNullOrEmpty(idc.FromDate) && string.IsNullOrEmpty(idc.ToDate)) || idc.DaysOffset > 0)
                    )
                {
                    foreach (var itemDateConstraint in reportConfiguration.ItemDateConstraints)
                    {
                        if (itemDateConstraint.Type == "olderThanDays")
                        {
                            var olderThanDays = DateTimeOffset.UtcNow.AddDays(itemDateConstraint.DaysOffset * -1);
                            query = query.Where(i => i.Added < olderThanDays);
                        }
                        else if (itemDateConstraint.Type == "offsetDays")
                        {
                            var offsetFromDate = DateTimeOffset.UtcNow.AddDays(itemDateConstraint.DaysOffset * -1);
                            query = query.Where(i => i.Added >= offsetFromDate);
                        }
                        else if (itemDateConstraint.Type == "dateRange")
                        {
                            bool fromDateProvided;
                            bool toDateProvided;

                            fromDateProvided = !string.IsNullOrEmpty(itemDateConstraint.FromDate) && DateTimeOffset.Parse(itemDateConstraint.FromDate) != default(DateTimeOffset);
                            toDateProvided = !string.IsNullOrEmpty(itemDateConstraint.ToDate) && DateTimeOffset.Parse(itemDateConstraint.ToDate) != default(DateTimeOffset);

                            if (fromDateProvided && toDateProvided)
                            {
                                var dateRangeStartDate = DateTimeOffset.Parse(itemDateConstraint.FromDate);
                                var toDate = DateTimeOffset.Parse(itemDateConstraint.ToDate);
                                query = query.Where(i => i.Added.Date >= dateRangeStartDate.Date && i.Added.Date <= toDate.Date);
                            }
                            else if (fromDateProvided && !toDateProvided)
                            {
                                var startDate = DateTimeOffset.Parse(itemDateConstraint.FromDate);
                                query = query.Where(i => i.Added.Date >= startDate.Date);
                            }
                            else if (!fromDateProvided && toDateProvided)
                            {
                                var toDate = DateTimeOffset.Parse(itemDateConstraint.ToDate);
                                query = query.Where(i => i.Added.Date <= toDate.Date);
                            }
                        }
                        else if (itemDateConstraint.Type == "currentMonth")
                        {
                            var startOfMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i => i.Added >= startOfMonth);
                        }
                        else if (itemDateConstraint.Type == "previousMonth")
                        {
                            var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                            var startOfCurrentMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i => i.Added >= startOfPreviousMonth && i.Added < startOfCurrentMonth);
                        }
                    }
                }

                // LastModifiedConstraint
                if (reportConfiguration.LastModifiedConstraints.Any() &&
                    reportConfiguration.LastModifiedConstraints.Any(idc => !(string.IsNullOrEmpty(idc.FromDate) && string.IsNullOrEmpty(idc.ToDate)) || idc.DaysOffset > 0)
                    )
                {
                    // Modified constraints mirror the two blocks above but use the item's Modified
                    // value; the dateRange and currentMonth cases explicitly skip items whose
                    // Modified is null.
                    foreach (var lastModifiedConstraint in reportConfiguration.LastModifiedConstraints)
                    {
                        if (lastModifiedConstraint.Type == "olderThanDays")
                        {
                            var olderThanDays = DateTimeOffset.UtcNow.AddDays(lastModifiedConstraint.DaysOffset * -1);
                            query = query.Where(i => i.Modified < olderThanDays);
                        }
                        else if (lastModifiedConstraint.Type == "offsetDays")
                        {
                            var offsetFromDate = DateTimeOffset.UtcNow.AddDays(lastModifiedConstraint.DaysOffset * -1);
                            query = query.Where(i => i.Modified >= offsetFromDate);
                        }
                        else if (lastModifiedConstraint.Type == "dateRange")
                        {
                            bool fromDateProvided;
                            bool toDateProvided;

                            fromDateProvided = !string.IsNullOrEmpty(lastModifiedConstraint.FromDate) && DateTimeOffset.Parse(lastModifiedConstraint.FromDate) != default(DateTimeOffset);
                            toDateProvided = !string.IsNullOrEmpty(lastModifiedConstraint.ToDate) && DateTimeOffset.Parse(lastModifiedConstraint.ToDate) != default(DateTimeOffset);

                            if (fromDateProvided && toDateProvided)
                            {
                                var dateRangeStartDate = DateTimeOffset.Parse(lastModifiedConstraint.FromDate);
                                var toDate = DateTimeOffset.Parse(lastModifiedConstraint.ToDate);
                                query = query.Where(i => i.Modified != null && i.Modified.Value.Date >= dateRangeStartDate.Date && i.Modified.Value.Date <= toDate.Date);
                            }
                            else if (fromDateProvided && !toDateProvided)
                            {
                                var startDate = DateTimeOffset.Parse(lastModifiedConstraint.FromDate);
                                query = query.Where(i => i.Modified != null && i.Modified.Value.Date >= startDate.Date);
                            }
                            else if (!fromDateProvided && toDateProvided)
                            {
                                var toDate = DateTimeOffset.Parse(lastModifiedConstraint.ToDate);
                                query = query.Where(i => i.Modified != null && i.Modified.Value.Date <= toDate.Date);
                            }
                        }
                        else if (lastModifiedConstraint.Type == "currentMonth")
                        {
                            var startOfMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i => i.Modified != null && i.Modified.Value.Date >= startOfMonth);
                        }
                        else if (lastModifiedConstraint.Type == "previousMonth")
                        {
                            var startOfPreviousMonth = getStartOfMonthDateTime(-1);
                            var startOfCurrentMonth = getStartOfMonthDateTime(0);
                            query = query.Where(i => i.Modified >= startOfPreviousMonth && i.Modified < startOfCurrentMonth);
                        }
                    }
                }

                if (reportConfiguration.ItemConstraints.Any() &&
                    reportConfiguration.ItemConstraints.Any(ic => !string.IsNullOrEmpty(ic.Value))
                    )
                {
                    // Only the constraint with Id name is acted on, and entries with an empty
                    // Value are skipped even when others pass the guard.
                    foreach (var itemConstraint in reportConfiguration.ItemConstraints)
                    {
                        if (!string.IsNullOrEmpty(itemConstraint.Value))
                        {
                            if (itemConstraint.Id == "name")
                            {
                                switch (itemConstraint.Type)
                                {
                                    case "equals":
                                        // equals lowercases both sides for a case-insensitive
                                        // match. contains wraps the value as %value% for LIKE, so
                                        // the value abc matches any file name with abc anywhere in
                                        // it.
                                        query = query.Where(i => i.File.Name.ToLower() == itemConstraint.Value.ToLower());
                                        break;
                                    case "contains":
                                        query = query.Where(i => EF.Functions.Like(i.File.Name, string.Format("%{0}%", itemConstraint.Value)));
                                        break;
                                }
                            }
                        }
                    }
                }

                if (
                     reportConfiguration.MetadataConstraints.Any() &&
                     reportConfiguration.MetadataConstraints.Any(mdc => !string.IsNullOrEmpty(mdc.Value))
                    )
                {
                    foreach (var metadataConstraint in reportConfiguration.MetadataConstraints)
                    {
                        // Each metadata constraint with an Id and a Type requires the item to have
                        // at least one metadata row under that field key that matches. Several
                        // such constraints combine with AND.
                        if (!string.IsNullOrEmpty(metadataConstraint.Id) && !string.IsNullOrEmpty(metadataConstraint.Type))
                        {
                            switch (metadataConstraint.Type)
                            {
                                case "equals":
                                    // equals compares the stored FieldValue exactly, while
                                    // contains below uses a LIKE pattern with the value between
                                    // percent signs.
                                    query = query.Where(i => i.MetadataValues.Any(metadata => metadata.FieldKey == metadataConstraint.Id && metadata.FieldValue == metadataConstraint.Value));
                                    break;
                                case "contains":
                                    query = query.Where(i => i.MetadataValues.Any(metadata => metadata.FieldKey == metadataConstraint.Id 
                                                                                              && EF.Functions.Like(metadata.FieldValue, string.Format("%{0}%", metadataConstraint.Value))));
                                    break;
                            }
                        }
                    }
                }
                #endregion Filtering


                /*
                 * -----------------------------
                 * Execute query
                 * -----------------------------
                 */
                var linqFilteredItems = new List<ItemDto>();
                // The action path runs when any action constraint has a date, a positive
                // DaysOffset, or Type none. The action checks run in the file context, a separate
                // DbContext from the indexing items, so matches are carried between the two as id
                // lists.
                if (reportConfiguration.ActionConstraints.Any() &&
                    reportConfiguration.ActionConstraints.Any(ac => !(string.IsNullOrEmpty(ac.FromDate) && string.IsNullOrEmpty(ac.ToDate) && ac.DaysOffset <= 0) || ac.Type == "none")
                    )
                {
                    // calculateModifiedDateTimes yields an optional lower and upper bound. Each
                    // bound that is present adds an inclusive limit on Modified, and an absent
                    // bound leaves that side open.
                    var linqDates = this.calculateModifiedDateTimes(reportConfiguration.ActionConstraints);

                    var modifiedQuery = query;
                    if (linqDates.Item1.HasValue)
                    {
                        modifiedQuery = modifiedQuery.Where(y => y.Modified >= linqDates.Item1);
                    }
                    if (linqDates.Item2.HasValue)
                    {
                        modifiedQuery = modifiedQuery.Where(y => y.Modified <= linqDates.Item2);
                    }
                    
                    // Only file ids are fetched here, which keeps this round trip small before the
                    // per-batch checks.
                    var filteredFileIds = await modifiedQuery.Select(dto => dto.File.Id).ToListAsync();
                    
                    // Ids are processed 250 at a time so each Contains list stays short. For
                    // example, 600 ids give batches starting at 0, 250 and 500, and the last batch
                    // holds 100 ids.
                    var batchSize = 250;
                    for (int i = 0; i < filteredFileIds.Count; i += batchSize )
                    {
                        var currentFileIds = filteredFileIds.Skip(i).Take(batchSize).ToList();
                        IQueryable<StoredFileDto> files = _fileContext
                            .Files
                            .Where(y => currentFileIds.Contains(y.Id));


                        // Every action constraint is applied to the same batch query through
                        // filterLastActionQuery, so a file must pass all of them to remain.
                        foreach (var actionConstraint in reportConfiguration.ActionConstraints)
                        {
                            files = filterLastActionQuery(files, actionConstraint);
                        }
                        var currentFilteredFileIds = await files.Select(y => y.Id).ToListAsync();

                        // The original query, which still has its includes, is reused so the
                        // loaded items come with their related data. The Modified limits act only
                        // through the file ids chosen earlier.
                        var currentFilteredItems = await query.Where(y => currentFilteredFileIds.Contains(y.File.Id)).ToListAsync();
                        linqFilteredItems.AddRange(currentFilteredItems);
                        
                    }
                }
                else
                {
                    // Without action constraints, the whole filtered query runs in a single call.
                    linqFilteredItems = await query.ToListAsync();
                }

                /*
                 * -----------------------------
                 * Report staging...
                 * -----------------------------
                 */
                var metadataColumns = new List<MetadataPair>();
                var report = new ReportSheet();
                var reportLines = new List<ReportLine>();

                // processReportLine gets each item along with reportLines and metadataColumns.
                // Those lists are shared by every call, so whatever one call adds is visible to
                // the next.
                foreach (var item in linqFilteredItems)
                {
                    await processReportLine(
                        item, 
                        reportConfiguration, 
                        reportLines, 
                        queueTypes,
                        metadataColumns);
                }
                
                // MetadataColumns is set before processMetadataLines runs, and that call receives
                // the report together with the line list while it is still unsorted.
                report.MetadataColumns = metadataColumns.ToArray();
                processMetadataLines(report, reportLines);
                
                // Lines are ordered with the newest Created first, and the profile lookup below
                // works on this sorted array.
                report.Lines = reportLines.OrderByDescending(line => line.Created).ToArray();

                // --Add email addresses to lastActionedBy columns if a matching user profile is found
                var profiles = await _profileService.GetSummary(report.Lines.Select(l => l.LastActionedBy).ToArray());
                // GetSummary is called once with every LastActionedBy value, repeats included.
                // Lines are then grouped by that value so each distinct name is matched against
                // the profiles once, by exact Name equality. Lines with no matching profile are
                // left unchanged.
                foreach (var lastActionedBy in report.Lines.GroupBy(l => l.LastActionedBy))
                {
                    var profile = profiles.FirstOrDefault(p => p.Name.Equals(lastActionedBy.Key));

                    if (profile is not null)
                    {
                        foreach (var reportLine in lastActionedBy)
                        {
                            reportLine.LastActionedByEmail = profile.Email;
                        }
                    }
                }

                return report;
            }
            catch (Exception ex)
            {
                // Logging here and rethrowing with a bare throw keeps the original stack trace for
                // the caller while still recording the failure.
                _logger.LogError(ex, "An error occured when generating the report");
                throw;
            }
        }
    }
}
