using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines document table of contents creation settings.
  /// </summary>
  public class PdfFlowDocumentTOCSettings
  {
    private bool generateDocumentOutline_;
    private uint maxHeadingLevelForDocumentOutline_;
    private bool generateContentsPage_;
    private uint maxHeadingLevelForContentsPage_;
    /// <summary>
    /// Meaning by the remarks below: 0 inserts before the first page, 2 before the page at index 2,
    /// and -1 counts back from Pages.Count.
    /// </summary>
    private int contentsPagePosition_;
    /// <summary>
    /// Stays null until a caller assigns a dictionary; nothing is created by default.
    /// </summary>
    private Dictionary<PdfPage, string> contentsPageNumbers_;
    private PdfFont contentsTextFont_;
    private PdfBrush contentsTextColor_;
    private double contentsHeadingIndent_;
    private char contentsEntryFiller_;
    private double contentsEntrySpacingBefore_;
    private double contentsEntrySpacingAfter_;
    private PdfFlowContent contentsTitle_;
    private PdfStructureElement parentStructureElementForTableOfContents_;

    /// <summary>
    /// Creates new instance of PdfFlowDocumentTOCSettings.
    /// </summary>
    public PdfFlowDocumentTOCSettings()
    {
      // Outline on and contents page off; a level limit of 0 is stored as given and not checked
      // here.
      generateDocumentOutline_ = true;
      maxHeadingLevelForDocumentOutline_ = 0;
      generateContentsPage_ = false;
      maxHeadingLevelForContentsPage_ = 0;
      // Each settings object gets its own font and brush instance, so replacing one does not
      // affect other settings objects.
      contentsTextFont_ = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10.0);
      contentsTextColor_ = new PdfBrush(PdfRgbColor.Black);
      contentsHeadingIndent_ = 0.0;
      // The null char is the default filler and marks that no filler was chosen.
      contentsEntryFiller_ = '\0';
      // Entries get 3 units of space after them and none before by default.
      contentsEntrySpacingAfter_ = 3.0;
      contentsEntrySpacingBefore_ = 0.0;
    }

    /// <summary>
    /// Gets or sets value indicating if document outlines (bookmarks) will be generated.
    /// </summary>
    public bool GenerateDocumentOutline
    {
      get
      {
        return generateDocumentOutline_;
      }
      set
      {
        generateDocumentOutline_ = value;
      }
    }

    /// <summary>
    /// Gets or sets max heading level for which outline (bookmark) will be created.
    /// </summary>
    public uint MaxHeadingLevelForDocumentOutline
    {
      get
      {
        return maxHeadingLevelForDocumentOutline_;
      }
      set
      {
        maxHeadingLevelForDocumentOutline_ = value;
      }
    }

    /// <summary>
    /// Gets or sets value indicating if contents page will be generated.
    /// </summary>
    public bool GenerateContentsPage
    {
      get
      {
        return generateContentsPage_;
      }
      set
      {
        generateContentsPage_ = value;
      }
    }

    /// <summary>
    /// Gets or sets max heading level for which contents entry will be created.
    /// </summary>
    public uint MaxHeadingLevelForContentsPage
    {
      get
      {
        return maxHeadingLevelForContentsPage_;
      }
      set
      {
        maxHeadingLevelForContentsPage_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page insert position.
    /// </summary>
    /// <remarks>
    /// 0 - Default value indicates that new contents page will be inserted before the first pdf page in the PdfDocument;
    /// positive values define insertion position starting from page at index 0;
    /// negative values define insertion position starting from page at PdfDocument.Pages.Count.
    /// </remarks>
    public int ContentsPagePosition
    {
      get
      {
        return contentsPagePosition_;
      }
      set
      {
        contentsPagePosition_ = value;
      }
    }

    /// <summary>
    /// Gets or sets PdfPage to string relation dictionary which will be used to insert actual page number of specified PdfPage into contents.
    /// </summary>
    public Dictionary<PdfPage, string> ContentsPageNumbers
    {
      get
      {
        return contentsPageNumbers_;
      }
      set
      {
        contentsPageNumbers_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry text font.
    /// </summary>
    public PdfFont ContentsTextFont
    {
      get
      {
        return contentsTextFont_;
      }
      set
      {
        contentsTextFont_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry text color.
    /// </summary>
    public PdfBrush ContentsTextColor
    {
      get
      {
        return contentsTextColor_;
      }
      set
      {
        contentsTextColor_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry indent value that defines indent size for each heading level.
    /// </summary>
    public double ContentsHeadingIndent
    {
      get
      {
        return contentsHeadingIndent_;
      }
      set
      {
        // Zero is allowed and gives no indent; only negative values are rejected.
        if (value < 0.0)
         {
           // The parameter name in the exception differs from the property name.
           throw new ArgumentOutOfRangeException("HeadingIndent");
         }
        contentsHeadingIndent_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry filler char that will be used to fill space between entry and page number.
    /// </summary>
    public char ContentsEntryFiller
    {
      get
      {
        return contentsEntryFiller_;
      }
      set
      {
        contentsEntryFiller_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry spacing before.
    /// </summary>
    public double ContentsEntrySpacingBefore
    {
      get
      {
        return contentsEntrySpacingBefore_;
      }
      set
      {
        contentsEntrySpacingBefore_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page entry spacing after.
    /// </summary>
    public double ContentsEntrySpacingAfter
    {
      get
      {
        return contentsEntrySpacingAfter_;
      }
      set
      {
        contentsEntrySpacingAfter_ = value;
      }
    }

    /// <summary>
    /// Gets or sets contents page title.
    /// </summary>
    public PdfFlowContent ContentsTitle
    {
      get
      {
        return contentsTitle_;
      }
      set
      {
        contentsTitle_ = value;
      }
    }

    /// <summary>
    /// Gets or sets structure element which will be used as parent for generated table of content structures.
    /// If specified null, automatically generated "Sect" element will be used.
    /// </summary>
    public PdfStructureElement ParentStructureElementForTableOfContents
    {
      get
      {
        return parentStructureElementForTableOfContents_;
      }
      set
      {
        parentStructureElementForTableOfContents_ = value;
      }
    }
  }
}
