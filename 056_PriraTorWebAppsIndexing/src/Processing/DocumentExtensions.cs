// Written for the build: a PDF page's text layer as the stages that search it (Azure OpenAI, identify
// info) read it: the words joined by single spaces, each with its character range in that text.
using Aspose.Pdf;
using Aspose.Pdf.Text;

namespace PriraTor.WebApps.Indexing.Processing;

/// <summary>A fragment of a page's text and its range [Start, End) in the page text.</summary>
public class TextFragmentPosition
{
    public TextFragmentPosition(TextFragment fragment, int start)
    {
        Fragment = fragment;
        Start = start;
        End = start + (fragment.Text?.Length ?? 0);
    }

    public TextFragment Fragment { get; }
    public int Start { get; }
    public int End { get; }
}

public static class DocumentExtensions
{
    public static (List<TextFragmentPosition> Fragments, string Text) GetDocumentText(this Page page)
    {
        var absorber = new TextFragmentAbsorber();
        page.Accept(absorber);
        var fragments = new List<TextFragmentPosition>();
        var text = new System.Text.StringBuilder();
        foreach (TextFragment fragment in absorber.TextFragments)
        {
            if (text.Length > 0)
                text.Append(' ');
            fragments.Add(new TextFragmentPosition(fragment, text.Length));
            text.Append(fragment.Text);
        }

        return (fragments, text.ToString());
    }
}
