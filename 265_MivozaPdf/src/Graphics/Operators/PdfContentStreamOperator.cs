using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

/// <summary>
/// Base class for all content-stream operators. The base writer emits only the opcode, and
/// subclasses write their operands first and then call it.
/// </summary>
public partial class PdfContentStreamOperator
{
  private static Dictionary<PdfContentStreamOperatorType, string> namesLength;

  private PdfContentStreamContainer containerInstance;

  private PdfContentStreamOperatorType filterHeader;

  public PdfContentStreamContainer Context
  {
    get
    {
      return containerInstance;
    }
    internal set
    {
      containerInstance = value;
    }
  }

  public PdfContentStreamOperatorType Type
  {
    get
    {
      return filterHeader;
    }
    set
    {
      filterHeader = value;
    }
  }

  public string OpCode
  {
    get
    {
      // The lookup throws KeyNotFoundException if Type has no entry in the table below.
      return namesLength[filterHeader];
    }
  }

  public PdfContentStreamOperator(PdfContentStreamOperatorType type)
  {
    filterHeader = type;
  }

  internal virtual void ResolveDialog(Stream addressPosition)
  {
    addressPosition.SortCommand(namesLength[filterHeader]);
  }

  /// <summary>
  /// Packs a name's characters into an integer in big-endian order, one byte per character. For
  /// example, "cm" gives 0x63*256 + 0x6D = 0x636D. The enum values must be built the same way for
  /// the cast to match. Names longer than four characters overflow int.
  /// </summary>
  internal static PdfContentStreamOperatorType DisablePartition(string addressPosition)
  {
    int code = 0;
    int factor = 1;
    for (int i = addressPosition.Length - 1; i >= 0; i--)
    {
      // Each char is treated as one byte. A char above 255 would mix into the neighbouring
      // position.
      code += addressPosition[i] * factor;
      factor *= 256;
    }
    return (PdfContentStreamOperatorType)code;
  }

  static PdfContentStreamOperator()
  {
    // The table must hold every type that gets written, because a missing entry throws during
    // output.
    namesLength = new Dictionary<PdfContentStreamOperatorType, string>();
    namesLength[PdfContentStreamOperatorType.CloseFillNonZeroStroke] = "b";
    namesLength[PdfContentStreamOperatorType.FillNonZeroStroke] = "B";
    namesLength[PdfContentStreamOperatorType.CloseFillEvenOddStroke] = "b*";
    namesLength[PdfContentStreamOperatorType.FillEvenOddStroke] = "B*";
    namesLength[PdfContentStreamOperatorType.BeginMarkedContentPropertyList] = "BDC";
    namesLength[PdfContentStreamOperatorType.BeginImage] = "BI";
    namesLength[PdfContentStreamOperatorType.BeginMarkedContent] = "BMC";
    namesLength[PdfContentStreamOperatorType.BeginText] = "BT";
    namesLength[PdfContentStreamOperatorType.BeginCompatibilitySection] = "BX";
    namesLength[PdfContentStreamOperatorType.CCurveTo] = "c";
    namesLength[PdfContentStreamOperatorType.ConcatenateMatrix] = "cm";
    namesLength[PdfContentStreamOperatorType.SetFillColorSpace] = "cs";
    namesLength[PdfContentStreamOperatorType.SetStrokeColorSpace] = "CS";
    namesLength[PdfContentStreamOperatorType.SetLineDashPattern] = "d";
    namesLength[PdfContentStreamOperatorType.SetType3GlyphWidth] = "d0";
    namesLength[PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox] = "d1";
    namesLength[PdfContentStreamOperatorType.DisplayXObject] = "Do";
    namesLength[PdfContentStreamOperatorType.DefineMarkedContentPropertyList] = "DP";
    namesLength[PdfContentStreamOperatorType.EndImage] = "EI";
    namesLength[PdfContentStreamOperatorType.EndMarkedContent] = "EMC";
    namesLength[PdfContentStreamOperatorType.EndText] = "ET";
    namesLength[PdfContentStreamOperatorType.EndCompatibilitySection] = "EX";
    namesLength[PdfContentStreamOperatorType.FillNonZero] = "f";
    namesLength[PdfContentStreamOperatorType.FillNonZero2] = "F";
    namesLength[PdfContentStreamOperatorType.FillOddEven] = "f*";
    namesLength[PdfContentStreamOperatorType.SetGrayFill] = "g";
    namesLength[PdfContentStreamOperatorType.SetGrayStroke] = "G";
    namesLength[PdfContentStreamOperatorType.SetGraphicsState] = "gs";
    namesLength[PdfContentStreamOperatorType.CloseSubpath] = "h";
    namesLength[PdfContentStreamOperatorType.SetFlatnessTolerance] = "i";
    namesLength[PdfContentStreamOperatorType.BeginImageData] = "ID";
    namesLength[PdfContentStreamOperatorType.SetLineJoin] = "j";
    namesLength[PdfContentStreamOperatorType.SetLineCap] = "J";
    namesLength[PdfContentStreamOperatorType.SetCmykFill] = "k";
    namesLength[PdfContentStreamOperatorType.SetCmykStroke] = "K";
    namesLength[PdfContentStreamOperatorType.LineTo] = "l";
    namesLength[PdfContentStreamOperatorType.MoveTo] = "m";
    namesLength[PdfContentStreamOperatorType.SetMiterLimit] = "M";
    namesLength[PdfContentStreamOperatorType.DefineMarkedContent] = "MP";
    namesLength[PdfContentStreamOperatorType.EndPath] = "n";
    namesLength[PdfContentStreamOperatorType.SaveGraphicsState] = "q";
    namesLength[PdfContentStreamOperatorType.RestoreGraphicsState] = "Q";
    namesLength[PdfContentStreamOperatorType.Rectangle] = "re";
    namesLength[PdfContentStreamOperatorType.SetRgbFill] = "rg";
    namesLength[PdfContentStreamOperatorType.SetRgbStroke] = "RG";
    namesLength[PdfContentStreamOperatorType.SetRenderingIntent] = "ri";
    namesLength[PdfContentStreamOperatorType.CloseStroke] = "s";
    namesLength[PdfContentStreamOperatorType.Stroke] = "S";
    namesLength[PdfContentStreamOperatorType.SetFillColor] = "sc";
    namesLength[PdfContentStreamOperatorType.SetStrokeColor] = "SC";
    namesLength[PdfContentStreamOperatorType.SetFillColorN] = "scn";
    namesLength[PdfContentStreamOperatorType.SetStrokeColorN] = "SCN";
    namesLength[PdfContentStreamOperatorType.SetShading] = "sh";
    namesLength[PdfContentStreamOperatorType.MoveStartNextTextLine] = "T*";
    namesLength[PdfContentStreamOperatorType.SetCharacterSpacing] = "Tc";
    namesLength[PdfContentStreamOperatorType.MoveTextPosition] = "Td";
    namesLength[PdfContentStreamOperatorType.MoveTextPositionSetLeading] = "TD";
    namesLength[PdfContentStreamOperatorType.SetTextFontAndSize] = "Tf";
    namesLength[PdfContentStreamOperatorType.ShowText] = "Tj";
    namesLength[PdfContentStreamOperatorType.ShowText2] = "TJ";
    namesLength[PdfContentStreamOperatorType.SetTextLeading] = "TL";
    namesLength[PdfContentStreamOperatorType.SetTextMatrix] = "Tm";
    namesLength[PdfContentStreamOperatorType.SetTextRendering] = "Tr";
    namesLength[PdfContentStreamOperatorType.SetTextRise] = "Ts";
    namesLength[PdfContentStreamOperatorType.SetWordSpacing] = "Tw";
    namesLength[PdfContentStreamOperatorType.SetTextHorizontalScaling] = "Tz";
    namesLength[PdfContentStreamOperatorType.VCurveTo] = "v";
    namesLength[PdfContentStreamOperatorType.SetLineWidth] = "w";
    namesLength[PdfContentStreamOperatorType.SetClipNonZero] = "W";
    namesLength[PdfContentStreamOperatorType.SetClipEvenOdd] = "W*";
    namesLength[PdfContentStreamOperatorType.YCurveTo] = "y";
    namesLength[PdfContentStreamOperatorType.ShowText3] = "'";
    namesLength[PdfContentStreamOperatorType.ShowText4] = "\"";
  }

  internal static string ShowGroup(PdfContentStreamOperatorType addressPosition)
  {
    return namesLength[addressPosition];
  }

  /// <summary>
  /// Same packing as DisablePartition, but over the first activeWrapper bytes of a buffer. It
  /// relies on the two matching, so "ID" read from bytes and "ID" from a string give the same type.
  /// </summary>
  internal static PdfContentStreamOperatorType OpenFunction(byte[] addressPosition, int activeWrapper)
  {
    int code = 0;
    int factor = 1;
    for (int i = activeWrapper - 1; i >= 0; i--)
    {
      code += addressPosition[i] * factor;
      factor *= 256;
    }
    return (PdfContentStreamOperatorType)code;
  }
}
