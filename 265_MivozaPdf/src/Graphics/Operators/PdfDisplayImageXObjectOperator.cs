/*
 * Represents the Do operator for an image XObject, named by ImageID and optionally backed by its
 * stream. On first read, Image is built from that stream through PdfImageDecoder.AllocatePath and
 * then cached. The public constructors leave the stream null, so Image stays null for them. Write
 * emits the name, a space and the opcode, or nothing when ImageID is null.
 */
using PdfImageDecoder = Mivoza.Pdf.Imaging.PdfImageDecoder;
using System;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfDisplayImageXObjectOperator : PdfContentStreamOperator
{
  private PdfCosStream cancelPosition;

  private PdfCosName childName;

  private PdfVisualImage messageAvailable;

  public PdfCosName ImageID
  {
    get
    {
      return childName;
    }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("ImageID");
      }
      childName = value;
    }
  }

  public PdfVisualImage Image
  {
    get
    {
      if (messageAvailable == null)
      {
        if (cancelPosition != null)
        {
          messageAvailable = PdfImageDecoder.AllocatePath(cancelPosition);
        }
      }
      return messageAvailable;
    }
  }

  public PdfDisplayImageXObjectOperator()
    : base(PdfContentStreamOperatorType.DisplayXObject)
  {
  }

  public PdfDisplayImageXObjectOperator(PdfCosName imageID)
    : this(imageID, null)
  {
  }

  /// <summary>
  /// Only this internal constructor supplies the stream, and no member changes it afterwards.
  /// </summary>
  internal PdfDisplayImageXObjectOperator(PdfCosName addressPosition, PdfCosStream activeWrapper)
    : base(PdfContentStreamOperatorType.DisplayXObject)
  {
    childName = addressPosition;
    cancelPosition = activeWrapper;
  }

  internal override void Write(Stream addressPosition)
  {
    if (childName != null)
    {
      addressPosition.WriteText(childName.Value);
      addressPosition.WriteByte(32);
      base.Write(addressPosition);
    }
  }
}
