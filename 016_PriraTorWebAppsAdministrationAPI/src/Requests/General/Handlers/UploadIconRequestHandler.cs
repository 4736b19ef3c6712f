/*
 * Turns one uploaded image into a set of site icons. After rejecting a missing or empty upload, it
 * clears the icons folder. It then writes a 180x180 touch icon and 32x32 and 16x16 PNGs from one
 * load of the upload. A second load of the upload builds a favicon.ico holding 16x16 and 32x32
 * pages. SaveResizedPng resizes the image it is given before saving it as PNG with alpha, and that
 * is why each block loads its own image.
 */
using System.IO.Abstractions;
using System.Net;
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Ico;
using Aspose.Imaging.FileFormats.Png;
using Aspose.Imaging.ImageOptions;
using MediatR;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using ResizeType = Aspose.Imaging.ResizeType;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
  public class UploadIconRequestHandler : IRequestHandler<UploadIconRequest, bool>
  {
    private readonly IFileSystem _filesystem;
    private const string IconsPath = "~/App_Data/Customisation/Icons/";

    public UploadIconRequestHandler(IFileSystem filesystem)
    {
      _filesystem = filesystem;
    }

    public async Task<bool> Handle(UploadIconRequest request, CancellationToken cancellationToken)
    {
      if (request.IconFile == null)
      {
        throw new HttpResponseException(HttpStatusCode.BadRequest, "Too many/few files being uploaded");
      }

      if (request.IconFile.Length <= 0)
      {
        throw new HttpResponseException(HttpStatusCode.BadRequest, "Empty/corrupted image");
      }

      // Ensure the Favicons directory exists and is empty
      if (!_filesystem.Directory.Exists(IconsPath))
      {
        _filesystem.Directory.CreateDirectory(IconsPath);
      }
      else
      {
        // A recursive delete followed by re-creation removes icons left from an earlier upload, so
        // afterwards the folder holds only the files written below.
        _filesystem.Directory.Delete(IconsPath, true);
        _filesystem.Directory.CreateDirectory(IconsPath);
      }

      // The three saves below resize this one loaded image in turn, so the sizes run from largest
      // to smallest: 180x180, then 32x32, then 16x16.
      using (var inputStream = request.IconFile.OpenReadStream())
      using (var image = Image.Load(inputStream))
      {
        // Save Apple Touch Icon (180x180)
        using(var appleTouchIconFileStream = _filesystem.FileInfo.FromFileName(Path.Combine(IconsPath, "apple-touch-icon.png")).Create())
        {
          SaveResizedPng(image, 180, 180, appleTouchIconFileStream);
        }

        // Save 32x32 PNG
        using(var icon32FileStream = _filesystem.FileInfo.FromFileName(Path.Combine(IconsPath, "favicon-32x32.png")).Create())
        {
          SaveResizedPng(image, 32, 32, icon32FileStream);
        }

        // Save 16x16 PNG
        using(var icon16FileStream = _filesystem.FileInfo.FromFileName(Path.Combine(IconsPath, "favicon-16x16.png")).Create())
        {
          SaveResizedPng(image, 16, 16, icon16FileStream);
        }
      }

      // Create favicon.ico with multiple sizes
      using (var inputStream = request.IconFile.OpenReadStream())
      using (var image = Image.Load(inputStream))
      {
        // Create temporary PNG streams for different sizes
        using (var temp16Stream = new MemoryStream())
        using (var temp32Stream = new MemoryStream())
        {
          SaveResizedPng(image, 16, 16, temp16Stream);
          SaveResizedPng(image, 32, 32, temp32Stream);

          // Both memory streams are rewound so that Image.Load reads the PNG just written instead
          // of starting at its end.
          temp16Stream.Position = 0;
          temp32Stream.Position = 0;

          // Create ICO with multiple sizes
          using (var icoImage = new IcoImage(image, new IcoOptions()))
          {
            // The ICO starts from the loaded image and then gets the 16x16 and 32x32 PNGs as
            // further pages.
            icoImage.AddPage(Image.Load(temp16Stream));
            icoImage.AddPage(Image.Load(temp32Stream));

            // Create overwrites any file of the same name; none remains here after the folder was
            // cleared.
            using (var faviconFileStream = _filesystem.FileInfo.FromFileName(Path.Combine(IconsPath, "favicon.ico")).Create())
            {
              icoImage.Save(faviconFileStream);
            }
          }
        }
      }

      // Reaching this line always returns true; any failure surfaces as an exception instead.
      return true;
    }

    /// <summary>
    /// Resizes the passed image in place with nearest-neighbour sampling, then writes it to the
    /// stream as truecolour PNG with alpha. The stream stays open, so the caller can rewind or
    /// dispose it.
    /// </summary>
    private void SaveResizedPng(Image original, int width, int height, Stream outputStream)
    {
      original.Resize(width, height, ResizeType.NearestNeighbourResample);
      var pngOptions = new PngOptions
      {
        ColorType = PngColorType.TruecolorWithAlpha
      };
      original.Save(outputStream, pngOptions);
    }
  }

}
