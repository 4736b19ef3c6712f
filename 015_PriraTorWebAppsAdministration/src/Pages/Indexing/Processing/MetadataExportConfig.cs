/*
 * Settings for writing item metadata to a file: off by default, type "xml" by default, plus CSV
 * table rows. The implicit conversion returns null for a null config. It rebuilds each row in the
 * shared type and casts RowType through its integer value, so both enums must keep matching
 * numbers. The Cell lists are shared with the new rows, not copied.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing;

public class MetadataExportConfig
{
    public bool IncludeMetadata { get; set; } = false;
    public string MetadataFileName { get; set; }
    public string MetadataExportType { get; set; } = "xml";
    public List<CsvMetadataTableRow> CsvMetadataTableRows { get; set; } = new List<CsvMetadataTableRow>();

    // The same settings under the shared name that the indexing metadata outputs (056) take.
    public static implicit operator Shared.MetadataExportConfig(MetadataExportConfig config) => config == null ? null : new()
    {
        IncludeMetadata = config.IncludeMetadata,
        MetadataFileName = config.MetadataFileName,
        MetadataExportType = config.MetadataExportType,
        CsvMetadataTableRows = config.CsvMetadataTableRows?.Select(r => new Shared.CsvMetadataTableRow
        {
            RowType = (Shared.CsvMetadataTableRowType)(int)r.RowType,
            GridFieldId = r.GridFieldId,
            Cell = r.Cell
        }).ToList()
    };
}

/// <summary>
/// One CSV table row: RowType picks its kind, Cell holds its cell strings and GridFieldId names a
/// grid field.
/// </summary>
public class CsvMetadataTableRow
{
    public CsvMetadataTableRowType RowType { get; set; }
    public List<string> Cell { get; set; } = new List<string>();
    public string GridFieldId { get; set; }
}
