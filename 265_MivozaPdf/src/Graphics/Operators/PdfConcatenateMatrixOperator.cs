/*
 * Represents the cm operator, which multiplies the current transformation matrix by the given one.
 * The six doubles are the matrix entries M11, M12, M21, M22 and the translation DX, DY, written in
 * that order ahead of the opcode. For example, a plain shift by 10 and 20 has operands 1 0 0 1 10
 * 20.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfConcatenateMatrixOperator : PdfContentStreamOperator
{
  private double sessionLength;

  private double keywordsMap;

  private double childHandler;

  private double rootLine;

  private double generatorCount;

  private double currentTimer;

  public PdfConcatenateMatrixOperator()
    : base(PdfContentStreamOperatorType.ConcatenateMatrix)
  {
  }

  public PdfConcatenateMatrixOperator(double m11, double m12, double m21, double m22, double dx, double dy)
    : base(PdfContentStreamOperatorType.ConcatenateMatrix)
  {
    sessionLength = m11;
    keywordsMap = m12;
    childHandler = m21;
    rootLine = m22;
    generatorCount = dx;
    currentTimer = dy;
  }

  public double M11
  {
    get
    {
      return sessionLength;
    }
    set
    {
      sessionLength = value;
    }
  }

  public double M12
  {
    get
    {
      return keywordsMap;
    }
    set
    {
      keywordsMap = value;
    }
  }

  public double M21
  {
    get
    {
      return childHandler;
    }
    set
    {
      childHandler = value;
    }
  }

  public double M22
  {
    get
    {
      return rootLine;
    }
    set
    {
      rootLine = value;
    }
  }

  public double DX
  {
    get
    {
      return generatorCount;
    }
    set
    {
      generatorCount = value;
    }
  }

  public double DY
  {
    get
    {
      return currentTimer;
    }
    set
    {
      currentTimer = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    // Operand order matches the constructor's parameter order. No value is validated, so even an
    // all-zero matrix is written as given.
    addressPosition.WriteNumbers(sessionLength, keywordsMap, childHandler, rootLine, generatorCount, currentTimer);
    base.Write(addressPosition);
  }
}
