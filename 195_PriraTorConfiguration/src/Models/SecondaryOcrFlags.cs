namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// OcrFlagsNone is 0; the enum carries no Flags attribute.
    /// </summary>
    public enum SecondaryOcrFlags
    {
        OcrFlagsNone,
        ImproveConfOfLowConfChars,
        // Names Core (110) uses; new members.
        Off = OcrFlagsNone,
    }
}
