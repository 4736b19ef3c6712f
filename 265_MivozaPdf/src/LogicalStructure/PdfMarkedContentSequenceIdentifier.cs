/*
 * Wraps one COS number that serves directly as a marked-content identifier inside a structure
 * element's content. Identifier reads and writes that same number object, so a change shows up in
 * the object returned by CosContent.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfMarkedContentSequenceIdentifier : IPdfStructureElementContent
  {
    private PdfCosNumber m_cosNumber;

    public PdfMarkedContentSequenceIdentifier()
    {
      // With no argument, the starting value is whatever PdfCosNumber's default constructor gives.
      m_cosNumber = new PdfCosNumber();
    }

    public PdfMarkedContentSequenceIdentifier(int id)
    {
      m_cosNumber = new PdfCosNumber(id);
    }

    internal PdfMarkedContentSequenceIdentifier(PdfCosNumber cosNumber)
    {
      m_cosNumber = cosNumber;
    }

    public PdfCosObject CosContent
    {
      get
      {
        return (m_cosNumber);
      }
    }

    public int Identifier
    {
      get
      {
        return ((int)m_cosNumber.Value);
      }
      set
      {
        m_cosNumber.Value = value;
      }
    }
  }
}
