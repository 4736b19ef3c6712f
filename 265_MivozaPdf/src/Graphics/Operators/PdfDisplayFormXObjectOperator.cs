/*
 * Represents the Do operator for a form XObject referred to by name. The FormXObject getter
 * resolves that name lazily against resource dictionaries reachable from the operator's Context,
 * caches the result, and returns null when no match is found. Write emits the name, a space and
 * the opcode, or nothing at all when no name is set.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfDisplayFormXObjectOperator : PdfContentStreamOperator
{
  private PdfCosName rootCancel;

  private PdfFormXObject parentFont;

  public PdfCosName FormXObjectID
  {
    get
    {
      return rootCancel;
    }
    // Changing the ID does not clear a form that FormXObject has already cached.
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("FormXObjectID");
      }
      rootCancel = value;
    }
  }

  public PdfFormXObject FormXObject
  {
    get
    {
      // The search starts at the context's content stream dictionary, and the inner loop climbs
      // Parent links until it finds a dictionary with Resources. If that dictionary's XObject
      // entry holds a stream under FormXObjectID, the stream is wrapped and the search ends.
      // Otherwise the climb continues from that dictionary's Parent, so a nearer Resources entry
      // that lacks the name does not stop it. Running out of parents leaves the result null, and
      // the next read repeats the whole search.
      if (parentFont == null)
      {
        bool searching = true;
        PdfCosDictionary container = base.Context.ContentStreamContainer;
        while (searching)
        {
          PdfCosDictionary resources = container[PdfNames.Resources] as PdfCosDictionary;
          while (searching && resources == null)
          {
            container = container[PdfNames.Parent] as PdfCosDictionary;
            if (container == null)
            {
              searching = false;
            }
            else
            {
              resources = container[PdfNames.Resources] as PdfCosDictionary;
            }
          }
          if (resources != null)
          {
            if (resources[PdfNames.XObject] is PdfCosDictionary xObjects)
            {
              PdfCosStream formStream = xObjects[rootCancel] as PdfCosStream;
              if (formStream != null)
              {
                parentFont = new PdfFormXObject(formStream);
                searching = false;
              }
            }
          }
          if (parentFont == null && container != null)
          {
            container = container[PdfNames.Parent] as PdfCosDictionary;
            searching = container != null;
          }
        }
      }
      return parentFont;
    }
    set
    {
      if (value == null)
      {
        throw new ArgumentNullException("FormXObject");
      }
      parentFont = value;
    }
  }

  public PdfDisplayFormXObjectOperator()
    : base(PdfContentStreamOperatorType.DisplayXObject)
  {
  }

  public PdfDisplayFormXObjectOperator(PdfCosName formXObjectID)
    : base(PdfContentStreamOperatorType.DisplayXObject)
  {
    rootCancel = formXObjectID;
  }

  internal override void Write(Stream addressPosition)
  {
    if (rootCancel != null)
    {
      addressPosition.WriteText(rootCancel.Value);
      addressPosition.WriteByte(32);
      base.Write(addressPosition);
    }
  }
}
