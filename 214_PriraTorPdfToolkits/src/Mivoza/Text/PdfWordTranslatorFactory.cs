/*
 * Chooses the word translators for an output format. Plain PDF gets the hyphen translator, then
 * the symbol translator; any other format gets only the symbol translator.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    public class PdfWordTranslatorFactory
    {
        public IPdfWordTranslator[] Create(PdfFormats format)
        {
            if (format == PdfFormats.Pdf)
            {
                return new IPdfWordTranslator[] { new HyphenTranslator(), new SymbolTranslator() };
            }

            return new IPdfWordTranslator[] { new SymbolTranslator() };
        }
    }
}
