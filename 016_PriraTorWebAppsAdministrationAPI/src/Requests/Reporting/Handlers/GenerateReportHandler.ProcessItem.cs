/*
 * Turns one queued item into at most one report row. It loads the item's stored file and finds the
 * newest history entry that carries an action name. It drops the item if that action, or the user
 * who performed it, fails the configured constraints. A kept item appends a ReportLine to the
 * shared reportLines list. When metadata is requested, the file's metadata fields are added to the
 * shared metadataColumns list, so calls for many items build up one column set.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Profile;
using MediatR;
using NodaTime.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public partial class GenerateReportHandler : IRequestHandler<GenerateReportRequest, ReportSheet>
    {
        private async Task ProcessItem(ItemDto item, ReportConfiguration reportConfiguration, List<ReportLine> reportLines, List<IQueueType> types, List<MetadataPair> metadataColumns)
        {
            // Nothing is added when storage returns null or no files, and only the first returned
            // file is used.
            var files = await _fileStorage.Get(new[] { item.File.Id }, true);
            if (files != null && files.Any())
            {
                var file = files.First();
                var page = "Unknown Page";
                // pageForType may return null, in which case PageName stays "Unknown Page" and
                // PageId falls back to its default value.
                var indexingPage = pageForType(item.Queue.TypeId);
                if (indexingPage != null)
                    page = indexingPage.Name;

                var queueName = item.Queue.ResolveName(types);
            
                // Because history is sorted newest first, FirstOrDefault below picks the latest
                // entry with an action:name value; for example, entries at 09:00 (approve) and
                // 10:00 (reject) yield reject.
                var historyToFilter = file.History
                    .OrderByDescending(h => h.Timestamp);
            
                var lastAction = historyToFilter.FirstOrDefault(h => h.MetadataValue("action:name") != null);
                // The name is read through the nested action object, and the null-conditional
                // casts make it null if either level has an unexpected type.
                string outputAction = lastAction != null
                    ? ((lastAction.Metadata["action"] as ObjectMetadataItem)?["name"] as SingleMetadataItem)?.Value
                    : null;

                // ActionConstraints
                if (reportConfiguration.ActionConstraints.Any())
                {
                    // An item is skipped if it has no action name or if its action matches none of
                    // the constraint values, ignoring case; matching any one value is enough.
                    if (string.IsNullOrEmpty(outputAction) || reportConfiguration.ActionConstraints.All(x => !x.Value.Equals(outputAction, StringComparison.InvariantCultureIgnoreCase)))
                        return;
                }
                
                // LastActionUserConstraints
                if (reportConfiguration.LastActionUserConstraints.Any())
                {
                    // Unlike the action constraints, every user constraint must pass. Constraints
                    // with empty values are skipped.
                    if (lastAction == null)
                        return;
                    
                    var validContraints = true;

                    foreach (var contstraint in reportConfiguration.LastActionUserConstraints)
                    {
                        if (!string.IsNullOrEmpty(contstraint.Value))
                        {
                            var value = contstraint.Value;
                            
                            // An email-shaped value is swapped for the matching profile's
                            // IdentityId so it can be compared with lastAction.User; if no profile
                            // is found, the email text itself is compared.
                            if (Regex.Match(value, EmailRegex).Success)
                            {                         
                                var profile = await _profileService.GetSummaryFromEmail(value);
                                if (profile != null)
                                    value = profile.IdentityId;
                            }
                            
                            // A constraint whose Type is none of the three handled strings leaves
                            // validContraints unchanged, so it never excludes an item.
                            if (contstraint.Type == "equals")
                            {
                                if (!string.Equals(value, lastAction.User,
                                            StringComparison.InvariantCultureIgnoreCase))
                                {
                                    validContraints = false;
                                    // Breaking at the first failing constraint also avoids profile
                                    // lookups for the remaining constraints.
                                    break;
                                }
                            }
                            else if (contstraint.Type == "contains")
                            {
                                if (!lastAction.User.Contains(value, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    validContraints = false;
                                    break;
                                }
                            }
                            else if (contstraint.Type == "not equals")
                            {
                                if (string.Equals(value, lastAction.User, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    validContraints = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (!validContraints)
                        return;
                }
                
                // LastModified is the latest processor finish time or note timestamp, falling back
                // to Added when there are none. For example, finishes at 3 and 5 and a note at 4
                // give 5.
                reportLines.Add(new ReportLine
                {
                    ItemId = item.Id,
                    ItemStatus = item.Status,
                    Name = item.File.Name,
                    FileSize = item.File.Size,
                    LastActionedDateTimeOffset = lastAction?.Timestamp.ToDateTimeOffset(),
                    LastActionedBy = lastAction?.User,
                    LastAction = outputAction,
                    Created = item.Added,
                    LastModified = item.ProcesorsV2.Where(y => y.Finished.HasValue).Select(y => y.Finished.Value).Union(item.Notes.Select(y => y.Timestamp)).DefaultIfEmpty(item.Added).Max(),
                    QueueId = item.Queue.Id,
                    QueueName = queueName,
                    QueueStatus = item.Queue.Status.ToString(),
                    LatestNote = item.Notes.OrderByDescending(y => y.Timestamp).FirstOrDefault()?.Message,
                    InQueueSince = item.InQueueSince,
                    PageId = indexingPage?.Id ?? default,
                    PageName = page,
                    MetaDataCollection = file.Metadata
                });

                if (reportConfiguration.IncludeMetada)
                {
                    foreach (var metadata in file.Metadata)
                    {
                        // Each metadata id becomes a column only once across all processed items,
                        // and never if it is listed in IgnoredMetadataColumns.
                        if (!metadataColumns.Any(y => y.Id == metadata.Id) && !IgnoredMetadataColumns.Contains(metadata.Id))
                        {
                            // With RestrictFieldMetadataIds set, only ids in MetadataIds become
                            // columns, although the row's MetaDataCollection still holds all of
                            // the file's metadata.
                            if (!reportConfiguration.RestrictFieldMetadataIds) {
                                metadataColumns.Add(new MetadataPair
                                {
                                    Id = metadata.Id,
                                    Value = metadata.Name
                                });
                            } else if (reportConfiguration.MetadataIds.Contains(metadata.Id)) {
                                metadataColumns.Add(new MetadataPair
                                {
                                    Id = metadata.Id,
                                    Value = metadata.Name
                                });
                            }
                        }
                    }
                }
            }
        }
    }
}
