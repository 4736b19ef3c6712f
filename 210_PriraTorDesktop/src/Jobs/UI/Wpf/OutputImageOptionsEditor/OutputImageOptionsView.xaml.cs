/*
 * Choice lists for the output image options editor: index side, comment alignment, markup level
 * and output file type. Each is a plain enum numbered from zero in declared order.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
  internal enum AzIndexOptions
  {
    Left,
    Right
  }

  internal enum CommentJustifyAlignmentOptions
  {
    LeftJustify,
    CentreJustify,
    RightJustify
  }

  internal enum CommentVerticalAlignmentOptions
  {
    Top,
    Bottom
  }

  internal enum MarkupOptions
  {
    None,

    Basic,

    Advanced
  }

  internal enum OutputFileTypes
  {
    TIF,
    PDF,
    BMP,
    GIF,
    JPG,
    PNG,
    RTF,
    TXT,
    XLS,
    XLSX,
    DOC,
    DOCX,
    JP2
  }
}
