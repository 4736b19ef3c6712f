/*
 * Splits 200 repeated words by a 200 by 50 box and checks that the part split off reports one
 * paragraph, with a height above 0 and at most 50.
 */
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Pdf.Tests.MivozaPdf;

public class PdfFormattedContentTests
{
    [Fact]
    public void The_part_split_off_by_a_box_reports_its_paragraph_heights()
    {
        var content = new PdfFormattedContent(string.Join(" ", Enumerable.Repeat("word", 200)));

        PdfFormattedContent part = content.SplitByBox(200, 50);

        double[] heights = part.ParagraphHeights;
        Assert.Single(heights);
        Assert.True(heights[0] > 0 && heights[0] <= 50);
    }
}
