/*
 * Represents the BDC operator, which pairs a tag with a property list given either inline as a
 * dictionary or as a name. The Properties setter rejects null and any object that is neither a COS
 * name nor a COS dictionary. The two-argument constructor stores its arguments without these
 * checks.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfBeginMarkedContentPropertyListOperator : PdfContentStreamOperator
{
  private PdfCosName handlerLength;

  private PdfCosObject outputCache;

  public PdfBeginMarkedContentPropertyListOperator()
    : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
  {
  }

  public PdfBeginMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties)
    : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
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
    // Both the tag and the properties go through DetachPlugin with one shared writer, each
    // followed by a space, before the base writes the opcode. A null part is simply left out.
    // PdfDefineMarkedContentPropertyListOperator differs here, because it writes its tag as raw
    // Value text.
    ConditionInvoker cosWriter = new ConditionInvoker(0, addressPosition, new XmlFile(), false);
    if (handlerLength != null)
    {
      handlerLength.DetachPlugin(cosWriter, 0L);
      addressPosition.WriteByte(32);
    }
    if (outputCache != null)
    {
      outputCache.DetachPlugin(cosWriter, 0L);
      addressPosition.WriteByte(32);
    }
    base.Write(addressPosition);
  }
}
