namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Implicit numbering; new members belong at the end to keep values.
    /// </summary>
    public enum RenderTypes
    {
        AdobePdf,
        Email,
        MicrosoftWord,
        MicrosoftExcel,
        MicrosoftPowerPoint,
        ImageRenderType,
        CadDrawingRenderType,
        CustomRenderType,
        ZipRenderType
    }
}
