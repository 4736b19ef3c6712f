/*
 * Fixed set of print options: the source pages, which must be given, plus the page index, page
 * selection, zoom on/off and factor, and crop rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using PriraTor.Core.Printing;

namespace PriraTor.Desktop.Printing
{
   internal class PrintDialogOptions
   {
      public required List<PrintSourcePage> SourcePages { get; init; }
      public int PageIndex { get; init; }
      public PrintingPages PrintPages { get; init; }
      public bool ZoomEnabled { get; init; }
      public double ZoomFactor { get; init; }
      public Rectangle CropRect { get; init; }
   }
}
