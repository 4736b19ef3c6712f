using PriraTor.Drawing;

namespace PriraTor.Toolkits.Aspose.Rendering;
public sealed class CadRenderOptions
{
   public required Dpi Resolution { get; init; }

   /// <summary>
   /// Used as the page size when a layout cannot be found.
   /// </summary>
   public required PaperDetails UnsurePageSize { get; init; }
}
