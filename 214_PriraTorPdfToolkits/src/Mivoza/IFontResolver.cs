namespace PriraTor.Pdf.Toolkits.Mivoza
{
    /// <summary>
    /// Maps a toolkit font description to an Mivoza font; the text writer treats a null result as
    /// an error.
    /// </summary>
    internal interface IFontResolver
    {
        global::Mivoza.Pdf.Graphics.PdfFont Resolve(PriraTor.Pdf.Text.PdfFont find_font);
    }
}
