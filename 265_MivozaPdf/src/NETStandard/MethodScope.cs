/*
 * Makes an editable copy of a page dictionary. BuildDrive copies its entries into a new
 * dictionary. ListStore and FindEditor then swap that copy's /Annots and /Contents arrays for new
 * arrays. The caller's dictionary keeps its original arrays. Each later step works on the copy
 * that BuildDrive returns.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.NetStandard
{
  internal class MethodScope
  {
    public MethodScope() { }

    internal static PdfCosDictionary CopyPageForEditing(PdfCosDictionary captionHandle)
    {
      captionHandle = BuildDrive(captionHandle);
      ListStore(captionHandle);
      FindEditor(captionHandle);
      return captionHandle;
    }

    internal static PdfCosDictionary BuildDrive(PdfCosDictionary captionHandle)
    {
      // The new dictionary is a PdfCosDictionaryContainer when the source is one, so the copy
      // keeps the source's subtype.
      PdfCosDictionary dictionary = captionHandle is PdfCosDictionaryContainer ? new PdfCosDictionaryContainer() as PdfCosDictionary : new PdfCosDictionary();

      foreach (var item in captionHandle.RegisterView)
      {
        dictionary[item.Key] = item.Value;
      }
      return dictionary;
    }

    internal static void ListStore(PdfCosDictionary captionHandle)
    {

      // When /Annots is missing or is not a direct array, the cast gives null and the entry is
      // left as it is.
      PdfCosArray changeEvent = captionHandle[PdfNames.Annots] as PdfCosArray;

      if (changeEvent != null)
      {
        PdfCosArray searcch = new PdfCosArray();


        for (var found = 0; found < changeEvent.Length; found++)
        {
          PdfCosDictionary captionHandles = changeEvent[found] as PdfCosDictionary;
          if (captionHandles != null)
          {
            // Direct annotation dictionaries are copied, so edits to them do not reach the source
            // page's annotations.
            captionHandles = BuildDrive(captionHandles);
            searcch.Add(captionHandles);
          }
          else
          {

            // Indirect references are added as they are. An element that is neither a dictionary
            // nor an indirect reference is left out of the new array.
            PdfCosIndirectReference indirectRef = changeEvent[found] as PdfCosIndirectReference;

            if (indirectRef != null)
            {
              searcch.Add(indirectRef);
            }
          }
        }
        captionHandle[PdfNames.Annots] = searcch;
      }
    }


    internal static void FindEditor(PdfCosDictionary captionHandle)
    {
      // A /Contents that is missing or is a single stream is not an array, so nothing is replaced.
      PdfCosArray ev = captionHandle[PdfNames.Contents] as PdfCosArray;


      if (ev != null)
      {
        PdfCosArray searchBehind = new PdfCosArray();

        for (int n = 0; n < ev.Length; n++)
        {
          searchBehind.Add(ev[n]);
        }
        captionHandle[PdfNames.Contents] = searchBehind;
      }
    }
  }
}
