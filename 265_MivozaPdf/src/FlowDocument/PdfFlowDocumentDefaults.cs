namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines default properties of the flow document. 
  /// </summary>
  public class PdfFlowDocumentDefaults
  {
    /// <summary>
    /// Never replaced after construction, so callers can hold the returned PageDefaults and edit it
    /// in place.
    /// </summary>
    private PdfFlowPageDefaults pageDefaults_;
    /// <summary>
    /// False by default, so no logical structure is added unless a caller turns this on.
    /// </summary>
    private bool enableAutomaticTagging_;

    /// <summary>
    /// Creates new instance of PdfFlowDocumentDefaults.
    /// </summary>
    public PdfFlowDocumentDefaults()
    {
      pageDefaults_ = new PdfFlowPageDefaults();
    }

    /// <summary>
    /// Gets default page properties.
    /// </summary>
    public PdfFlowPageDefaults PageDefaults
    {
      get { return pageDefaults_; }
    }

    /// <summary>
    /// Gets or sets value indicating if automatic logical structure will be included in document.
    /// </summary>
    public bool EnableAutomaticTagging
    {
      get { return enableAutomaticTagging_; }
      set { enableAutomaticTagging_ = value; }
    }
  }
}
