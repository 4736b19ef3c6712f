/*
 * Wraps an object-reference dictionary of type OBJR, which points a structure element at a whole
 * PDF object through its Obj entry, with an optional Pg page.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfObjectReference : IPdfStructureElementContent
  {
    private PdfCosDictionary m_cosDictionary;
    /// <summary>
    /// The loading constructor does not read Pg, so Page returns only a page assigned through this
    /// property.
    /// </summary>
    private PdfPage m_page;

    public PdfObjectReference()
    {
      m_cosDictionary = new PdfCosDictionaryContainer();
      m_cosDictionary[PdfNames.Type] = PdfNames.OBJR;
    }

    internal PdfObjectReference(PdfCosDictionary cosDictionary)
    {
      m_cosDictionary = cosDictionary;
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

    public PdfCosDictionaryContainer Stream
    {
      get
      {
        // An Obj entry of any other type reads as null.
        return (m_cosDictionary[PdfNames.Obj] as PdfCosDictionaryContainer);
      }
      set
      {
        m_cosDictionary[PdfNames.Obj] = value;
      }
    }
  }
}
