using Microsoft.Extensions.Logging;
using Aspose.CAD;
using Aspose.CAD.ImageOptions;
using Aspose.CAD.FileFormats.Dwf;

namespace PriraTor.Toolkits.Aspose.Rendering;
internal class DwfRenderer : ICadRenderer, IDisposable
{
   private readonly ILogger _logger;
   private readonly DwfImage _image;

   private readonly CadRenderOptions _options;

   public DwfRenderer(
       ILogger logger,
       DwfImage drawing,
       CadRenderOptions options)
   {
      _logger = logger;
      _image = drawing;
      _options = options;
   }

   public IReadOnlyList<LayoutReference> GetLayouts()
   {
      // The index is the page's position in Pages, which RenderLayoutToPdf uses to find the page
      // again.
      return _image.Pages
             .Select(ConvertToLayoutReference)
             .ToArray();
   }

   /// <summary>
   /// Creates a layout reference for the <see cref="DwfPage"/> object.
   /// </summary>
   private static LayoutReference ConvertToLayoutReference(DwfPage page, int index)
   {
      return new LayoutReference
      {
         Name = page.Name,
         Index = index
      };
   }

   /// <summary>
   /// The page is found by index, while the renderer is told which layout to draw by name.
   /// </summary>
   public void RenderLayoutToPdf(Stream stream, LayoutReference layout, CancellationToken cancellation_token)
   {
      var page = _image.Pages[layout.Index];

      // Page size and units come straight from the DWF page, so no size calculation is needed
      // here.
      var rasterization_options = new CadRasterizationOptions
      {
         ContentAsBitmap = false,
         Layouts = new[] { layout.Name },
         PageWidth = Convert.ToSingle(page.PaperWidth),
         PageHeight = Convert.ToSingle(page.PaperHeight),
         UnitType = page.UnitType
      };

      // Resolution comes from the shared options, so every format renders at the same DPI.
      var pdf_options = new PdfOptions
      {
         CancellationToken = cancellation_token,
         ResolutionSettings = new ResolutionSetting(
             _options.Resolution.Horizontal,
             _options.Resolution.Vertical),
         VectorRasterizationOptions = rasterization_options
      };

      // The whole image is saved, with the Layouts filter limiting the output to the one page.
      _image.Save(stream, pdf_options);
   }

   protected virtual void Dispose(bool disposing)
   {
      if(!_isDisposed)
      {
         if(disposing)
         {
            // The image is released only on explicit disposal; afterwards the renderer cannot
            // render again.
            _image.Dispose();
         }

         _isDisposed = true;
      }
   }

   bool _isDisposed = false;

   public void Dispose()
   {
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
   }
}
