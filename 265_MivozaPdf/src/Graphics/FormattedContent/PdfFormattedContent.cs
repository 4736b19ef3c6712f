/*
 * Holds a list of paragraphs and lays them out into lines for a given width, then measures those
 * lines and splits them to fill boxes such as pages. WrapLines turns each paragraph's word groups
 * into PdfFormattedLine objects, sizes and positions their blocks, and stores the result in
 * _linesMemo keyed by _expectedWidth. Wrap, SplitByBox, Height, ParagraphHeights and
 * GetFittedLines all read that memo. SplitByBox removes the lines that fit a height from the front
 * of the memo and hands them to a new instance, so repeated calls at the same width use up the
 * content box by box. ClearWordWrapState empties the memo and resets the width, so the next wrap
 * starts again from the paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.FormattedContent;

/// <summary>
/// Represents a object that defines a content that is formatted to be shown within a PDF page.
/// </summary>
public class PdfFormattedContent
{
    #region fields

    /// <summary>
    /// Source paragraphs; WrapLines reads them, and CleanUpParagraphs trims them to match the lines
    /// left after a split.
    /// </summary>
    private PdfFormattedParagraphCollection _paragraphs;
    private PdfStructureElement _structureElement;
    /// <summary>
    /// Lines from the last wrap, valid for _expectedWidth; SplitByBox removes lines from its front,
    /// so after a split it holds only what has not yet been handed out.
    /// </summary>
    private PdfFormattedLineCollection _linesMemo;
    /// <summary>
    /// Width that _linesMemo was built for; -1 means no wrap yet, which is what Height and
    /// ParagraphHeights test.
    /// </summary>
    private double _expectedWidth = -1;
    /// <summary>
    /// Set only on instances created by SplitByBox, whose lines come from another instance and
    /// whose paragraph list is empty.
    /// </summary>
    private bool _isSplitted = false;

    #endregion fields

    #region constructors

    /// <summary>
    /// Initializes a new instance of the PdfFormattedContent class.
    /// </summary>
    public PdfFormattedContent()
    {
        _paragraphs = new PdfFormattedParagraphCollection();
        _expectedWidth = -1;
    }

    /// <summary>
    /// Initializes a new instance of the PdfFormattedContent class.
    /// </summary>
    /// <param name="text">String content of formatted content.</param>
    /// <exception cref="ArgumentNullException">Text is null.</exception>
    public PdfFormattedContent(string text) : this()
    {
        if (text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        // The whole string becomes one paragraph with one text block; WrapLines later starts a new
        // line after any word group ending in "\n".
        _paragraphs.Add(new PdfFormattedParagraph(text));
    }

    /// <summary>
    /// Initializes a new instance of the PdfFormattedContent class.
    /// </summary>
    /// <param name="source">Source formatted content to copy objects from.</param>
    public PdfFormattedContent(PdfFormattedContent source)
    {
        // Each paragraph goes through its copy constructor; no wrap state comes across, so the
        // copy must be wrapped before its heights can be read.
        _paragraphs = new PdfFormattedParagraphCollection();
        for (int i = 0; i < source._paragraphs.Count; i++)
        {
            _paragraphs.Add(new PdfFormattedParagraph(source._paragraphs[i]));
        }
        _expectedWidth = -1;
    }

    #endregion constructors

    #region properties

    /// <summary>
    /// Gets the paragraphs.
    /// </summary>
    public PdfFormattedParagraphCollection Paragraphs
    {
        get
        {
            return _paragraphs;
        }
    }

    /// <summary>
    /// Represents a container structure element in a document's logical structure
    /// whose immediate content items are other structure elements as opposed to
    /// content items belonging directly to the structure element itself.
    /// </summary>
    public PdfStructureElement StructureElement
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

    /// <summary>
    /// Gets height of formatted content after Wrap method has been called.
    /// </summary>
    public double Height
    {
        get
        {
            // _expectedWidth stays -1 until WrapLines or SetWrapCollections sets it, so this check
            // keeps _linesMemo from being read before it exists.
            if (_expectedWidth < 0)
            {
                throw new InvalidOperationException("The Height property can be read after the Wrap method has been called with a specific width.");
            }
            // Sums each line's vertical advance by the same rules as GetFittedLines, and also
            // counts the SpacingAfter of each paragraph's last line. Example: two 12-point lines
            // of one paragraph in Multiple mode with LineSpacing 1.5, SpacingBefore 4 and
            // SpacingAfter 6 give 4 + 12 + 18 + 6 = 40.
            double height = 0;
            for (int i = 0; i < _linesMemo.Count; i++)
            {
                if (_linesMemo[i].IsNewParagraph)
                {
                    height += _linesMemo[i].Parent.SpacingBefore;
                }
                // The first line of the memo takes its own height even when it continues a
                // paragraph, as in a split part; line spacing applies only between lines.
                if (i == 0 || _linesMemo[i].IsNewParagraph)
                {
                    height += _linesMemo[i].Height;
                }
                else
                {
                    // A mode not listed here adds nothing for the line.
                    switch (_linesMemo[i].Parent.LineSpacingMode)
                    {
                        case PdfFormattedParagraphLineSpacing.Single:
                            height += _linesMemo[i].Height;
                            break;

                        case PdfFormattedParagraphLineSpacing.Exact:
                            height += _linesMemo[i].Parent.LineSpacing;
                            break;

                        case PdfFormattedParagraphLineSpacing.Multiple:
                            height += _linesMemo[i].Height * _linesMemo[i].Parent.LineSpacing;
                            break;
                    }
                }
                if (_linesMemo[i].IsLastParagraphLine)
                {
                    height += _linesMemo[i].Parent.SpacingAfter;
                }
            }
            return height;
        }
    }

    /// <summary>
    /// Gets array of paragraphs heights after Wrap method has been called.
    /// </summary>
    public double[] ParagraphHeights
    {
        get
        {
            if (_expectedWidth < 0)
            {
                throw new InvalidOperationException("The ParagraphHeights property can be read after the Wrap method has been called with a specific width.");
            }
            // This needs one slot per paragraph, and at least one per line that moves the index
            // forward (every new-paragraph line and line zero), since a split part holds lines
            // but no paragraphs.
            int slotCount = _linesMemo.Where((line, i) => line.IsNewParagraph || i == 0).Count();
            double[] paragraphHeights = new double[Math.Max(_paragraphs.Count, slotCount)];
            int paragraphIndex = -1;
            for (int i = 0; i < _linesMemo.Count; i++)
            {
                if (_linesMemo[i].IsNewParagraph || i == 0)
                {
                    paragraphIndex++;
                    paragraphHeights[paragraphIndex] += _linesMemo[i].Parent.SpacingBefore;
                }
                if (_linesMemo[i].IsNewParagraph || i == 0)
                {
                    paragraphHeights[paragraphIndex] += _linesMemo[i].Height;
                }
                else
                {
                    switch (_linesMemo[i].Parent.LineSpacingMode)
                    {
                        case PdfFormattedParagraphLineSpacing.Single:
                            paragraphHeights[paragraphIndex] += _linesMemo[i].Height;
                            break;

                        case PdfFormattedParagraphLineSpacing.Exact:
                            paragraphHeights[paragraphIndex] += _linesMemo[i].Parent.LineSpacing;
                            break;

                        case PdfFormattedParagraphLineSpacing.Multiple:
                            paragraphHeights[paragraphIndex] += _linesMemo[i].Height * _linesMemo[i].Parent.LineSpacing;
                            break;
                    }
                }
                if (_linesMemo[i].IsLastParagraphLine)
                {
                    paragraphHeights[paragraphIndex] += _linesMemo[i].Parent.SpacingAfter;
                }
            }
            return paragraphHeights;
        }
    }

    /// <summary>
    /// Returns the memo itself, so callers see later changes such as lines removed by SplitByBox.
    /// </summary>
    internal PdfFormattedLineCollection WrappedLines
    {
        get
        {
            return _linesMemo;
        }
    }

    internal double ExpectedWidth
    {
        get
        {
            return _expectedWidth;
        }
    }

    internal bool IsSplitted
    {
        get
        {
            return _isSplitted;
        }
    }

    #endregion properties

    #region methods

    /// <summary>
    /// Splits text into two parts, the first group of text lines that would
    /// fit into the specified boundaries (width and height), and the rest of text.
    /// </summary>
    /// <param name="width">Width to wrap the text.</param>
    /// <param name="height">Maximum height of first part being split.</param>
    /// <returns>The instance of formatted content with the fitted lines.</returns>
    public PdfFormattedContent SplitByBox(double width, double height)
    {
        // Leaves the paragraph list unchanged, so only the line memo records what was taken.
        return SplitByBox(width, height, false);
    }

    /// <summary>
    /// Split text into two parts, the first group of text lines that would
    /// fit into the specified boundaries (width and height), and the rest of text.
    /// </summary>
    /// <param name="width">Width to wrap the text.</param>
    /// <param name="height">Maximum height of first part being split.</param>
    /// <param name="updateParagraphs">Determines whether to update paragraphs.</param>
    /// <returns>The instance of formatted content with the fitted lines.</returns>
    public PdfFormattedContent SplitByBox(double width, double height, bool updateParagraphs)
    {
        // When width equals _expectedWidth, WrapLines returns the existing memo, so after an
        // earlier split this continues from the remaining lines instead of rewrapping from the
        // start.
        _linesMemo = WrapLines(width);

        if (_linesMemo.Count == 0)
        {
            // Happens when there are no paragraphs or when earlier splits at this width took every
            // line; callers get null rather than an empty part.
            return null;
        }

        PdfFormattedLineCollection partialLines = new PdfFormattedLineCollection();
        // Counts lines from the front of the memo whose running height fits; this may be zero, and
        // then the returned part has no lines.
        int lines = GetFittedLines(height);
        for (int i = 0; i < lines; i++)
        {
            // Always takes index 0, so lines move over in order and the memo keeps only the rest.
            partialLines.Add(_linesMemo[0]);
            _linesMemo.RemoveAt(0);
        }

        if (updateParagraphs)
        {
            // Makes the paragraph list begin at the remaining text, so a later ClearWordWrapState
            // and rewrap continues from there rather than from the beginning.
            CleanUpParagraphs();
        }

        // The part gets the fitted lines and this width as its memo but no paragraphs, so its
        // ToString is empty and rewrapping it at another width yields no lines.
        PdfFormattedContent formattedContent = new PdfFormattedContent();
        formattedContent.SetWrapCollections(partialLines, width);
        formattedContent._isSplitted = true;
        return formattedContent;
    }

    /// <summary>
    /// Wraps the text so that it that could fit into specified boundaries.
    /// </summary>
    /// <param name="width">Width to wrap the text.</param>
    public void Wrap(double width)
    {
        // A same-width call does nothing, which keeps the remainder left by SplitByBox instead of
        // rebuilding all lines.
        if (_expectedWidth == width)
        {
            return;
        }
        _linesMemo = WrapLines(width);
    }

    /// <summary>
    /// Clear word wrap state.
    /// Call this method to reset word wrap state in areas where text supposed to be split into multiple pages.
    /// </summary>
    public void ClearWordWrapState()
    {
        // Resetting the width makes the next WrapLines rebuild from the paragraphs even at the
        // same width.
        _expectedWidth = -1;
        if (_linesMemo != null)
        {
            // Clears the collection in place, so anyone holding it through WrappedLines sees it
            // empty too.
            _linesMemo.Clear();
        }
    }

    /// <summary>
    /// SplitByBox uses this to give a new part lines already wrapped at a width; because
    /// _expectedWidth then equals that width, later Wrap or WrapLines calls at the same width
    /// return these lines untouched.
    /// </summary>
    internal void SetWrapCollections(PdfFormattedLineCollection lines, double expectedWidth)
    {
        _linesMemo = lines;
        _expectedWidth = expectedWidth;
    }

    /// <summary>
    /// Runs after lines are removed from the front of the memo. It drops paragraphs whose lines are
    /// all gone and, if the first remaining line sits inside a paragraph, replaces that paragraph
    /// with a new one built from its remaining lines.
    /// </summary>
    private void CleanUpParagraphs()
    {
        if (_linesMemo.Count == 0)
        {
            // Every line was taken, so no paragraph has text left.
            _paragraphs.Clear();
            return;
        }
        while (_paragraphs.Count > 0)
        {
            // Reference comparison: paragraphs before the parent of the first remaining line have
            // no lines left.
            if (_paragraphs[0] == _linesMemo[0].Parent)
            {
                break;
            }
            _paragraphs.RemoveAt(0);
        }
        if (_linesMemo[0].IsNewParagraph)
        {
            // The remaining text starts at a paragraph boundary, so the existing paragraph can
            // stay as it is.
            return;
        }
        PdfFormattedParagraph newParagraph = new PdfFormattedParagraph();
        PdfFormattedParagraph oldParagraph = _linesMemo[0].Parent;
        // Only the consecutive lines still belonging to the split paragraph are moved; the loop
        // stops at the first line of the next paragraph.
        for (int i = 0; i < _linesMemo.Count; i++)
        {
            if (_linesMemo[i].Parent != oldParagraph)
            {
                break;
            }
            // Lines are given the new parent so that later height and offset computations use its
            // settings.
            _linesMemo[i].Parent = newParagraph;
            for (int j = 0; j < _linesMemo[i].Blocks.Count; j++)
            {
                // The line and the new paragraph share the same block objects, so the text edits
                // below also change the blocks in the memo.
                newParagraph.Blocks.Add(_linesMemo[i].Blocks[j]);
                PdfFormattedTextBlock textBlock = _linesMemo[i].Blocks[j] as PdfFormattedTextBlock;
                if (textBlock != null)
                {
                    // Wrapping trimmed the trailing blanks from each line, so a space is added
                    // back to keep words apart when the paragraph is wrapped again.
                    if (!textBlock.Text.EndsWith(" "))
                    {
                        textBlock.Text = textBlock.Text + " ";
                    }
                    if (j == _linesMemo[i].Blocks.Count - 1)
                    {
                        if (_linesMemo[i].EndsWithLineBreak)
                        {
                            // A line that ended with a line break gets "\r\n" on its last text
                            // block, so a later wrap breaks there again.
                            textBlock.Text = textBlock.Text + "\r\n";
                        }
                    }
                }
            }
        }
        // The new paragraph is a continuation: the first-line indent, bullet and spacing before
        // belong to the part already taken.
        newParagraph.FirstLineIndent = 0;
        newParagraph.Bullet = null;
        newParagraph.SpacingBefore = 0;
        newParagraph.LineSpacing = oldParagraph.LineSpacing;
        newParagraph.LineSpacingMode = oldParagraph.LineSpacingMode;
        newParagraph.SpacingAfter = oldParagraph.SpacingAfter;
        newParagraph.LeftIndentation = oldParagraph.LeftIndentation;
        newParagraph.RightIndentation = oldParagraph.RightIndentation;
        newParagraph.HorizontalAlign = oldParagraph.HorizontalAlign;
        newParagraph.StructureElement = oldParagraph.StructureElement;
        if (oldParagraph.Bullet != null)
        {
            // WrapLines sets the bullet's CurrentX to its width, so this moves the continued lines
            // to where the text sat beside the bullet.
            newParagraph.LeftIndentation += oldParagraph.Bullet.CurrentX;
        }
        if (_paragraphs.Count > 0)
        {
            // Removes the old split paragraph, which the loop above left at index 0.
            _paragraphs.RemoveAt(0);
        }
        _paragraphs.Insert(0, newParagraph);
    }

    internal PdfFormattedLineCollection WrapLines(double width)
    {
        // A width of 0 reuses the last wrap width, or a very large width when there was none, so
        // lines then break mostly at explicit line breaks.
        if (width == 0)
        {
            if (_expectedWidth > 0)
            {
                width = _expectedWidth;
            }
            else
            {
                width = 999999;
            }
        }
        // Returns the lines left from earlier wraps or splits at this width unchanged.
        if (_expectedWidth == width)
        {
            return _linesMemo;
        }
        _expectedWidth = width;
        int paragraphIndex = 0;
        double spaceLeftOnLine = width;
        double firstLineIndent = width;
        // The new collection replaces the memo before it is filled.
        PdfFormattedLineCollection lines = _linesMemo = new PdfFormattedLineCollection();
        bool prependParagraph = true;
        List<DialogType> paragraphWrappedLines;
        DialogType partialLine;
        PdfFormattedTextBlock newline;
        PdfFormattedTextBlock textBlock;
        bool newParagraph = false;
        for (paragraphIndex = 0; paragraphIndex < _paragraphs.Count; paragraphIndex++)
        {
            lines.Add(new PdfFormattedLine());
            lines[lines.Count - 1].Parent = _paragraphs[paragraphIndex];
            lines[lines.Count - 1].IsNewParagraph = true;
            // Usable line width is the width minus both indentations and the bullet width.
            // Example: width 200, indentations 10 and 20 and a 15-wide bullet give 155.
            spaceLeftOnLine = width - _paragraphs[paragraphIndex].LeftIndentation - _paragraphs[paragraphIndex].RightIndentation;
            if (_paragraphs[paragraphIndex].Bullet != null)
            {
                spaceLeftOnLine -= _paragraphs[paragraphIndex].Bullet.Width;
                lines[lines.Count - 1].Blocks.Add(_paragraphs[paragraphIndex].Bullet);
            }
            firstLineIndent = spaceLeftOnLine;
            if (_paragraphs[paragraphIndex].FirstLineIndent >= 0)
            {
                firstLineIndent -= _paragraphs[paragraphIndex].FirstLineIndent;
            }
            lines[lines.Count - 1].MaxWidth = firstLineIndent;
            prependParagraph = true;
            paragraphWrappedLines = _paragraphs[paragraphIndex].WrappedLines;
            if (paragraphWrappedLines.Count == 0)
            {
                // An empty paragraph still gets one line holding a single space, so it keeps its
                // height and spacing.
                lines[lines.Count - 1].Blocks.Add(new PdfFormattedTextBlock(" "));
                lines[lines.Count - 1].IsLastParagraphLine = true;
            }
            else
            {
                newParagraph = false;
                for (int lineIndex = 0; lineIndex < paragraphWrappedLines.Count; lineIndex++)
                {
                    partialLine = paragraphWrappedLines[lineIndex];
                    // A new line starts when the next word group is wider than the space still
                    // left, or when the previous group ended with "\n"; the first group always
                    // goes on the line already added, and a group wider than a whole line still
                    // gets a line of its own.
                    if ((partialLine.Width > firstLineIndent && lineIndex > 0) || newParagraph)
                    {
                        lines.Add(new PdfFormattedLine());
                        lines[lines.Count - 1].Parent = _paragraphs[paragraphIndex];
                        firstLineIndent = spaceLeftOnLine;
                        if (_paragraphs[paragraphIndex].FirstLineIndent < 0)
                        {
                            firstLineIndent += _paragraphs[paragraphIndex].FirstLineIndent;
                        }
                        lines[lines.Count - 1].MaxWidth = firstLineIndent;
                    }
                    newline = partialLine.TextBlocks[0];
                    textBlock = partialLine.TextBlocks[partialLine.TextBlocks.Count - 1];
                    // Records whether this group ends with a line break, which forces the next
                    // group onto a new line.
                    newParagraph = textBlock.Text.EndsWith("\n");
                    if (lineIndex == paragraphWrappedLines.Count - 1)
                    {
                        // Blanks and line breaks are stripped from the end of the paragraph's last
                        // group only, and leading ones from its first group only.
                        textBlock.Text = textBlock.Text.TrimEnd(new char[] { '\r', '\n', ' ', '\t' });
                    }
                    if (prependParagraph)
                    {
                        newline.Text = newline.Text.TrimStart(new char[] { '\r', '\n', ' ', '\t' });
                    }
                    // Tracks the space left on the current line; it is reset to the full line
                    // width each time a new line starts.
                    firstLineIndent -= partialLine.Width;
                    prependParagraph = false;
                    PdfFormattedLine paragraphLine = lines[lines.Count - 1];
                    paragraphLine.Parent = _paragraphs[paragraphIndex];
                    for (int blockIndex = 0; blockIndex < partialLine.TextBlocks.Count; blockIndex++)
                    {
                        paragraphLine.Blocks.Add(partialLine.TextBlocks[blockIndex]);
                    }
                    // Ends up matching the last group placed on the line.
                    paragraphLine.EndsWithLineBreak = newParagraph;
                }
                lines[lines.Count - 1].IsLastParagraphLine = true;
            }
        }

        // Second pass: with all lines built, each line's blocks are merged, trimmed and given
        // positions.
        PdfFormattedBlockCollection prevLineBlocks = null;
        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            lines[lineIndex].MergeBlocks();
            lines[lineIndex].TrimTrailingBlanks();
            // Passes the full width, since GetHorizontalOffset subtracts the indentations itself.
            lines[lineIndex].HorizontalOffset = PdfFormattedLine.GetHorizontalOffset(lines[lineIndex], width);

            // Starts from the line's MaxWidth; the widths of blocks without spaces are subtracted
            // below, so what is left is the slack shared among the blocks that contain spaces.
            firstLineIndent = lines[lineIndex].MaxWidth;
            prevLineBlocks = lines[lineIndex].Blocks;
            textBlock = (PdfFormattedTextBlock)prevLineBlocks[prevLineBlocks.Count - 1];
            textBlock.Text = textBlock.Text.TrimEnd(new char[] { '\r', '\n', ' ', '\t' });

            // Blocks that have ContainsSpaces set share the space left on the line, each in
            // proportion to its own width; for example, 30 points left with tab widths of 10 and
            // 20 gives them 10 and 20.
            bool[] tabBlocks = new bool[prevLineBlocks.Count];
            double sumTabs = 0;
            int startTabsAt = 0;
            if (lines[lineIndex].IsNewParagraph)
            {
                if (lines[lineIndex].Parent.Bullet != null)
                {
                    // On a paragraph's first line the bullet is block 0; it is skipped so it
                    // neither takes a share of the slack nor counts against it, and its CurrentX
                    // is simply its width.
                    startTabsAt = 1;
                    lines[lineIndex].Blocks[0].CurrentX = lines[lineIndex].Blocks[0].Width;
                }
            }
            for (int blockIndex = startTabsAt; blockIndex < prevLineBlocks.Count; blockIndex++)
            {
                tabBlocks[blockIndex] = prevLineBlocks[blockIndex].ContainsSpaces;
                if (!tabBlocks[blockIndex])
                {
                    firstLineIndent -= prevLineBlocks[blockIndex].Width;
                }
                else
                {
                    sumTabs += prevLineBlocks[blockIndex].Width;
                }
            }
            for (int blockIndex = startTabsAt; blockIndex < prevLineBlocks.Count; blockIndex++)
            {
                if (tabBlocks[blockIndex])
                {
                    prevLineBlocks[blockIndex].CurrentX = firstLineIndent * (prevLineBlocks[blockIndex].Width / sumTabs);
                }
                else
                {
                    // Other blocks advance by exactly their own width.
                    prevLineBlocks[blockIndex].CurrentX = prevLineBlocks[blockIndex].Width;
                }
            }
        }

        return lines;
    }

    internal int GetFittedLines(double height)
    {
        double yCoord = 0;
        return GetFittedLines(height, out yCoord);
    }

    /// <summary>
    /// Counts how many lines from the front of the memo fit within height and returns the bottom of
    /// the last fitted line. Example: 12-point single-spaced lines with no paragraph spacing and a
    /// height of 30 fit two lines (12, then 24), since the third would reach 36.
    /// </summary>
    internal int GetFittedLines(double height, out double verticalCoordinate)
    {
        int lines = 0;
        verticalCoordinate = 0.0;
        double currentLineHeight = 0.0;
        double currentParagraphHeight = 0.0;
        for (int i = 0; i < _linesMemo.Count; i++)
        {
            // Advance of this line alone; currentLineHeight holds the running total.
            currentParagraphHeight = 0.0;
            if (_linesMemo[i].IsNewParagraph)
            {
                currentParagraphHeight += _linesMemo[i].Parent.SpacingBefore;
            }
            if (i == 0 || _linesMemo[i].IsNewParagraph)
            {
                currentParagraphHeight += _linesMemo[i].Height;
            }
            else
            {
                switch (_linesMemo[i].Parent.LineSpacingMode)
                {
                    case PdfFormattedParagraphLineSpacing.Single:
                        currentParagraphHeight += _linesMemo[i].Height;
                        break;

                    case PdfFormattedParagraphLineSpacing.Exact:
                        currentParagraphHeight += _linesMemo[i].Parent.LineSpacing;
                        break;

                    case PdfFormattedParagraphLineSpacing.Multiple:
                        currentParagraphHeight += _linesMemo[i].Height * _linesMemo[i].Parent.LineSpacing;
                        break;
                }
            }
            // SpacingAfter is added only once a line is known to fit, so a paragraph's trailing
            // space never keeps its last line out, but it does count against the lines that
            // follow.
            if ((currentLineHeight + currentParagraphHeight) <= height)
            {
                // Bottom of this line, not counting its SpacingAfter.
                verticalCoordinate = currentLineHeight + currentParagraphHeight;
                lines++;
                if (_linesMemo[i].IsLastParagraphLine)
                {
                    currentParagraphHeight += _linesMemo[i].Parent.SpacingAfter;
                }
                currentLineHeight += currentParagraphHeight;
            }
            else
            {
                // Stops at the first line that does not fit, so no later line is counted even if
                // it is shorter.
                break;
            }
        }
        return lines;
    }

    #endregion methods

    #region runtime

    /// <summary>
    /// Converts text in formatted content to simple string.
    /// </summary>
    /// <returns>The textual representation of the current formatted content object.</returns>
    public override string ToString()
    {
        // Paragraphs are joined with "\r\n"; a part made by SplitByBox has no paragraphs and
        // yields an empty string.
        string content = "";
        for (int i = 0; i < _paragraphs.Count; i++)
        {
            if (i > 0)
            {
                content += "\r\n";
            }
            content += _paragraphs[i].ToString();
        }
        return content;
    }

    #endregion runtime
}
