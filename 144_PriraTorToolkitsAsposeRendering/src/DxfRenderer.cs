using PriraTor.Drawing;
using Aspose.CAD;
using Aspose.CAD.ImageOptions;
using Aspose.CAD.FileFormats.Cad;
using Aspose.CAD.FileFormats.Cad.CadObjects;
using CadSize = Aspose.CAD.SizeF;
using Microsoft.Extensions.Logging;

namespace PriraTor.Toolkits.Aspose.Rendering;
internal class DxfRenderer : ICadRenderer, IDisposable
{
   private readonly ILogger _logger;
   private readonly DxfImage _image;
   private readonly CadRenderOptions _options;

   public DxfRenderer(
       ILogger logger,
       DxfImage drawing,
       CadRenderOptions options)
   {
      _logger = logger;
      _image = drawing;
      _options = options;
   }

   public IReadOnlyList<LayoutReference> GetLayouts()
   {
      // Each position becomes the layout's index; rendering uses only the name.
      return _image.Layouts
             .Keys
             .Select(CreateLayoutReference)
             .ToArray();
   }

   private static LayoutReference CreateLayoutReference(string name, int index)
   {
      return new LayoutReference
      {
         Name = name,
         Index = index
      };
   }

   public void RenderLayoutToPdf(Stream stream, LayoutReference layout_reference, CancellationToken cancellation_token)
   {
      // The layout is looked up by name; when it is null the configured fallback page size is
      // used.
      var layout = _image.Layouts[layout_reference.Name];

      var page_size = GetPageSizeInInches(layout);

      // The page size is in inches, so UnitType must stay Inch to match it.
      var rasterization_options = new CadRasterizationOptions
      {
         ContentAsBitmap = false,
         Layouts = new[] { layout_reference.Name },
         PageWidth = page_size.Width,
         PageHeight = page_size.Height,
         UnitType = UnitType.Inch
      };

      var pdf_options = new PdfOptions
      {
         CancellationToken = cancellation_token,
         ResolutionSettings = new ResolutionSetting(
             _options.Resolution.Horizontal,
             _options.Resolution.Vertical),
         VectorRasterizationOptions = rasterization_options
      };

      // Only the named layout is written to the stream.
      _image.Save(stream, pdf_options);
   }

   /// <summary>
   /// Calculates the page size to use for the given layout.
   /// </summary>
   private CadSize GetPageSizeInInches(CadLayout? layout)
   {
      if(layout is null)
      {
         // The configured paper length is used as the page height.
         return new CadSize(
             Convert.ToSingle(_options.UnsurePageSize.PaperWidthInches),
             Convert.ToSingle(_options.UnsurePageSize.PaperLengthInches));
      }

      // A NotSupportedException from the calculator for unknown plot units passes up to the
      // caller.
      var calculator = new CadPageSizeCalculator();
      return calculator.CalculateSizeInInches(layout);
   }

   protected virtual void Dispose(bool disposing)
   {
      if(!_isDisposed)
      {
         if(disposing)
         {
            // The renderer owns the DXF image from the factory and releases it here.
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
