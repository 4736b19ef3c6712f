using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Graphics.FormattedContent;

/// <summary>
/// Represents a collection of formatted paragraphs.
/// </summary>
public class PdfFormattedParagraphCollection : Collection<PdfFormattedParagraph>
{
    /// <summary>
    /// Initializes a new instance of the PdfFormattedParagraphCollection class.
    /// </summary>
    internal PdfFormattedParagraphCollection()
    {
    }

    /// <summary>
    /// Adds a formatted paragraph of text paragraph to the collection.
    /// </summary>
    /// <param name="content">The content of formatted paragraph.</param>
    /// <returns>The added paragraph.</returns>
    public PdfFormattedParagraph Add(string content)
    {
        // Null text is rejected; an empty string is accepted and gives an empty paragraph.
        if (content == null)
        {
            throw new ArgumentNullException(nameof(content));
        }
        PdfFormattedParagraph addedParagraph = new PdfFormattedParagraph(content);
        base.Add(addedParagraph);
        return addedParagraph;
    }

    /// <summary>
    /// Adds paragraph constructed of specified blocks to the collection.
    /// </summary>
    /// <param name="blocks">The blocks of formatted paragraph.</param>
    /// <returns>The added paragraph.</returns>
    public PdfFormattedParagraph Add(params PdfFormattedBlock[] blocks)
    {
        if (blocks == null)
        {
            throw new ArgumentNullException("blocks");
        }
        PdfFormattedParagraph addedParagraph = new PdfFormattedParagraph(blocks);
        base.Add(addedParagraph);
        return addedParagraph;
    }
}
