/*
 * Represents the BMC operator: a tag name followed by the opcode. Write outputs the tag's Value
 * text and a space when a tag is set, then the base writes the opcode. An operator made with the
 * default constructor therefore writes only the opcode.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfBeginMarkedContentOperator : PdfContentStreamOperator
{
  private PdfCosName handlerLength;

  public PdfBeginMarkedContentOperator()
    : base(PdfContentStreamOperatorType.BeginMarkedContent)
  {
  }

  public PdfBeginMarkedContentOperator(PdfCosName tag)
    : base(PdfContentStreamOperatorType.BeginMarkedContent)
  {
    handlerLength = tag;
  }

  public PdfCosName Tag
  {
    get
    {
      return handlerLength;
    }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("Tag");
      }
      handlerLength = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    if (handlerLength != null)
    {
      addressPosition.WriteText(handlerLength.Value);
      addressPosition.WriteByte(32);
    }
    base.Write(addressPosition);
  }
}
