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
        Cad = CadDrawingRenderType,
        CommandLine = 10,
        Excel = MicrosoftExcel,
        Pdf = AdobePdf,
        Powerpoint = MicrosoftPowerPoint,
        Tiff = 14,
        Word = MicrosoftWord,
        Zip = ZipRenderType,
    }
}
