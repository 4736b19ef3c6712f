using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Provides data for PdfFlowPageCreated and PdfFlowPageDecorationCreating events.
  /// </summary>
  public class PdfFlowPageEventArgs : System.EventArgs
  {
    /// <summary>
    /// Set once in the constructor, and no public setter exists, so handlers cannot change the
    /// page.
    /// </summary>
    private PdfPage page_;

    internal PdfFlowPageEventArgs(PdfPage page)
    {
      page_ = page;
    }

    /// <summary>
    /// Gets pdf page that event occured for.
    /// </summary>
    public PdfPage Page
    {
      get { return page_; }
    }
  }
}
