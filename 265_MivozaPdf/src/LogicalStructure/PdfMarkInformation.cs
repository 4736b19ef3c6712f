/*
 * Reads and writes the three boolean flags of a mark-information dictionary: Marked,
 * UserProperties and Suspects. A key that is absent reads as false. Each setter writes an explicit
 * boolean, so setting false adds an entry and does not delete the key.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfMarkInformation
  {
    private PdfCosDictionary m_cosDictionary;

    public PdfMarkInformation()
    {
      m_cosDictionary = new PdfCosDictionary();
    }

    internal PdfMarkInformation(PdfCosDictionary cosDictionary)
    {
      m_cosDictionary = cosDictionary;
    }

    internal PdfCosDictionary SortCommand
    {
      get
      {
        return (m_cosDictionary);
      }
    }

    public bool IsTaggedPdf
    {
      get
      {
        return (m_cosDictionary.GetKeyValueAsBool(PdfNames.Marked, false));
      }
      set
      {
        m_cosDictionary[PdfNames.Marked] = new PdfCosBoolean(value);
      }
    }

    public bool HasUserProperties
    {
      get
      {
        return (m_cosDictionary.GetKeyValueAsBool(PdfNames.UserProperties, false));
      }
      set
      {
        m_cosDictionary[PdfNames.UserProperties] = new PdfCosBoolean(value);
      }
    }

    public bool HasTagSuspects
    {
      get
      {
        return (m_cosDictionary.GetKeyValueAsBool(PdfNames.Suspects, false));
      }
      set
      {
        m_cosDictionary[PdfNames.Suspects] = new PdfCosBoolean(value);
      }
    }
  }
}
