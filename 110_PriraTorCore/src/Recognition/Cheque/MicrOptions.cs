// Written for the build (not shipped): the character-height limits of a MICR read, and its result
// (the text lines read and the lowest character confidence).
namespace PriraTor.Core.Recognition.Cheque;

public class MicrOptions
{
    public int MinimumCharacterHeight { get; init; }

    public int MaximumCharacterHeight { get; init; }
}

public struct MicrResult
{
    public string[] TextLines { get; set; }

    public int Confidence { get; set; }
}
