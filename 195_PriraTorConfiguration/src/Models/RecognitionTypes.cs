namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NoRecognition is 0, the value an unset field holds.
    /// </summary>
    public enum RecognitionTypes
    {
        NoRecognition,
        BcrRecognition,
        OcrRecognition,
        IcrRecognition,
        OmrRecognition,
        MicrRecognition,
        DiscoveryRecognition,
        LineMarkRecognition,

        // Names used by callers in other files; an alias only where the name says the same member.
        Grid = 8,
        Omr = OmrRecognition,
    };
}
