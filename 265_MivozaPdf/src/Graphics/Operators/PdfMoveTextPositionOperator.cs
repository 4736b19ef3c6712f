/*
 * Represents the Td operator, which offsets the start of the text line by TX and TY. Both are
 * unchecked doubles, written in that order before the opcode. The default constructor leaves both
 * at 0.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfMoveTextPositionOperator : PdfContentStreamOperator
{
  private double managerID;

  private double sessionPosition;

  public PdfMoveTextPositionOperator()
    : base(PdfContentStreamOperatorType.MoveTextPosition)
  {
  }

  public PdfMoveTextPositionOperator(double tx, double ty)
    : base(PdfContentStreamOperatorType.MoveTextPosition)
  {
    managerID = tx;
    sessionPosition = ty;
  }

  public double TX
  {
    get
    {
      return managerID;
    }
    set
    {
      managerID = value;
    }
  }

  public double TY
  {
    get
    {
      return sessionPosition;
    }
    set
    {
      sessionPosition = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    addressPosition.WriteNumbers(managerID, sessionPosition);
    base.Write(addressPosition);
  }
}
