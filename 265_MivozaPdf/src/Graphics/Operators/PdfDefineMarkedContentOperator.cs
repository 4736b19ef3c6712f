/*
 * Represents the MP operator, a marked-content point that carries only a tag. Write outputs the
 * tag's Value text and a space when a tag is set, then the opcode. The Tag setter rejects null,
 * but the default constructor leaves the tag null, and Write then emits only the opcode.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfDefineMarkedContentOperator : PdfContentStreamOperator
{
  private PdfCosName handlerLength;

  public PdfDefineMarkedContentOperator()
    : base(PdfContentStreamOperatorType.DefineMarkedContent)
  {
  }

  public PdfDefineMarkedContentOperator(PdfCosName tag)
    : base(PdfContentStreamOperatorType.DefineMarkedContent)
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
