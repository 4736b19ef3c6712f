/*
 * Represents the l operator, which appends a straight segment to the point X, Y. Write emits X and
 * then Y before the opcode, in the postfix order of a content stream. The default constructor
 * leaves both values at 0.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfLineToOperator : PdfContentStreamOperator
{
  private double activeOptions;

  private double childOutput;

  public PdfLineToOperator()
    : base(PdfContentStreamOperatorType.LineTo)
  {
  }

  public PdfLineToOperator(double x, double y)
    : base(PdfContentStreamOperatorType.LineTo)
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
