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
    }
}
