/*
 * Carries one field's result. Name, index, page, value and error details must be supplied at
 * creation. The recognition, fill, mark and grid-line data are optional and stay null unless set.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.Kfi.Contracts;

public sealed class KfiFieldOutputData
{
    public required string Name { get; init; }
    public required int Index { get; init; }
    public required int PageNumber { get; init; }
    /// <summary>
    /// Unlike the init-only required members, this and the properties below can be set after
    /// construction.
    /// </summary>
    public KfiZoneBounds? RecognitionBounds { get; set; }
    public decimal? RecognitionConfidence { get; set; }
    public decimal? FillPercentage { get; set; }
    /// <summary>
    /// Because it is nullable, null means the value was not reported, which is distinct from false.
    /// </summary>
    public bool? HasQuestionableFill { get; set; }
    public OmrStatus? OmrStatus { get; set; }
    public required string Value { get; init; }
    public IReadOnlyList<KfiGridLineOutputData>? GridLines { get; set; }
    public required bool HasError { get; init; }
    public required IReadOnlyList<string> ErrorMessages { get; init; }
}
