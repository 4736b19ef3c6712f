/*
 * Represents the c operator: a cubic Bézier segment with two control points and an end point,
 * stored as six plain doubles with no range checks. Write emits them in postfix form, X1 Y1 X2 Y2
 * X3 Y3 and then the opcode, so the property order fixes the operand order.
 */
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfCCurveToOperator : PdfContentStreamOperator
{
  private double nextColor;

  private double optionsList;

  private double windowCache;

  private double queryCollection;

  private double previousLog;

  private double parentUri;

  public PdfCCurveToOperator()
    : base(PdfContentStreamOperatorType.CCurveTo)
  {
  }

  public PdfCCurveToOperator(double x1, double y1, double x2, double y2, double x3, double y3)
    : base(PdfContentStreamOperatorType.CCurveTo)
  {
    nextColor = x1;
    optionsList = y1;
    windowCache = x2;
    queryCollection = y2;
    previousLog = x3;
    parentUri = y3;
  }

  public double X1
  {
    get
    {
      return nextColor;
    }
    set
    {
      nextColor = value;
    }
  }

  public double Y1
  {
    get
    {
      return optionsList;
    }
    set
    {
      optionsList = value;
    }
  }

  public double X2
  {
    get
    {
      return windowCache;
    }
    set
    {
      windowCache = value;
    }
  }

  public double Y2
  {
    get
    {
      return queryCollection;
    }
    set
    {
      queryCollection = value;
    }
  }

  public double X3
  {
    get
    {
      return previousLog;
    }
    set
    {
      previousLog = value;
    }
  }

  public double Y3
  {
    get
    {
      return parentUri;
    }
    set
    {
      parentUri = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    // The order must stay X1, Y1, X2, Y2, X3, Y3. Nothing in the stream labels the operands, so
    // swapping a pair would silently move a control point.
    addressPosition.WriteNumbers(nextColor, optionsList, windowCache, queryCollection, previousLog, parentUri);
    base.Write(addressPosition);
  }
}
