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
        ZipRenderType,
        // Names Core (110) uses; new members.
        Cad = 9,
        CommandLine = 10,
        Excel = 11,
        Pdf = 12,
        Powerpoint = 13,
        Tiff = 14,
        Word = 15,
        Zip = 16,
    }
}
