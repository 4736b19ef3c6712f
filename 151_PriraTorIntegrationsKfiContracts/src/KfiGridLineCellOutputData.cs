namespace PriraTor.Integrations.Kfi.Contracts;

/// <summary>
/// One cell of a table line. Name, Index, PageNumber and Value must be given at construction; the
/// recognition bounds and confidence may stay null.
/// </summary>
public sealed class KfiGridLineCellOutputData
{
    public required string Name { get; init; }
    public required int Index { get; init; }
    public required int PageNumber { get; init; }
    public KfiZoneBounds? RecognitionBounds { get; set; }
    public decimal? RecognitionConfidence { get; set; }
    public required string Value { get; init; }
}
