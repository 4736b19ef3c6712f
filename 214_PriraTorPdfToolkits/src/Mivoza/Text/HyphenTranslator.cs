/*
 * Replaces every ASCII hyphen in a word's text with a minus sign.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text;
public class HyphenTranslator : IPdfWordTranslator
{
    public PdfWord Translate(PdfWord word) => word.Text.Contains("-") 
        ? word.CloneWithUpdatedText(word.Text.Replace('-', '−'))
        : word;
}
