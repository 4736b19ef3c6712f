/*
 * Represents the m operator, which starts a new subpath at X, Y. Write puts X and then Y ahead of
 * the opcode. The layout matches PdfLineToOperator, with only the operator type differing.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfMoveToOperator : PdfContentStreamOperator
{
  private double activeOptions;

  private double childOutput;

  public PdfMoveToOperator()
    : base(PdfContentStreamOperatorType.MoveTo)
  {
  }

  public PdfMoveToOperator(double x, double y)
    : base(PdfContentStreamOperatorType.MoveTo)
  {
    activeOptions = x;
    childOutput = y;
  }

  public double X
  {
    get
    {
      return activeOptions;
    }
    set
    {
      activeOptions = value;
    }
  }

  public double Y
  {
    get
    {
      return childOutput;
    }
    set
    {
      childOutput = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    addressPosition.WriteNumbers(activeOptions, childOutput);
    base.Write(addressPosition);
  }
}
