/*
 * Tabs of the output image options editor, numbered from zero in declared order.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor
{
  internal enum OutputImageOptionsTabs
  {
    Pdf,
    Tiff,
    Ocr,
    Pages,
    Messages,
    OriginalCopies,
    Commit,
    Cascading,
    Redaction,
    Markup,
    Deleting
  }
}
