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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CadDrawing = CadDrawingRenderType,
        Custom = CustomRenderType,
        Image = ImageRenderType,
        ImportCommandLine = 15,
        ImportEmail = Email,
        ImportExcelToPdf = MicrosoftExcel,
        ImportImageToImage = ImageRenderType,
        ImportPdfToPdf = AdobePdf,
        ImportPowerPointToPdf = MicrosoftPowerPoint,
        ImportToOtherFormat = 16,
        ImportWordToPdf = MicrosoftWord,
        ImportZip = ZipRenderType,
        ZipArchive = ZipRenderType,
    }
}
