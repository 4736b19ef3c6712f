/*
 * Holds an inline image, meaning its dictionary and its raw sample bytes, and writes it into a
 * content stream as one complete block: BI, the key/value lines, ID, the data, then EI. Write
 * emits nothing at all when the dictionary is null. It writes all three keywords itself and does
 * not call the base Write, which would add only the ID opcode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfBeginImageDataOperator : PdfContentStreamOperator
{
  private PdfCosDictionary addressPosition;

  private PdfCosName activeWrapper;

  private PdfCosObject activeSyncObject;

  private byte[] previousValues;

  public PdfBeginImageDataOperator()
    : base(PdfContentStreamOperatorType.BeginImageData)
  {
  }

  public PdfBeginImageDataOperator(PdfCosDictionary imageDictionary, byte[] imageData)
    : base(PdfContentStreamOperatorType.BeginImageData)
  {
    addressPosition = imageDictionary;
    previousValues = imageData;
  }

  public PdfCosDictionary ImageDictionary
  {
    get
    {
      return addressPosition;
    }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("ImageDictionary");
      }
      addressPosition = value;
    }
  }

  public PdfCosName OriginalColorSpaceID
  {
    get
    {
      return activeWrapper;
    }
    set
    {
      activeWrapper = value;
    }
  }

  public PdfCosObject OriginalColorSpace
  {
    get
    {
      return activeSyncObject;
    }
    set
    {
      activeSyncObject = value;
    }
  }

  public byte[] ImageData
  {
    get
    {
      return previousValues;
    }
    set
    {
      previousValues = value;
    }
  }

  internal override void Write(Stream addressPosition)
  {
    if (this.addressPosition != null)
    {
      // When the dictionary's ColorSpace entry is the very object held in OriginalColorSpace (a
      // reference comparison, not a value comparison), it is replaced by OriginalColorSpaceID
      // before writing. The dictionary itself is changed, so the swap is still in place after
      // Write returns.
      if ((object)this.addressPosition[PdfNames.ColorSpace] == (object)activeSyncObject && activeWrapper != null)
      {
        this.addressPosition[PdfNames.ColorSpace] = (PdfCosObject)activeWrapper;
      }
      addressPosition.WriteText("BI\n");
      ConditionInvoker cosWriter = new ConditionInvoker(0, addressPosition, new XmlFile(), false);
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in this.addressPosition.RemoveActivator)
      {
        addressPosition.WriteText(item.Key.Value);
        addressPosition.WriteByte(32);
        // An entry held as a PdfCosDictionaryContainer is written by passing its HidePackage to
        // DeleteBuilder and then the text "0 R". Every other value goes through DetachPlugin with
        // the one writer created above. Each entry ends with a newline.
        if (item.Value is PdfCosDictionaryContainer container)
        {
          addressPosition.DeleteBuilder(container.HidePackage);
          addressPosition.WriteText("0 R");
        }
        else
        {
          item.Value.DetachPlugin(cosWriter, 0L);
        }
        addressPosition.WriteByte(10);
      }
      addressPosition.WriteText("ID\n");
      // The image bytes follow the ID line unchanged, and a newline and EI close the block.
      addressPosition.Write(previousValues, 0, previousValues.Length);
      addressPosition.WriteByte(10);
      addressPosition.WriteText("EI\n");
    }
  }
}
