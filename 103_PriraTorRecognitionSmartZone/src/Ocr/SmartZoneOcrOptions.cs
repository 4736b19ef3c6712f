/*
 * Holds the per-call settings that SmartZoneOcr copies onto the engine reader: segmentation
 * switches, character filters with optional custom characters, required language names, field type
 * with its regular expression, and the area to read.
 */
using PriraTor.Recognition.SmartZone.Text;
using System.Drawing;

namespace PriraTor.Recognition.SmartZone.Ocr
{
    public class SmartZoneOcrOptions
    {
        public bool MultipleTextLines { get; init; }
        public bool DetectSpaces { get; init; }
        public SmartZoneCharacterFilters CharacterFilters { get; init; }
        public string CustomFilterCharacters { get; init; }
        public required IReadOnlyList<string> LanguageNames { get; init; }
        public SmartZoneFieldTypes RecognitionFieldType { get; init; }
        public string RecognitionFieldRegularExpression { get; init; }
        public Rectangle Area { get; init; }
    }
}
