using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines header content.
  /// </summary>
  public class PdfFlowDocumentHeader
  {
    /// <summary>
    /// Created once in the constructor and exposed read-only, so Content is never null.
    /// </summary>
    private PdfFlowContentCollection content_;
    /// <summary>
    /// Starts at 0, so the header sits on the top page edge unless a margin is set.
    /// </summary>
    private double topMargin_;
    /// <summary>
    /// Both extend values start at 0; no range check is made, so negative values are accepted.
    /// </summary>
    private double extendLeft_;
    private double extendRight_;

    /// <summary>
    /// Creates new instance of PdfFlowDocumentHeader. 
    /// </summary>
    public PdfFlowDocumentHeader()
    {
      content_ = new PdfFlowContentCollection();
    }

    /// <summary>
    /// Gets header content collection.
    /// </summary>
    public PdfFlowContentCollection Content
    {
      get { return content_; }
    }

    /// <summary>
    /// Gets or sets header top margin.
    /// </summary>
    public double TopMargin
    {
      get { return topMargin_; }
      set { topMargin_ = value; }
    }

    /// <summary>
    /// Gets or sets header left extend value. Default value is 0.
    /// </summary>
    public double ExtendLeft
    {
      get { return extendLeft_; }
      set { extendLeft_ = value; }
    }

    /// <summary>
    /// Gets or sets header right extend value. Default value is 0.
    /// </summary>
    public double ExtendRight
    {
      get { return extendRight_; }
      set { extendRight_ = value; }
    }
  }
}
