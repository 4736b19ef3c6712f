using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.FlowDocument
{
  /// <summary>
  /// Defines document headers and footers.
  /// </summary>
  public partial class PdfFlowDocumentHeadersFooters
  {
    /// <summary>
    /// All six start null, so GetHeader and GetFooter return null until a header or footer is
    /// assigned.
    /// </summary>
    private PdfFlowDocumentHeader mainHeader_;
    private PdfFlowDocumentHeader evenPagesHeader_;
    private PdfFlowDocumentHeader firstPageHeader_;
    private PdfFlowDocumentFooter mainFooter_;
    private PdfFlowDocumentFooter evenPagesFooter_;
    private PdfFlowDocumentFooter firstPageFooter_;

    /// <summary>
    /// Creates new instance of PdfFlowDocumentHeadersFooters. 
    /// </summary>
    public PdfFlowDocumentHeadersFooters()
      : base()
    {
    }

    /// <summary>
    /// Gets or sets main header for all pages except pages that have custom headers defined.
    /// </summary>
    public PdfFlowDocumentHeader MainHeader
    {
      get
      {
        return mainHeader_;
      }
      set
      {
        // Also overwrites the even-page and first-page headers, so set MainHeader first and any
        // custom headers after it.
        mainHeader_ = evenPagesHeader_ = firstPageHeader_ = value;
      }
    }

    /// <summary>
    /// Gets or sets main header for even pages.
    /// </summary>
    public PdfFlowDocumentHeader EvenPagesHeader
    {
      get
      {
        return evenPagesHeader_;
      }
      set
      {
        evenPagesHeader_ = value;
      }
    }

    /// <summary>
    /// Gets or sets header overwrite for first page.
    /// </summary>
    public PdfFlowDocumentHeader FirstPageHeader
    {
      get
      {
        return firstPageHeader_;
      }
      set
      {
        firstPageHeader_ = value;
      }
    }

    /// <summary>
    /// Gets or sets main footer for all pages except pages that have custom footers defined.
    /// </summary>
    public PdfFlowDocumentFooter MainFooter
    {
      get
      {
        return mainFooter_;
      }
      set
      {
        // Also overwrites the even-page and first-page footers, so set MainFooter first and any
        // custom footers after it.
        mainFooter_ = evenPagesFooter_ = firstPageFooter_ = value;
      }
    }

    /// <summary>
    /// Gets or sets main footer for even pages.
    /// </summary>
    public PdfFlowDocumentFooter EvenPagesFooter
    {
      get
      {
        return evenPagesFooter_;
      }
      set
      {
        evenPagesFooter_ = value;
      }
    }

    /// <summary>
    /// Gets or sets footer overwrite for first page.
    /// </summary>
    public PdfFlowDocumentFooter FirstPageFooter
    {
      get
      {
        return firstPageFooter_;
      }
      set
      {
        firstPageFooter_ = value;
      }
    }

    /// <summary>
    /// The first page wins over the even-page rule; a null result means the page gets no header.
    /// </summary>
    internal PdfFlowDocumentHeader GetHeader(bool isFirstPage, bool isEvenPage)
    {
      PdfFlowDocumentHeader header = mainHeader_;

      // A first page that is also even still gets the first-page header.
      if (isFirstPage)
      {
        header = firstPageHeader_;
      }
      else if (isEvenPage)
      {
        header = evenPagesHeader_;
      }

      return header;
    }

    /// <summary>
    /// Same precedence as GetHeader; a null result means the page gets no footer.
    /// </summary>
    internal PdfFlowDocumentFooter GetFooter(bool isFirstPage, bool isEvenPage)
    {
      PdfFlowDocumentFooter footer = mainFooter_;

      if (isFirstPage)
      {
        footer = firstPageFooter_;
      }
      else if (isEvenPage)
      {
        footer = evenPagesFooter_;
      }

      return footer;
    }
  }
}
