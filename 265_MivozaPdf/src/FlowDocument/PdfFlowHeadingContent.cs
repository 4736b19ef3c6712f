/*
 * Holds a heading's level (1 to 8), its auto-numbering flag and the per-level numbers, and turns
 * them into a dotted number prefix and an "H1" to "H8" structure element. The internal copy
 * constructor carries the numbering state, destination name, stored text, copy link and page over
 * into a new instance built on fresh formatted content. When the structure tree is built, each
 * paragraph either contributes its own element or has its blocks tagged one by one under the
 * heading element.
 */
using System;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines flow document heading content.
  /// </summary>
  public partial class PdfFlowHeadingContent : PdfFlowTextContent
  {
    private int level_;
    private bool autoNumber_;

    private int[] numbers_;
    private string entryString_;
    private PdfFlowHeadingContent copy_;
    private PdfPage currentPdfPage_;

    /// <summary>
    /// Creates new instance of PdfFlowHeadingContent.
    /// </summary>
    /// <param name="content">PdfFormattedContent object that delegate text rendering.</param>
    public PdfFlowHeadingContent(PdfFormattedContent content) : base(content)
    {
      level_ = 1;
      autoNumber_ = false;
      numbers_ = new int[0];
    }

    /// <summary>
    /// Only the array reference is copied, so the new instance and the source share one numbers
    /// array, and a change to its elements shows in both.
    /// </summary>
    internal PdfFlowHeadingContent(PdfFlowHeadingContent source) : base(new PdfFormattedContent(source.CopyPlugin))
    {
      level_ = source.level_;
      autoNumber_ = source.autoNumber_;
      numbers_ = source.numbers_;
      DestinationName = source.DestinationName;
      entryString_ = source.entryString_;
      copy_ = source.copy_;
      currentPdfPage_ = source.currentPdfPage_;
    }

    /// <summary>
    /// Gets or sets heading level between 1 and 8 inclusive.
    /// </summary>
    public int Level
    {
      get { return level_; }
      set
      {
        // Levels outside 1 to 8 are rejected because the level later names the structure tag and
        // sets how many numbers are read.
        if (value < 1 || value > 8)
        {
          throw new ArgumentOutOfRangeException("Level");
        }
        level_ = value;
      }
    }

    /// <summary>
    /// Gets or sets value indicating if automatic numbering will be used for this heading.
    /// </summary>
    public bool AutoNumber
    {
      get { return autoNumber_; }
      set { autoNumber_ = value; }
    }

    internal int[] Numbers
    {
      get { return numbers_; }
      set { numbers_ = value; }
    }

    internal string EntryString
    {
      get 
      {
        string entryString = "";

        // Reads the first level_ entries of numbers_: for level 2 with numbers {3, 1} the result
        // is "3.1.". The array must hold at least level_ entries when AutoNumber is true, so the
        // initial empty array throws here until Numbers is set.
        if (autoNumber_)
        {
          for (int i = 0; i < level_; ++i)
          {
             entryString += (numbers_[i].ToString() + ".");
          }
        }
        return entryString;
      }
    }

    internal string HeadingText
    {
      get { return entryString_; }
      set { entryString_ = value; }
    }

    internal PdfFlowHeadingContent Copy
    {
      get { return copy_; }
      set { copy_ = value; }
    }

    internal PdfPage Page
    {
      get { return currentPdfPage_; }
      set { currentPdfPage_ = value; }
    }

    internal override void CreateContentStructure(PdfStructureElement parentStructureElement)
    {
      // An element set earlier is kept; otherwise the tag follows the level, so level 3 gives
      // "H3".
      if (structureElement == null)
      {
        structureElement = new PdfStructureElement("H" + level_.ToString());
      }
      parentStructureElement.AppendChild(structureElement);

      for (int i = 0;  i < formattedContent.Paragraphs.Count; ++i)
      {
        // Paragraphs that have no element of their own get one element per block: "Link" when the
        // block has an action, otherwise "Span".
        if (formattedContent.Paragraphs[i].StructureElement == null)
        {
          PdfFormattedBlockCollection blocks = formattedContent.Paragraphs[i].Blocks;
          for (int j = 0; j < blocks.Count; ++j)
          {
            if (blocks[j].StructureElement == null)
            {
              if (blocks[j].Action == null)
              {
                blocks[j].StructureElement = new PdfStructureElement("Span");
              }
              else
              {
                blocks[j].StructureElement = new PdfStructureElement("Link");
              }
            }
            structureElement.AppendChild(blocks[j].StructureElement);
          }
        }
        else
        {
          structureElement.AppendChild(formattedContent.Paragraphs[i].StructureElement);
        }
      }
    }
  }
}
