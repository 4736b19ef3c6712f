namespace PriraTor.Core.LineItems;

/// <summary>
/// Output row data used for type validation, error reporting, and column/row totalling
/// </summary>
internal record GridOutputRowInfo
{
    public required TableRowIndex RowIndex { get; init; }

    public required GridProcessingRow Row { get; init; }

    public required int PageNumber { get; init; }

    public required IReadOnlyList<GridOutputCellInfo> Cells { get; init; }
}
