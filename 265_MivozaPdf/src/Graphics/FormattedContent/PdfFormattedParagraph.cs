using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.FormattedContent;

/// <summary>
/// Defines a text paragraph with style properties. Paragraph is constructed of formatted blocks and provides a set of properties
/// that describe paragraph style, span, indentation,alignment and spacing.
/// </summary>
public class PdfFormattedParagraph
{
    #region fields

    private PdfFormattedBlockCollection _blocks;
    private PdfStringHorizontalAlign _horizontalAlign;
    private PdfFormattedParagraphLineSpacing _lineSpacingMode;
    private double _lineSpacing;
    private double _spacingBefore;
    private double _spacingAfter;
    private double _firstLineIndent;
    private double _leftIndentation;
    private double _rightIndentation;
    private PdfFormattedBlock _bullet;
    private Mivoza.Pdf.LogicalStructure.PdfStructureElement _structureElement;
    private PdfBrush _backgroundColor;
    private double _backgroundBaselineOffset;

    #endregion fields

    #region constructors

    /// <summary>
    /// Initializes a new instance of the formatted paraghraph.
    /// </summary>
    public PdfFormattedParagraph()
    {
        _blocks = new PdfFormattedBlockCollection();
        _horizontalAlign = PdfStringHorizontalAlign.Left;
        _lineSpacingMode = PdfFormattedParagraphLineSpacing.Single;
    }

    /// <summary>
    /// Initializes a new instance of the formatted paragraph with specified content.
    /// </summary>
    /// <param name="text">The content of formatted paragraph.</param>
    public PdfFormattedParagraph(string text) : this()
    {
        _blocks.Add(new PdfFormattedTextBlock(text));
    }

    /// <summary>
    /// Initializes a new instance of the formatted paragraph with specified content.
    /// </summary>
    /// <param name="text">The content of formatted paragraph.</param>
    /// <param name="font">The font to use to format the text.</param>
    public PdfFormattedParagraph(string text, PdfFont font) : this()
    {
        _blocks.Add(new PdfFormattedTextBlock(text, font));
    }

    /// <summary>
    /// Initializes a new instance of the formatted paragraph with specified content.
    /// </summary>
    /// <param name="blocks">The blocks of formatted paragraph.</param>
    /// <exception cref="ArgumentNullException">Blocks is null.</exception>
    public PdfFormattedParagraph(params PdfFormattedBlock[] blocks) : this()
    {
        if (blocks == null)
        {
            throw new ArgumentNullException("blocks");
        }
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] != null)
            {
                _blocks.Add(blocks[i]);
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the formatted paragraph.
    /// </summary>
    /// <param name="source">Source formatted paragraph to copy objects from.</param>
    /// <exception cref="ArgumentNullException">Source is null.</exception>
    public PdfFormattedParagraph(PdfFormattedParagraph source) : this()
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }

        _horizontalAlign = source._horizontalAlign;
        _lineSpacingMode = source._lineSpacingMode;
        _lineSpacing = source._lineSpacing;
        _spacingBefore = source._spacingBefore;
        _spacingAfter = source._spacingAfter;
        _firstLineIndent = source._firstLineIndent;
        _leftIndentation = source._leftIndentation;
        _rightIndentation = source._rightIndentation;
        // The bullet is shared with the source rather than copied, and the blocks are shared as
        // well; the structure element and background are not carried over.
        _bullet = source._bullet;

        for (int i = 0; i < source.Blocks.Count; i++)
        {
            if (source.Blocks[i] != null)
            {
                _blocks.Add(source.Blocks[i]);
            }
        }
    }

    #endregion constructors

    #region properties

    /// <summary>
    /// Gets blocks.
    /// </summary>
    public PdfFormattedBlockCollection Blocks
    {
        get
        {
            return _blocks;
        }
    }

    #region horizontal align

    /// <summary>
    /// Horizontal alignment of paragraph.
    /// </summary>
    public PdfStringHorizontalAlign HorizontalAlign
    {
        get
        {
            return _horizontalAlign;
        }
        set
        {
            _horizontalAlign = value;
        }
    }
    #endregion horizontal align

    #region line spacing


    /// <summary>
    /// Determines how lines in paragraph are spaced.
    /// </summary>
    public PdfFormattedParagraphLineSpacing LineSpacingMode
    {
        get
        {
            return _lineSpacingMode;
        }
        set
        {
            _lineSpacingMode = value;
        }
    }

    /// <summary>
    /// Line spacing in paragraph, may have different meanings based on the line spacing mode.
    /// </summary>
    public double LineSpacing
    {
        get
        {
            return _lineSpacing;
        }
        set
        {
            _lineSpacing = value;
        }
    }

    #endregion line spacing

    #region paragraph spacing

    /// <summary>
    /// Gets or sets the distance between current and previous paragraph.
    /// </summary>
    public double SpacingBefore
    {
        get
        {
            return _spacingBefore;
        }
        set
        {
            _spacingBefore = value;
        }
    }

    /// <summary>
    /// Gets or sets the distance between current and next paragraph.
    /// </summary>
    public double SpacingAfter
    {
        get
        {
            return _spacingAfter;
        }
        set
        {
            _spacingAfter = value;
        }
    }

    #endregion paragraph spacing

    #region indentation

    /// <summary>
    /// First line indentation of paragraph.
    /// </summary>
    public double FirstLineIndent
    {
        get
        {
            return _firstLineIndent;
        }
        set
        {
            _firstLineIndent = value;
        }
    }

    /// <summary>
    /// Left side indentation of paragraph.
    /// </summary>
    public double LeftIndentation
    {
        get
        {
            return _leftIndentation;
        }
        set
        {
            _leftIndentation = value;
        }
    }

    /// <summary>
    /// Right side indentation of paragraph.
    /// </summary>
    public double RightIndentation
    {
        get
        {
            return _rightIndentation;
        }
        set
        {
            _rightIndentation = value;
        }
    }

    /// <summary>
    /// Gets or sets the Bullet block.
    /// </summary>
    public PdfFormattedBlock Bullet
    {
        get
        {
            return _bullet;
        }
        set
        {
            // Clearing the flag before assigning, then setting it on the stored bullet, leaves
            // ConnectProcess set on whichever block is now the bullet.
            if (value != null)
            {
                value.ConnectProcess = false;
            }
            _bullet = value;
            if (_bullet != null)
            {
                _bullet.ConnectProcess = true;
            }
        }
    }

    #endregion indentation

    #region structure element

    /// <summary>
    /// Represents a container structure element in a document's logical structure whose immediate content items are other structure elements as opposed to
    /// content items belonging directly to the structure element itself.
    /// </summary>
    public Mivoza.Pdf.LogicalStructure.PdfStructureElement StructureElement
    {
        get
        {
            return _structureElement;
        }
        set
        {
            _structureElement = value;
        }
    }

    #endregion structure element

    #region background color

    /// <summary>
    /// Background color of paragraph.
    /// </summary>
    public PdfBrush BackgroundColor
    {
        get
        {
            return _backgroundColor;
        }
        set
        {
            _backgroundColor = value;
        }
    }

    /// <summary>
    /// Measures vertical distance of background area under the baseline.
    /// </summary>
    public double BackgroundBaselineOffset
    {
        get
        {
            return _backgroundBaselineOffset;
        }
        set
        {
            _backgroundBaselineOffset = value;
        }
    }

    #endregion background color

    #endregion properties

    #region runtime

    /// <summary>
    /// Returns a string that represents the current paragraph.
    /// </summary>
    /// <returns>A string that represents the current paragraph.</returns>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < _blocks.Count; i++)
        {
            var _ = stringBuilder.Append(_blocks[i].ToString());
        }
        return stringBuilder.ToString();
    }

    #endregion runtime

    #region internal methods

    /// <summary>
    /// Builds new pieces on every read. A block that does not begin with a blank is joined to the
    /// previous piece when that piece does not end with a blank, so a word split across styled
    /// blocks is never wrapped in the middle.
    /// </summary>
    internal List<DialogType> WrappedLines
    {
        get
        {
            List<DialogType> lines = new List<DialogType>();
            if (_blocks.Count > 0)
            {
                List<PdfFormattedTextBlock> processedBlocks;
                for (int i = 0; i < _blocks.Count; i++)
                {
                    // Every block is cast to a text block; a block of any other kind gives null
                    // here and throws.
                    processedBlocks = (_blocks[i] as PdfFormattedTextBlock).SplitWords();
                    if (processedBlocks.Count > 0)
                    {
                        int blockIndex = 0;
                        if (lines.Count > 0)
                        {
                            string previousText = lines[lines.Count - 1].TextBlocks[lines[lines.Count - 1].TextBlocks.Count - 1].Text;
                            bool endsWithBlank = previousText.EndsWith(" ") || previousText.EndsWith("\n");
                            string currentText = processedBlocks[0].Text;
                            bool startsWithBlank = currentText.StartsWith(" ") || currentText.StartsWith("\n") || currentText.StartsWith("\r");
                            if (!endsWithBlank && !startsWithBlank)
                            {
                                lines[lines.Count - 1].TextBlocks.Add(processedBlocks[0]);
                                blockIndex++;
                            }
                        }
                        while (blockIndex < processedBlocks.Count)
                        {
                            DialogType paragraphLine = new DialogType();
                            lines.Add(paragraphLine);
                            paragraphLine.TextBlocks.Add(processedBlocks[blockIndex]);
                            blockIndex++;
                        }
                    }
                }
            }
            return lines;
        }
    }

    internal bool NeedLayout
    {
        get
        {
            for (int i = 0; i < _blocks.Count; i++)
            {
                if (_blocks[i].Action != null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    #endregion
}
