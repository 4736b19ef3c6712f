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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        EnableSecondaryOcr = 2,
        Enabled = 3,
        None = OcrFlagsNone,
    }
}
