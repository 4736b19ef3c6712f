namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Provides data for PdfFlowPageCreated event.
  /// </summary>
  public class PdfFlowPageCreatedEventArgs : PdfFlowPageEventArgs
  {
    /// <summary>
    /// Stored as given, so handlers edit the same defaults object that was passed in.
    /// </summary>
    private PdfFlowPageDefaults pageDefaults_;

    internal PdfFlowPageCreatedEventArgs(PdfPage page, PdfFlowPageDefaults pageDefaults): base(page)
    {
      pageDefaults_ = pageDefaults;
    }

    /// <summary>
    /// Gets pdf flow page defaults.
    /// </summary>
    public PdfFlowPageDefaults PageDefaults
    {
      get
      {
        return pageDefaults_;
      }
    }
  }
}
