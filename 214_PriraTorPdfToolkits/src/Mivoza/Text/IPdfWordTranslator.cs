/*
 * Declares one step that maps a word to a possibly changed word.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    public interface IPdfWordTranslator
    {
        PdfWord Translate(PdfWord word);
    }
}
