/*
 * Keeps a list of distinct font descriptions so that descriptions with equal name, size, bold and
 * italic share one PdfFont instance. The TextState overload builds a description from Aspose's
 * text state and passes it to the PdfFont overload, which searches the list before adding.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Pdf.Text;

namespace PriraTor.Pdf.Toolkits.Aspose;

internal class FontCollection
{
    private static bool FontsAreEqual(PdfFont x, PdfFont y)
    {
        return x.Name == y.Name && x.Size == y.Size && x.Bold == y.Bold && x.Italic == y.Italic;
    }

    private readonly List<PdfFont> _fonts = new();

    public PdfFont GetOrAdd(global::Aspose.Pdf.Text.TextState text_state)
    {
        return GetOrAdd(new PdfFont()
        {
            Name = text_state.Font.FontName,
            Size = text_state.FontSize,
            Bold = (text_state.FontStyle & global::Aspose.Pdf.Text.FontStyles.Bold) == global::Aspose.Pdf.Text.FontStyles.Bold,
            Italic = (text_state.FontStyle & global::Aspose.Pdf.Text.FontStyles.Italic) == global::Aspose.Pdf.Text.FontStyles.Italic
        });
    }

    public PdfFont GetOrAdd(PdfFont font)
    {
        // Linear scan. On a match the stored instance is returned and the font passed in is not
        // stored, so the first description added for a combination wins.
        PdfFont match = _fonts.FirstOrDefault(f => FontsAreEqual(f, font));

        if (match != null)
            return match;

        _fonts.Add(font);

        return font;
    }
}
