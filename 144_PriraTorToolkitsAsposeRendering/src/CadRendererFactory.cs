using Microsoft.Extensions.Logging;
using PriraTor.Drawing;
using Aspose.CAD.FileFormats.Cad.CadConsts;
using Aspose.CAD.FileFormats.Dwf;
using Aspose.CAD.FileFormats.Cad;
using Aspose.CAD;

namespace PriraTor.Toolkits.Aspose.Rendering;

/// <summary>
/// Creates <see cref="ICadRenderer"/> implementations.
/// </summary>
public class CadRendererFactory
{
   /// <summary>
   /// The license is applied once per process, before any image is loaded through this factory.
   /// </summary>
   static CadRendererFactory()
   {
      var license = new License();
      license.SetLicense("Aspose.Total.lic");
   }

   private readonly ILogger _logger;
   private readonly CadRenderOptions _options;

   public CadRendererFactory(ILogger logger, CadRenderOptions options)
   {
      _logger = logger;
      _options = options;
   }

   /// <summary>
   /// Create a renderer from the given stream.
   /// </summary>
   /// <exception cref="NotSupportedException"></exception>
   public ICadRenderer CreateFromStream(Stream stream)
   {
      var image = Image.Load(stream);

      // DxfImage must be tested before CadImage, since a DXF image also matches the CadImage case
      // and would otherwise go to the DWG renderer.
      switch(image)
      {
         case DxfImage dxf:
            return new DxfRenderer(_logger, dxf, _options);

         case CadImage cad:
            return new DwgRenderer(_logger, cad, _options);

         case DwfImage dwf:
            return new DwfRenderer(_logger, dwf, _options);

         // Only the unsupported image is disposed here; on the other paths the returned renderer
         // owns the image and disposes it.
         default:
            image.Dispose();
            throw new NotSupportedException($"CAD image type '{image.GetType().Name}' is not supported");
      }
   }
}
