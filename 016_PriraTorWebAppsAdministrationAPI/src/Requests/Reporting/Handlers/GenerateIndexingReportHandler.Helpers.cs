/*
 * Flattens each report line's metadata into id/value pairs that follow the sheet's metadata column
 * order, and supplies helpers for month-start dates, fixed metadata-id and action-type lists, and
 * finding an indexing page by queue type. processMetadataLines rewrites LineMetadata on the lines
 * it is given, so it expects the sheet's MetadataColumns to be final before it runs.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Metadata;
using AReportLine = PriraTor.WebApps.Administration.API.Models.Reporting.IndexingReportLine;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Metadata.Values;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public partial class GenerateIndexingReportHandler:
    IRequestHandler<GenerateIndexingReportRequest, IndexingReportSheet>
{
    /// <summary>
    /// Every column is looked up on every line, so a line's pairs follow the column order rather
    /// than the order of its own MetaDataCollection.
    /// </summary>
    private void processMetadataLines(IndexingReportSheet reportSheet, List<AReportLine> reportLines)
    {
        foreach (var line in reportLines)
        {
            var metadataPairs = new List<MetadataPair>();
            // Add metadata associated with this line.
            foreach (var mdColumn in reportSheet.MetadataColumns)
            {
                // When several items share a column id, only the first is used.
                var metadata = line.MetaDataCollection
                    .FirstOrDefault(md => md.Id == mdColumn.Id);

                // If the file doesn't have this piece of metadata, assign empty string
                if (metadata is null)
                {
                    // A column the line lacks still gets an empty pair, which keeps that line
                    // aligned with the other lines.
                    metadataPairs.Add(new MetadataPair
                    {
                        Id = mdColumn.Id,
                        Value = "",
                    });
                    continue;
                }
                // An item that is neither a single nor a collection matches no case and adds no
                // pair, so that line gets fewer pairs than there are columns.
                switch(metadata)
                {
                    case SingleMetadataItem sgl:
                    {
                        var value = "";
                        // A null Value becomes an empty string, so the pair never holds null.
                        if (sgl.Value is { })
                        {
                            value = sgl.Value;
                        }
                        metadataPairs.Add(new MetadataPair
                        {
                            Id = sgl.Id,
                            Value = value
                        });
                        continue;
                    }
                    case CollectionMetadataItem mdc:
                    {
                        // A collection becomes one pipe-joined string: a single "a" then an object
                        // with children "b" and "c" gives "a|b|c", and an empty collection gives
                        // "".
                        var metadataItemValues = mdc.ToList();
                        var vals = new List<string>();
                        foreach (var mdItem in metadataItemValues)
                        {
                            switch (mdItem)
                            {
                                // An object item adds each child's value in order, and an object
                                // with no children adds nothing.
                                case ObjectMetadataItem objItem:
                                {
                                    foreach (var objVal in objItem.ToList())
                                    {
                                        var sgl = objVal as SingleMetadataItem;
                                        var value = "";
                                        if (sgl.Value is { })
                                        {
                                            value = sgl.Value;
                                        }
                                        vals.Add(value);
                                    }
                                    continue;
                                }
                                case SingleMetadataItem sgl:
                                {
                                    var value = "";
                                    if (sgl.Value is { })
                                    {
                                        value = sgl.Value;
                                    }
                                    vals.Add(value);
                                    continue;
                                }
                            }
                            
                        }
                        metadataPairs.Add(new MetadataPair
                        {
                            Id = mdc.Id,
                            Value = string.Join("|", vals)
                        });
                        continue;
                    }
                }

            }

            // The old LineMetadata is replaced, not merged.
            line.LineMetadata = metadataPairs.ToArray();
        }
    }

    /// <summary>
    /// Returns a DateTime object equal to the begining of the month *offset* from the *monthOffset* parameter.
    /// </summary>
    private static DateTime getStartOfMonthDateTime(int monthOffset = 0)
    {
        // An offset of -1 gives midnight on the first day of the previous UTC month. The result's
        // Kind is Unspecified, not Utc.
        var d = DateTime.UtcNow.AddMonths(monthOffset);
        return new DateTime(d.Year, d.Month, 1);
    }
    
    /// <summary>
    /// Each access builds a new list, so changes to one copy are gone on the next read.
    /// </summary>
    private List<string> IgnoredMetadataColumns => new()
    {
        "reject.comments",
        "moveFileField",
        "preprocessing.stages"
    };
    
    private List<string> OutputActionHistoryTypes => new()
    {
        "PriraTor.WebApps.Indexing.Action",
    };

    /// <summary>
    /// Pages are checked in the order GetPages returns them, and the first whose queue types
    /// include the id wins; null when none match.
    /// </summary>
    private IIndexingPage? pageForType(Guid typeId) =>
        _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(page => page.QueueTypes.Any(t => t.Id == typeId));

}
