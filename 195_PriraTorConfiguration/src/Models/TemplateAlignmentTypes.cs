namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// FixedAlignment is 0 and the default when unset.
    /// </summary>
    public enum TemplateAlignmentTypes
    {
        FixedAlignment,
        AlignmentByOcr,
        AlignmentByRegoPoints,
        // Names Core (110) uses; new members.
        NoAlignment = 3,
        OcrBased = AlignmentByOcr,
        RegistrationPoints = AlignmentByRegoPoints,
        RegistrationPointsBased = AlignmentByRegoPoints,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = FixedAlignment,
        OCR = AlignmentByOcr,
        RegistrationMarkAlign = AlignmentByRegoPoints,
        UsePoints = 4,
        UseRegoPoints = AlignmentByRegoPoints,
    }
}
