/*
 * Represents the re operator, which appends a rectangle given by a corner X, Y plus a Width and a
 * Height. Values are not checked, so negative sizes are stored and written as given. Write emits
 * X, Y, Width and Height in that order before the opcode; for example, a 100 by 50 box at the
 * origin has operands 0, 0, 100, 50.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfRectangleOperator : PdfContentStreamOperator
{
  private double activeOptions;

  private double childOutput;

  private double categoryToken;

  private double lockSet;

  public PdfRectangleOperator()
    : base(PdfContentStreamOperatorType.Rectangle)
  {
  }

  public PdfRectangleOperator(double x, double y, double width, double height)
    : base(PdfContentStreamOperatorType.Rectangle)
  {
    activeOptions = x;
    childOutput = y;
    categoryToken = width;
    lockSet = height;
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

  public double Width
  {
    get
    {
      return categoryToken;
    }
    set
    {
      categoryToken = value;
    }
  }

  public double Height
  {
    get
    {
      return lockSet;
    }
    set
    {
      lockSet = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    addressPosition.WriteNumbers(activeOptions, childOutput, categoryToken, lockSet);
    base.Write(addressPosition);
  }
}
