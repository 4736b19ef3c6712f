/*
 * Represents the Tc operator, holding one spacing value that Write places before the opcode. The
 * default constructor leaves it at 0, and any double, including a negative one, is accepted.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfSetCharacterSpacingOperator : PdfContentStreamOperator
{
  private double urlMap;

  public PdfSetCharacterSpacingOperator()
    : base(PdfContentStreamOperatorType.SetCharacterSpacing)
  {
  }

  public PdfSetCharacterSpacingOperator(double characterSpacing)
    : base(PdfContentStreamOperatorType.SetCharacterSpacing)
  {
    urlMap = characterSpacing;
  }

  public double CharacterSpacing
  {
    get
    {
      return urlMap;
    }
    set
    {
      urlMap = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    addressPosition.WriteNumbers(urlMap);
    base.Write(addressPosition);
  }
}
