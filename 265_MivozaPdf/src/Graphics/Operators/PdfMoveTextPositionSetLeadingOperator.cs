/*
 * Represents the TD operator. Its stored values and its Write output match
 * PdfMoveTextPositionOperator field for field. Only the type passed to the base differs, so only
 * the opcode written after TX and TY changes.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfMoveTextPositionSetLeadingOperator : PdfContentStreamOperator
{
  private double managerID;

  private double sessionPosition;

  public PdfMoveTextPositionSetLeadingOperator()
    : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
  {
  }

  public PdfMoveTextPositionSetLeadingOperator(double tx, double ty)
    : base(PdfContentStreamOperatorType.MoveTextPositionSetLeading)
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
