/*
 * Base type for content stream operators. Each instance carries an operator type and the container
 * it belongs to, and a static table maps each type to the opcode text written into the stream.
 * Subclasses override Write to put their operands first and then call the base Write, which
 * appends the opcode. TypeFromName and TypeFromBytes work in the other direction: they pack an
 * opcode's characters into an integer and cast it to the type, so parsing the same token from text
 * or from bytes gives the same value. OpCode, GetOpCode and Write all index the table, so a type
 * missing from it throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public partial class PdfContentStreamOperator
{
  /// <summary>
  /// Filled once by the static constructor; no other member writes to it.
  /// </summary>
  private static Dictionary<PdfContentStreamOperatorType, string> opCodes;

  /// <summary>
  /// Only code inside the assembly can set this. PdfDisplayFormXObjectOperator starts its resource
  /// search from its ContentStreamContainer.
  /// </summary>
  private PdfContentStreamContainer context;

  private PdfContentStreamOperatorType type;

  public PdfContentStreamContainer Context
  {
    get
    {
      return context;
    }
    internal set
    {
      context = value;
    }
  }

  public PdfContentStreamOperatorType Type
  {
    get
    {
      return type;
    }
    // Any value is accepted, including one absent from the opcode table. The error appears only
    // when OpCode or Write later looks it up.
    set
    {
      type = value;
    }
  }

  public string OpCode
  {
    get
    {
      return opCodes[type];
    }
  }

  public PdfContentStreamOperator(PdfContentStreamOperatorType type)
  {
    this.type = type;
  }

  /// <summary>
  /// Writes only the opcode, with no leading space. Subclasses that carry operands write those
  /// operands and a separator first, then call this.
  /// </summary>
  internal virtual void Write(Stream addressPosition)
  {
    addressPosition.WriteText(opCodes[type]);
  }

  /// <summary>
  /// Packs the characters big-endian in base 256, with the last character lowest. "cm" gives 99*256
  /// + 109 = 25453, and "Tm" gives 84*256 + 109 = 21613. An empty name gives 0. In the default
  /// unchecked context, factor wraps to 0 after four steps, so only the last four characters count.
  /// </summary>
  internal static PdfContentStreamOperatorType TypeFromName(string addressPosition)
  {
    int code = 0;
    int factor = 1;
    for (int i = addressPosition.Length - 1; i >= 0; i--)
    {
      code += addressPosition[i] * factor;
      factor *= 256;
    }
    // The cast never fails. A packed code with no matching enum member yields an unnamed value.
    return (PdfContentStreamOperatorType)code;
  }

  static PdfContentStreamOperator()
  {
    // Several texts differ only by case, such as b/B, f/F and k/K, and each maps to its own type.
    // BeginImage, BeginImageData and EndImage have separate entries, even though
    // PdfBeginImageDataOperator writes all three keywords itself.
    opCodes = new Dictionary<PdfContentStreamOperatorType, string>();
    opCodes[PdfContentStreamOperatorType.CloseFillNonZeroStroke] = "b";
    opCodes[PdfContentStreamOperatorType.FillNonZeroStroke] = "B";
    opCodes[PdfContentStreamOperatorType.CloseFillEvenOddStroke] = "b*";
    opCodes[PdfContentStreamOperatorType.FillEvenOddStroke] = "B*";
    opCodes[PdfContentStreamOperatorType.BeginMarkedContentPropertyList] = "BDC";
    opCodes[PdfContentStreamOperatorType.BeginImage] = "BI";
    opCodes[PdfContentStreamOperatorType.BeginMarkedContent] = "BMC";
    opCodes[PdfContentStreamOperatorType.BeginText] = "BT";
    opCodes[PdfContentStreamOperatorType.BeginCompatibilitySection] = "BX";
    opCodes[PdfContentStreamOperatorType.CCurveTo] = "c";
    opCodes[PdfContentStreamOperatorType.ConcatenateMatrix] = "cm";
    opCodes[PdfContentStreamOperatorType.SetFillColorSpace] = "cs";
    opCodes[PdfContentStreamOperatorType.SetStrokeColorSpace] = "CS";
    opCodes[PdfContentStreamOperatorType.SetLineDashPattern] = "d";
    opCodes[PdfContentStreamOperatorType.SetType3GlyphWidth] = "d0";
    opCodes[PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox] = "d1";
    opCodes[PdfContentStreamOperatorType.DisplayXObject] = "Do";
    opCodes[PdfContentStreamOperatorType.DefineMarkedContentPropertyList] = "DP";
    opCodes[PdfContentStreamOperatorType.EndImage] = "EI";
    opCodes[PdfContentStreamOperatorType.EndMarkedContent] = "EMC";
    opCodes[PdfContentStreamOperatorType.EndText] = "ET";
    opCodes[PdfContentStreamOperatorType.EndCompatibilitySection] = "EX";
    opCodes[PdfContentStreamOperatorType.FillNonZero] = "f";
    opCodes[PdfContentStreamOperatorType.FillNonZero2] = "F";
    opCodes[PdfContentStreamOperatorType.FillOddEven] = "f*";
    opCodes[PdfContentStreamOperatorType.SetGrayFill] = "g";
    opCodes[PdfContentStreamOperatorType.SetGrayStroke] = "G";
    opCodes[PdfContentStreamOperatorType.SetGraphicsState] = "gs";
    opCodes[PdfContentStreamOperatorType.CloseSubpath] = "h";
    opCodes[PdfContentStreamOperatorType.SetFlatnessTolerance] = "i";
    opCodes[PdfContentStreamOperatorType.BeginImageData] = "ID";
    opCodes[PdfContentStreamOperatorType.SetLineJoin] = "j";
    opCodes[PdfContentStreamOperatorType.SetLineCap] = "J";
    opCodes[PdfContentStreamOperatorType.SetCmykFill] = "k";
    opCodes[PdfContentStreamOperatorType.SetCmykStroke] = "K";
    opCodes[PdfContentStreamOperatorType.LineTo] = "l";
    opCodes[PdfContentStreamOperatorType.MoveTo] = "m";
    opCodes[PdfContentStreamOperatorType.SetMiterLimit] = "M";
    opCodes[PdfContentStreamOperatorType.DefineMarkedContent] = "MP";
    opCodes[PdfContentStreamOperatorType.EndPath] = "n";
    opCodes[PdfContentStreamOperatorType.SaveGraphicsState] = "q";
    opCodes[PdfContentStreamOperatorType.RestoreGraphicsState] = "Q";
    opCodes[PdfContentStreamOperatorType.Rectangle] = "re";
    opCodes[PdfContentStreamOperatorType.SetRgbFill] = "rg";
    opCodes[PdfContentStreamOperatorType.SetRgbStroke] = "RG";
    opCodes[PdfContentStreamOperatorType.SetRenderingIntent] = "ri";
    opCodes[PdfContentStreamOperatorType.CloseStroke] = "s";
    opCodes[PdfContentStreamOperatorType.Stroke] = "S";
    opCodes[PdfContentStreamOperatorType.SetFillColor] = "sc";
    opCodes[PdfContentStreamOperatorType.SetStrokeColor] = "SC";
    opCodes[PdfContentStreamOperatorType.SetFillColorN] = "scn";
    opCodes[PdfContentStreamOperatorType.SetStrokeColorN] = "SCN";
    opCodes[PdfContentStreamOperatorType.SetShading] = "sh";
    opCodes[PdfContentStreamOperatorType.MoveStartNextTextLine] = "T*";
    opCodes[PdfContentStreamOperatorType.SetCharacterSpacing] = "Tc";
    opCodes[PdfContentStreamOperatorType.MoveTextPosition] = "Td";
    opCodes[PdfContentStreamOperatorType.MoveTextPositionSetLeading] = "TD";
    opCodes[PdfContentStreamOperatorType.SetTextFontAndSize] = "Tf";
    opCodes[PdfContentStreamOperatorType.ShowText] = "Tj";
    opCodes[PdfContentStreamOperatorType.ShowText2] = "TJ";
    opCodes[PdfContentStreamOperatorType.SetTextLeading] = "TL";
    opCodes[PdfContentStreamOperatorType.SetTextMatrix] = "Tm";
    opCodes[PdfContentStreamOperatorType.SetTextRendering] = "Tr";
    opCodes[PdfContentStreamOperatorType.SetTextRise] = "Ts";
    opCodes[PdfContentStreamOperatorType.SetWordSpacing] = "Tw";
    opCodes[PdfContentStreamOperatorType.SetTextHorizontalScaling] = "Tz";
    opCodes[PdfContentStreamOperatorType.VCurveTo] = "v";
    opCodes[PdfContentStreamOperatorType.SetLineWidth] = "w";
    opCodes[PdfContentStreamOperatorType.SetClipNonZero] = "W";
    opCodes[PdfContentStreamOperatorType.SetClipEvenOdd] = "W*";
    opCodes[PdfContentStreamOperatorType.YCurveTo] = "y";
    // The two quote operators are the apostrophe and the double quote, the latter escaped for C#.
    opCodes[PdfContentStreamOperatorType.ShowText3] = "'";
    opCodes[PdfContentStreamOperatorType.ShowText4] = "\"";
  }

  internal static string GetOpCode(PdfContentStreamOperatorType addressPosition)
  {
    return opCodes[addressPosition];
  }

  /// <summary>
  /// Same packing as TypeFromName, but over the first activeWrapper bytes of a buffer. It
  /// relies on the two matching, so "ID" read from bytes and "ID" from a string give the same type.
  /// </summary>
  internal static PdfContentStreamOperatorType TypeFromBytes(byte[] addressPosition, int activeWrapper)
  {
    int code = 0;
    int factor = 1;
    // Reads only the first activeWrapper bytes, so a buffer longer than the token can be passed. A
    // count of 0 gives 0, and a count larger than the buffer throws IndexOutOfRangeException.
    for (int i = activeWrapper - 1; i >= 0; i--)
    {
      code += addressPosition[i] * factor;
      factor *= 256;
    }
    return (PdfContentStreamOperatorType)code;
  }
}
