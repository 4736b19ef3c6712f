namespace PriraTor.Core.LineItems;

// Output cell data used for type validation, error reporting, and column/row totalling
internal record GridOutputCellInfo
{
    public required TableColumnIndex ColumnIndex { get; init; }

    public required GridProcessingColumn Column { get; init; }

    public required GridProcessingCell Cell { get; init; }

    public required String OutputValue { get; init; }

    public decimal? RecognitionConfidence { get; init; }
}
