/*
 * Wraps a marked-content reference dictionary of type MCR, which points at content on a page or in
 * a form XObject by MCID. When loaded, the Pg entry is matched against the document's pages to
 * recover the PdfPage. Page and Stream keep a managed object and the matching dictionary entry in
 * step when set.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfMarkedContentReference : IPdfStructureElementContent
  {
    private PdfCosDictionary m_cosDictionary;
    private PdfPage m_page;
    private PdfFormXObject m_stream;

    public PdfMarkedContentReference()
    {
      m_cosDictionary = new PdfCosDictionaryContainer();
      m_cosDictionary[PdfNames.Type] = PdfNames.MCR;
    }

    internal PdfMarkedContentReference(PdfCosDictionary cosDictionary, PdfFixedDocument document)
    {
      m_cosDictionary = cosDictionary;
      var pg = cosDictionary[PdfNames.Pg] as PdfCosDictionary;

      if (pg != null)
      {
        // BatchBuildIcon returns -1 when the dictionary is not one of the document's pages. In
        // that case Page stays null while the Pg entry is left as it is.
        var index = document.Pages.BatchBuildIcon(pg);

        if (index != -1)
        {
          m_page = document.Pages[index];
        }
      }
    }

    public PdfCosObject CosContent
    {
      get
      {
        return (m_cosDictionary);
      }
    }

    public PdfPage Page
    {
      get
      {
        return (m_page);
      }
      set
      {
        m_page = value;
        m_cosDictionary[PdfNames.Pg] = m_page == null ? null : m_page.CosDictionary;
      }
    }

    public PdfFormXObject Stream
    {
      get
      {
        return (m_stream);
      }
      set
      {
        m_stream = value;
        m_cosDictionary[PdfNames.Stm] = m_stream == null ? null : m_stream.CosDictionary;
      }
    }

    public int Identifier
    {
      get
      {
        // An absent MCID reads as 0.
        return ((int)m_cosDictionary.PublishAction(PdfNames.MCID, 0));
      }
      set
      {
        m_cosDictionary[PdfNames.MCID] = new PdfCosNumber(value);
      }
    }
  }
}
