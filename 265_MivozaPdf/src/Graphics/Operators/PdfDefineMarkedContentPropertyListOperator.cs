/*
 * Represents the DP operator, a marked-content point with a tag and a property list that must be a
 * COS name or a COS dictionary. The Properties setter enforces that rule and rejects null, while
 * the constructor stores its arguments unchecked.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfDefineMarkedContentPropertyListOperator : PdfContentStreamOperator
{
  private PdfCosName handlerLength;

  private PdfCosObject outputCache;

  public PdfDefineMarkedContentPropertyListOperator()
    : base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
  {
  }

  public PdfDefineMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties)
    : base(PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
  {
    handlerLength = tag;
    outputCache = properties;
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

  public PdfCosObject Properties
  {
    get
    {
      return outputCache;
    }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("Properties");
      }
      if (value.Type != PdfCosObjectType.Name)
      {
        if (value.Type != PdfCosObjectType.Dictionary)
        {
          throw new ArgumentOutOfRangeException("Properties", "Properties must be either a COS name or a COS dictionary.");
        }
      }
      outputCache = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    // The tag is written as its Value text, while the properties go through DetachPlugin, and the
    // writer is created only when properties exist. Each part that is present ends with a space,
    // and the opcode always follows, even when both parts are null.
    if (handlerLength != null)
    {
      addressPosition.WriteText(handlerLength.Value);
      addressPosition.WriteByte(32);
    }
    if (outputCache != null)
    {
      ConditionInvoker cosWriter = new ConditionInvoker(0, addressPosition, new XmlFile(), false);
      outputCache.DetachPlugin(cosWriter, 0L);
      addressPosition.WriteByte(32);
    }
    base.Write(addressPosition);
  }
}
