/*
 * Maps between the display names of six PDF formats and the matching PdfFormats values in both
 * directions, and lists the names in a fixed order.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Pdf
{
   internal static class PdfFormatNames
   {
      public const string Pdf1_3 = "PDF 1.3";
      public const string Pdf1_4 = "PDF 1.4";
      public const string Pdf1_7 = "PDF 1.7";
      public const string PdfA1a = "PDF/A-1a";
      public const string PdfA1b = "PDF/A-1b";
      public const string PdfA2b = "PDF/A-2b";

      public static string[] All
      {
         // A new array is built on each read, so a caller that changes it does not affect other
         // callers.
         get { return new[] { Pdf1_3, Pdf1_4, Pdf1_7, PdfA1a, PdfA1b, PdfA2b }; }
      }

      public static PdfFormats ToEnum(string input)
      {
         // Matching is exact and case-sensitive; any other text, including null, throws an
         // ArgumentException whose message is "input".
         switch (input)
         {
            case Pdf1_3:
               return PdfFormats.Pdf13;
            case Pdf1_4:
               return PdfFormats.Pdf14;
            case Pdf1_7:
               return PdfFormats.Pdf17;
            case PdfA1a:
               return PdfFormats.PdfA1a;
            case PdfA1b:
               return PdfFormats.PdfA1b;
            case PdfA2b:
               return PdfFormats.PdfA2b;
            default:
               throw new ArgumentException("input");
         }
      }

      public static string FromEnum(PdfFormats input)
      {
         switch (input)
         {
            case PdfFormats.Pdf13:
               return Pdf1_3;
            case PdfFormats.Pdf14:
               return Pdf1_4;
            case PdfFormats.Pdf17:
               return Pdf1_7;
            case PdfFormats.PdfA1a:
               return PdfA1a;
            case PdfFormats.PdfA1b:
               return PdfA1b;
            case PdfFormats.PdfA2b:
               return PdfA2b;
            default:
               // Reached for any PdfFormats value not listed above, with the same exception as
               // ToEnum.
               throw new ArgumentException("input");
         }
      }
   }
}
