/*
 * Turns one indexing read-model item into a report line, or drops it, and grows a shared list of
 * metadata columns. It loads the item's stored file and finds its newest history entry that
 * carries an action name. It then applies the configuration's action filter and then its
 * last-action-user filter, and any failed filter returns with nothing added. An item that passes
 * gets one IndexingReportLine appended to the caller's list. When metadata is included, each new
 * column from the file's metadata is also added, once across all items processed.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.Queues;
using PriraTor.WebApps.Metadata.Values;
using MediatR;
using System.Text.RegularExpressions;
using ReportConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.IndexingReportConfiguration;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler : IRequestHandler<GenerateIndexingReportRequest, IndexingReportSheet>
{
    /// <summary>
    /// Called once per item with lists that the caller owns and keeps between calls, so reportLines
    /// and metadataColumns build up over the whole report. The method returns nothing and shows
    /// that an item was excluded only by not adding a line.
    /// </summary>
    public async Task Handle(WebApps.Indexing.ReadModel.Dtos.ItemDto item, IndexingReportConfiguration reportConfiguration, List<IndexingReportLine> reportLines, List<MetadataPair> metadataColumns, List<IQueueType> types)
    {
        // Obtain bundles for Document
        IFile[] documentFiles = await _fileStorage.Get([item.File.Id], true);

        // Check if bundles are exist
        if (documentFiles is null || !documentFiles.Any()) return;

        // Obtain First Bundle
        IFile file = documentFiles.First();

        // The fallback name stays when no page is found for the queue's type id, and PageId below
        // then takes its default value.
        string pageName = "Unknown Page";
        IIndexingPage indexingPage = pageForType(item.Queue.TypeId);
        if (indexingPage is not null) pageName = indexingPage.Name;

        string? queueName = item.Queue.ResolveName(types);

        // Obtain last action
        var history = file.History;
        // Sorted newest first, so the first entry whose action metadata is an object with a
        // single-valued name is the latest named action. Entries without such a name are skipped
        // rather than ending the search.
        var lastAction = history
            .OrderByDescending(h => h.Timestamp)
            .FirstOrDefault(h => h.Metadata["action"] is ObjectMetadataItem { } om
                && om["name"] is SingleMetadataItem { } sm
            );

        // Repeats the same pattern match to pull out the name value, giving null when no history
        // entry qualified.
        string? outputAction = lastAction?.Metadata["action"] is ObjectMetadataItem { } method
                             && method["name"] is SingleMetadataItem { } action
                               ? action.Value
                               : null;

        // If action constraints are set then follow this block of code to process
        if (reportConfiguration.ActionConstraints.Any())
        {
            // If output action is not null 
            // and if action constraints contains the output action then 
            // continue execution
            if (string.IsNullOrEmpty(outputAction) || !reportConfiguration.ActionConstraints.Any(actionConstraint => actionConstraint.Value == outputAction))
            {
                // Return from this method, excluding this record
                return;
            }
        }

        // If lastactionuser constraints are set then follow this block of code to process
        if (reportConfiguration.LastActionUserConstraints.Any())
        {
            // if no last action, and the last user constraints are set, exclude this record
            if (lastAction is null)
                return;

            // Every constraint must pass: a failing one clears this flag and stops the loop, so
            // the constraints combine as AND. A constraint with an empty Value is skipped, and a
            // Type other than the three handled below is ignored, so it lets the record through.
            bool allowed = true;
            foreach (LastActionUserConstraint lastActionUserConstraint in reportConfiguration.LastActionUserConstraints)
            {
                if (!string.IsNullOrEmpty(lastActionUserConstraint.Value))
                {
                    string userValue = lastActionUserConstraint.Value;

                    // A value matching EmailRegex is swapped for the profile's IdentityId when a
                    // profile is found, so it can be compared with the stored user. With no
                    // profile, the email text itself is compared.
                    if (Regex.Match(userValue, EmailRegex).Success)
                    {
                        Account.IProfile? profile = await _profileService.GetSummaryFromEmail(userValue);
                        if (profile is not null)
                            userValue = profile.IdentityId;
                    }

                    if (lastActionUserConstraint.Type == "equals")
                    {
                        // Whole-string comparison that ignores case, so a value of ABC matches a
                        // user abc and keeps the record.
                        if (!string.Equals(userValue, lastAction.User, StringComparison.InvariantCultureIgnoreCase))
                        {
                            allowed = false;
                            break;
                        }
                    }
                    else if (lastActionUserConstraint.Type == "contains")
                    {
                        // A missing user fails a contains test. Otherwise this is a substring
                        // match that ignores case, so smith matches J.Smith.
                        if (lastAction.User is null || !lastAction.User.Contains(userValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            allowed = false;
                            break;
                        }

                    }
                    else if (lastActionUserConstraint.Type == "not equals")
                    {
                        // A null user never equals the non-empty value, so it passes a not equals
                        // constraint.
                        if (string.Equals(userValue, lastAction.User, StringComparison.InvariantCultureIgnoreCase))
                        {
                            allowed = false;
                            break;
                        }
                    }

                }
            }

            if (!allowed)
                return;
        }

        // LastModified is the latest of the finished processor times and note timestamps, falling
        // back to Added when there are none. For example, processors finished at 10:00 and a note
        // at 11:00 give 11:00. LatestNote is the newest note's message, or null when there are no
        // notes.
        reportLines.Add(new IndexingReportLine()
        {
            ItemId = item.Id,
            ItemStatus = item.Status,
            Name = item.File.Name,
            FileSize = item.File.Size,
            LastActionedDateTimeOffset = lastAction?.Timestamp.ToDateTimeOffset(),
            LastActionedBy = lastAction?.User,
            LastAction = outputAction,
            Created = item.Added, 
            LastModified = item.ProcesorsV2.Where(y => y.Finished.HasValue).Select(y => y.Finished!.Value)
                .Union(item.Notes.Select(y => y.Timestamp))
                .DefaultIfEmpty(item.Added).Max(),
            QueueId = item.Queue.Id,
            QueueName = queueName,
            QueueStatus = item.Queue.Status.ToString(),
            LatestNote = item.Notes.OrderByDescending(y => y.Timestamp).FirstOrDefault()?.Message,
            InQueueSince = item.InQueueSince,
            PageId = indexingPage is not null ? indexingPage.Id : default,
            PageName = pageName,
            MetaDataCollection = file.Metadata

        });

        // Add columns details from metadata keys to list of columns
        if (reportConfiguration.IncludeMetada)
            foreach (var metadata in file.Metadata)
            {
                // A column is added only once across all processed items, keyed by metadata Id,
                // and ids in IgnoredMetadataColumns never become columns.
                if (!metadataColumns.Any(md => md.Id == metadata.Id) && !IgnoredMetadataColumns.Contains(metadata.Id))
                {
                    // If not restrict metadata ids then add
                    // otherwise check the metadata ids has contain list
                    // this check required for performance and space issue
                    // due to containment of large number of metadata element
                    if (!reportConfiguration.RestrictFieldMetadataIds)
                    {
                        metadataColumns.Add(new()
                        {
                            Id = metadata.Id,
                            Value = metadata.Name
                        });
                    }
                    else if (reportConfiguration.MetadataIds.Contains(metadata.Id))
                    {
                        // With restriction on, only ids listed in MetadataIds become columns,
                        // while the report line still carries the file's full metadata either way.
                        metadataColumns.Add(new()
                        {
                            Id = metadata.Id,
                            Value = metadata.Name
                        });
                    }
                }
            }
    }
}
