/*
 * Redaction context: a content dictionary wrapper that carries three parallel lists, where
 * RedactionAreas[i] pairs with RedactTypes[i] and IncludePartialFlags[i].
 */
using System.Collections.Generic;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Redaction;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
     internal class FileType : DiskDesigner
     {
          /// <summary>
          /// ActivatorSerializer reads all three lists at the same index, and RedactForm copies
          /// them together, so they must stay the same length.
          /// </summary>
          private List<PdfStandardRectangle> redactionAreas;
          private List<PdfContentRedactType> redactTypes;
          private List<bool> includePartialFlags;

          internal FileType(PdfCosDictionary dictionary) : base(dictionary)
          {
               redactionAreas = new List<PdfStandardRectangle>();
               SortAspect = new PdfEncodingCollection();
               redactTypes = new List<PdfContentRedactType>();
               includePartialFlags = new List<bool>();
          }

          internal List<PdfStandardRectangle> RedactionAreas
          {
              get
              {
                   return redactionAreas;
              }
         }

         internal List<PdfContentRedactType> RedactTypes
         {
              get
              {
                   return redactTypes;
              }
         }

         internal List<bool> IncludePartialFlags
         {
              get
              {
                   return includePartialFlags;
              }
         }
     }
}
