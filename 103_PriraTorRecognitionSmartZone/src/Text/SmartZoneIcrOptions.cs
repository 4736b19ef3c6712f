/*
 * Per-call settings that SmartZoneIcr copies onto the engine reader before each analysis. The
 * properties are init-only, and LanguageName is required.
 */
using System.Drawing;

namespace PriraTor.Recognition.SmartZone.Text;

public class SmartZoneIcrOptions
{
    public bool SplitMergedCharacters { get; init; }

    public bool SplitOverlappingCharacters { get; init; }

    public bool MultipleTextLines { get; init; }

    public bool DetectSpaces { get; init; }

    public int MinimumTextLineHeight { get; init; } = 8;

    public SmartZoneCharacterFilters CharacterFilters { get; init; }

    /// <summary>
    /// Used only when CharacterFilters includes Custom and this value is non-empty.
    /// </summary>
    public string? CustomFilterCharacters { get; init; }

    public required string LanguageName { get; init; }

    public SmartZoneFieldTypes RecognitionFieldType { get; init; }

    public string? RecognitionFieldRegularExpression { get; init; }

    public Rectangle SearchArea { get; init; }
}
