namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// FixedAlignment is 0 and the default when unset.
    /// </summary>
    public enum TemplateAlignmentTypes
    {
        FixedAlignment,
        AlignmentByOcr,
        AlignmentByRegoPoints
    }
}
