using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines footer content.
  /// </summary>
  public class PdfFlowDocumentFooter
  {
    /// <summary>
    /// Created once in the constructor and exposed read-only, so Content is never null.
    /// </summary>
    private PdfFlowContentCollection content_;
    /// <summary>
    /// Starts at 0, so the footer sits on the bottom page edge unless a margin is set.
    /// </summary>
    private double bottomMargin_;
    /// <summary>
    /// Both extend values start at 0; no range check is made, so negative values are accepted.
    /// </summary>
    private double extendLeft_;
    private double extendRight_;

    /// <summary>
    /// Creates new instance of PdfFlowDocumentFooter. 
    /// </summary>
    public PdfFlowDocumentFooter()
    {
      content_ = new PdfFlowContentCollection();
    }

    /// <summary>
    /// Gets footer content collection.
    /// </summary>
    public PdfFlowContentCollection Content
    {
      get { return content_; }
    }

    /// <summary>
    /// Gets or sets footer bottom margin.
    /// </summary>
    public double BottomMargin
    {
      get { return bottomMargin_; }
      set { bottomMargin_ = value; }
    }

    /// <summary>
    /// Gets or sets footer left extend value. Default value is 0.
    /// </summary>
    public double ExtendLeft
    {
      get { return extendLeft_; }
      set { extendLeft_ = value; }
    }

    /// <summary>
    /// Gets or sets footer right extend value. Default value is 0.
    /// </summary>
    public double ExtendRight
    {
      get { return extendRight_; }
      set { extendRight_ = value; }
    }
  }
}
