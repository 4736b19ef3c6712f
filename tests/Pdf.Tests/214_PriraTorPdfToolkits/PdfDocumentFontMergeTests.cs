/*
 * Checks that merging duplicate embedded fonts leaves fewer font descriptors and keeps the text.
 * PDFsharp makes a one-page file with its own embedded font copy. The document class opens it and
 * appends the same file's page again, so the font is embedded twice. PdfPig, independent of the
 * document class, counts FontDescriptor dictionaries in the saved bytes before and after
 * MergeDuplicateEmbeddedFonts. The merged file is then reopened and the word is read from both
 * pages.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;

namespace Pdf.Tests.PdfToolkits;

public class PdfDocumentFontMergeTests
{
    private sealed class TempPaths : ITempFilePathGenerator
    {
        /// <summary>
        /// Each call returns a new random name in the system temp folder, ending in the given
        /// extension.
        /// </summary>
        public string Generate(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }

    private static byte[] Save(PdfDocument document)
    {
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    // PDFsharp takes the machine's DejaVu Sans (the 214 toolkit embeds through GDI+, which does not run here).
    private sealed class DejaVuResolver : PdfSharp.Fonts.IFontResolver
    {
        /// <summary>
        /// Every family, bold or italic, resolves to one face, and GetFont returns that face's
        /// bytes from a fixed path on the machine.
        /// </summary>
        public PdfSharp.Fonts.FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new("DejaVuSans");
        public byte[] GetFont(string faceName) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
    }

    static PdfDocumentFontMergeTests()
    {
        // The font resolver setting is process-wide, and ??= keeps any resolver already installed.
        PdfSharp.Fonts.GlobalFontSettings.FontResolver ??= new DejaVuResolver();
    }

    // A one-page PDF with its own embedded copy of the font, as another program makes it.
    private static byte[] CreateEmbedded(string text)
    {
        using var document = new PdfSharp.Pdf.PdfDocument();
        var page = document.AddPage();
        using (var graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
            graphics.DrawString(text, new PdfSharp.Drawing.XFont("DejaVu Sans", 24), PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XPoint(72, 144));
        using var output = new MemoryStream();
        document.Save(output);
        return output.ToArray();
    }

    // Embedded font programs of the saved file, counted by an independent reader.
    private static int CountFontFiles(byte[] pdf)
    {
        using var reader = UglyToad.PdfPig.PdfDocument.Open(pdf);
        int count = 0;
        // Walks every object listed in the cross-reference table and counts the dictionaries whose
        // /Type is FontDescriptor.
        foreach (var reference in reader.Structure.CrossReferenceTable.ObjectOffsets.Keys)
        {
            if (reader.Structure.GetObject(reference).Data is UglyToad.PdfPig.Tokens.DictionaryToken dictionary
                && dictionary.TryGet(UglyToad.PdfPig.Tokens.NameToken.Type, out UglyToad.PdfPig.Tokens.NameToken type)
                && type.Data == "FontDescriptor")
                count++;
        }
        return count;
    }

    [Fact]
    public void Fonts_duplicated_by_appending_a_file_again_are_merged_and_the_text_stays()
    {
        byte[] source = CreateEmbedded("Alpha");
        var document = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(source), new TempPaths());
        // Appends page index 0, count 1, from the same bytes, giving two pages that each carry a
        // copy of the font.
        document.AppendPages(new MemoryStream(source), 0, 1);
        // The count is taken from freshly saved bytes, so it reflects what would actually be
        // written.
        int before = CountFontFiles(Save(document));

        document.MergeDuplicateEmbeddedFonts();
        byte[] merged = Save(document);

        Assert.True(CountFontFiles(merged) < before, $"{CountFontFiles(merged)} font descriptors after merging, {before} before");
        var reopened = PdfDocument.FromStream(NullLogger.Instance, new MemoryStream(merged), new TempPaths());
        // The merge must leave both the original and the appended page readable.
        Assert.Contains("Alpha", reopened.Pages[0].ExtractText().Select(w => w.Text));
        Assert.Contains("Alpha", reopened.Pages[1].ExtractText().Select(w => w.Text));
    }
}
