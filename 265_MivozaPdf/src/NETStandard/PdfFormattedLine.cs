/*
 * One laid-out line of a formatted paragraph: its blocks, its parent paragraph, flags for where it
 * sits in that paragraph, and the width and horizontal offset that wrapping gives it. Height,
 * Ascent and Width are computed from the blocks on every read. MergeBlocks and TrimTrailingBlanks
 * tidy the blocks, and GetHorizontalOffset turns the parent's indentation, bullet and alignment
 * into a left position for the line.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;

namespace Mivoza.Pdf.NETStandard;

internal class PdfFormattedLine
{
    #region fields

    private PdfFormattedBlockCollection _blocks;
    private bool _endsWithLineBreak;
    private bool _isNewParagraph;
    private bool _isLastParagraphLine;
    /// <summary>
    /// Paragraph whose spacing, indentation, bullet and alignment apply to this line; a split can
    /// point it at a new continuation paragraph.
    /// </summary>
    private Graphics.FormattedContent.PdfFormattedParagraph _parent;
    private double _horizontalOffset;
    private double _maxWidth;

    #endregion fields

    #region constructors

    internal PdfFormattedLine()
    {
        _blocks = new PdfFormattedBlockCollection();
    }

    #endregion constructors

    #region properties

    internal PdfFormattedBlockCollection Blocks
    {
        get
        {
            return _blocks;
        }
    }

    internal double Height
    {
        get
        {
            double height = 0;
            for (int i = 0; i < _blocks.Count; i++)
            {
                // Line height is the largest LineSpacing among the blocks; an empty line has
                // height 0.
                height = Math.Max(height, _blocks[i].LineSpacing);
            }
            return height;
        }
    }

    internal double Ascent
    {
        get
        {
            double ascent = 0;
            int i = 0;
            while (i < _blocks.Count)
            {
                // Ascent takes the largest block Height instead.
                ascent = Math.Max(ascent, _blocks[i].Height);
                i++;
            }
            return ascent;
        }
    }

    internal double Width
    {
        get
        {
            double width = 0;
            int i = 0;
            while (i < _blocks.Count)
            {
                width += _blocks[i].Width;
                i++;
            }
            return width;
        }
    }

    internal bool EndsWithLineBreak
    {
        get
        {
            return _endsWithLineBreak;
        }
        set
        {
            _endsWithLineBreak = value;
        }
    }

    internal bool IsNewParagraph
    {
        get
        {
            return _isNewParagraph;
        }
        set
        {
            _isNewParagraph = value;
        }
    }

    internal bool IsLastParagraphLine
    {
        get
        {
            return _isLastParagraphLine;
        }
        set
        {
            _isLastParagraphLine = value;
        }
    }

    internal Graphics.FormattedContent.PdfFormattedParagraph Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            _parent = value;
        }
    }

    internal double HorizontalOffset
    {
        get
        {
            return _horizontalOffset;
        }
        set
        {
            _horizontalOffset = value;
        }
    }

    internal double MaxWidth
    {
        get
        {
            return _maxWidth;
        }
        set
        {
            _maxWidth = value;
        }
    }

    #endregion properties

    #region methods

    internal static double GetHorizontalOffset(PdfFormattedLine paragraphLine, double spaceLeftOnLine)
    {
        double left;
        // On a paragraph's first line the bullet is one of the blocks, so only the later lines are
        // shifted by its width.
        if (paragraphLine.Parent.Bullet == null || paragraphLine.IsNewParagraph)
        {
            left = 0;
        }
        else
        {
            left = paragraphLine.Parent.Bullet.Width;
        }
        // The first-line indent is not subtracted here, so centering and right alignment use the
        // same box on every line.
        double blocksWidth = spaceLeftOnLine - paragraphLine.Parent.LeftIndentation - paragraphLine.Parent.RightIndentation - left;
        double left1 = paragraphLine.Parent.LeftIndentation + left;
        if (paragraphLine.IsNewParagraph)
        {
            if (paragraphLine.Parent.FirstLineIndent >= 0)
            {
                left1 += paragraphLine.Parent.FirstLineIndent;
            }
        }
        if (!paragraphLine.IsNewParagraph)
        {
            if (paragraphLine.Parent.FirstLineIndent < 0)
            {
                // A negative FirstLineIndent gives a hanging indent: the first line stays in place
                // and the later lines move right by its size.
                left1 -= paragraphLine.Parent.FirstLineIndent;
            }
        }
        if (paragraphLine.Parent.HorizontalAlign == PdfStringHorizontalAlign.Center)
        {
            // Example: width 200, indentations 10 and 10, no bullet, and a 100-wide centered line
            // starts at 10 + (180 - 100) / 2 = 50.
            left1 += (blocksWidth - paragraphLine.Width) / 2;
        }
        else if (paragraphLine.Parent.HorizontalAlign == PdfStringHorizontalAlign.Right)
        {
            left1 = left1 + blocksWidth - paragraphLine.Width;
        }
        return left1;
    }

    internal void MergeBlocks()
    {
        int i = 0;
        int j = 1;
        while (true)
        {
            if (j >= _blocks.Count)
            {
                break;
            }
            // After a merge, j stays the same because RemoveAt shifts the next block into it; for
            // blocks A, B, C where only A and B merge, A absorbs B and is then compared with C.
            if (_blocks[i].CanMerge(_blocks[j]))
            {
                _blocks[i].Merge(_blocks[j]);
                _blocks.RemoveAt(j);
            }
            else
            {
                i++;
                j = i + 1;
            }
        }
    }

    internal void TrimTrailingBlanks()
    {
        // Walks back from the end, dropping blank text blocks and passing over non-text blocks,
        // and trims the first text block that has content; block 0 is never removed.
        for (int i = _blocks.Count - 1; i >= 0; i--)
        {
            PdfFormattedTextBlock textBlock = _blocks[i] as PdfFormattedTextBlock;
            if (textBlock != null)
            {
                string rtrim = textBlock.Text.TrimEnd(new char[] { ' ', '\r', '\n', '\t' });
                if (rtrim == "")
                {
                    if (i > 0)
                    {
                        _blocks.RemoveAt(i);
                    }
                    continue;
                }
                else
                {
                    textBlock.Text = rtrim;
                    break;
                }
            }
        }
    }

    #endregion methods
}
