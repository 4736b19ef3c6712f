/*
 * Helpers for building report rows. processReportLine turns one indexed item into a ReportLine and
 * appends it to a list the caller owns. It copies the item's fields, sorts the processors by
 * OrderIndex, looks up the type name, keeps the item's metadata in column order, converts note
 * dates, and fills the last-actioned fields from history. processMetadataLines then turns each
 * line's metadata into string pairs keyed by the sheet's metadata columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public partial class GenerateReportHandler : IRequestHandler<GenerateReportRequest, ReportSheet>
    {
        /// <summary>
        /// Each access builds a new list, so any change a caller makes to it is not kept.
        /// </summary>
        private List<string> IgnoredMetadataColumns => new List<string> { "reject.comments", "moveFileField", "preprocessing.stages" };
        private List<string> OutputActionHistoryTypes => new List<string> {"PriraTor.WebApps.Indexing.Action"};

        /// <summary>
        /// Each line gets one pair per sheet column, in column order. A column with no matching
        /// metadata gets an empty value, so later cells stay aligned.
        /// </summary>
        private void processMetadataLines(ReportSheet reportSheet, List<ReportLine> reportLines)
        {
            foreach (var line in reportLines)
            {
                var metadataPairList = new List<MetadataPair>();
                foreach (var mdColumn in reportSheet.MetadataColumns)
                {
                    var metadata = line.MetaDataCollection.FirstOrDefault(md => md.Id == mdColumn.Id);
                    if (metadata != null)
                    {
                        // A collection becomes one pipe-joined string. For example, object items
                        // holding "a" and "b", followed by a single item "c", give "a|b|c". A null
                        // value becomes an empty string.
                        var md = metadata switch
                        {
                            SingleMetadataItem smmd => new MetadataPair()
                            {
                                Id = smmd.Id,
                                Value = smmd.Value != null ? smmd.Value : ""
                            },
                            CollectionMetadataItem cmmd => new()
                            {
                                Id = cmmd.Id,
                                Value = string.Join("|", cmmd.ToList().SelectMany(m => m switch
                                    {
                                        ObjectMetadataItem omd => omd.ToList().Select(o => o switch
                                        {
                                            SingleMetadataItem smd => (string?)(smd.Value != null ? smd.Value : "")
                                        }).ToList(),
                                        SingleMetadataItem smd => new List<string?> { (string?)(smd.Value != null ? smd.Value : "") },
                                        _ => new List<string?>()
                                    }))
                            },
                            _ => null
                        };

                        // Metadata that is neither a single nor a collection item gives no pair,
                        // so that column is left out of this line.
                        if (md != null)
                            metadataPairList.Add(md);
                    }
                    else
                        metadataPairList.Add(new MetadataPair() { Id = mdColumn.Id, Value = "" });
                }
                
                line.LineMetadata = metadataPairList.ToArray();
            }
        }

        /// <summary>
        /// Both First calls throw when the item's type is not in types, or when the item has no
        /// metadata for one of the columns.
        /// </summary>
        private async Task processReportLine(
            ItemDto item,
            ReportConfiguration reportConfiguration,
            List<ReportLine> reportLines,
            List<IQueueType> types,
            List<MetadataPair> metadataColumns)
        {
            var line = new ReportLine()
            {
                FileId = item.FileId,
                Created = item.Created,
                CreatedBy = item.CreatedBy,
                DataId = item.DataId,
                FileStatus = item.FileStatus,
                Name = item.Name,
                Pages = item.Pages,
                Processors = item.Processors.OrderBy(p => p.OrderIndex).ToArray(),
                Type = item.Type,
                TypeName = types.First(t => item.Type == t.Id).Name,
                LastProcessor = item.Processors.LastOrDefault(),
                MetaDataCollection = metadataColumns.Select(mdCol => item.MetaDataCollection.First(md => md.Id == mdCol.Id)).ToArray(),
                LineMetadata = new MetadataPair[] { }
            };

            // The three note groups are converted one after another, each awaited before the next
            // starts.
            line.Notes = new();
            line.Notes.Processors = await ConvertDatesToManifesTimeZone(item.Notes.Processors);
            line.Notes.Type = await ConvertDatesToManifesTimeZone(item.Notes.Type);
            line.Notes.Item = await ConvertDatesToManifesTimeZone(item.Notes.Item);

            // Only the first matching event in the item's history order counts. Its Data is read
            // as an action id. LastActionedBy is set only when the constraints list actions and
            // one of them has that id.
            if (item.HistoryEvents.Any(h => OutputActionHistoryTypes.Contains(h.Type)))
            {
                var outputEvent = item.HistoryEvents.First(h => OutputActionHistoryTypes.Contains(h.Type));
                var outputAction = (string)outputEvent.Data;
                line.LastActionedAt = outputEvent.Timestamp.ToDateTimeOffset();

                if (reportConfiguration.Constraints.Actions != null)
                {
                    var action = reportConfiguration.Constraints.Actions.FirstOrDefault(y => y.Id == outputAction);
                    if (action != null)
                        line.LastActionedBy = action.Description;
                }
            }

            reportLines.Add(line);
        }

        /// <summary>
        /// For example, an offset of -1 on 15 March gives 1 February at midnight, with an
        /// unspecified DateTimeKind.
        /// </summary>
        private static DateTime getStartOfMonthDateTime(int monthOffset = 0)
        {
            var date = DateTime.UtcNow.AddMonths(monthOffset);
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// Returns the first indexing page whose queue types include typeId, or null when no page
        /// has it.
        /// </summary>
        private IIndexingPage pageForType(Guid typeId)
        {
            var pages = _pageManagement.GetPages().OfType<IIndexingPage>();
            return pages.FirstOrDefault(page => page.QueueTypes.Any(t => t.Id == typeId));
        }
    }
}
