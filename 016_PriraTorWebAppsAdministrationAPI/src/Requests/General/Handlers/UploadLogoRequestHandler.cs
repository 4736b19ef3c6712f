/*
 * Stores one uploaded logo as the customisation logo file and flags the settings as having a
 * custom logo. The upload must be exactly one non-null, non-empty file. A file whose name contains
 * none of .png, .jpg or .jpeg is loaded as an image and re-encoded to PNG in memory; any other
 * file is copied byte for byte. The settings are saved only after the copy into the logo file
 * completes.
 */
using System.IO.Abstractions;
using System.Net;
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Png;
using Aspose.Imaging.ImageOptions;
using PriraTor.WebApps.Administration.Infrastructure;
using Microsoft.Extensions.Logging;
using MediatR;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class UploadLogoRequestHandler : IRequestHandler<UploadLogoRequest, bool>
    {
        private readonly ILogger<UploadLogoRequestHandler> _logger;
        private readonly IFileSystem _filesystem;
        private readonly SettingsManager _settingsManager;

        private const string LogoPath = @"~/App_Data/Customisation/logo.png";

        public UploadLogoRequestHandler(ILogger<UploadLogoRequestHandler> logger, IFileSystem filesystem, SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _logger = logger;
            _filesystem = filesystem;
        }

        public async Task<bool> Handle(UploadLogoRequest request, CancellationToken cancellationToken)
        {
            // Zero files and two or more files both fail here, before anything is read.
            if (request.FileCollection.Count != 1)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Too many/few files being uploaded");
            }

            var logoFile = request.FileCollection.First();

            if (logoFile == null)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Too many/few files being uploaded");
            }

            if (logoFile.Length <= 0)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Empty/corrupted image");
            }

            Stream? inputStream;

            // The name is lower-cased and searched for the extension text, so Photo.JPEG is copied
            // unchanged while logo.bmp is re-encoded.
            if (!logoFile.FileName.ToLower().Contains(".png") && (!logoFile.FileName.ToLower().Contains(".jpg") && !logoFile.FileName.ToLower().Contains(".jpeg")))
            {
                using var imageStream = logoFile.OpenReadStream();
                using var image = Image.Load(imageStream);
                // The PNG is written to a memory stream that is rewound so the copy below starts
                // at its first byte; the source stream and image are disposed when this block
                // ends.
                inputStream = new MemoryStream();

                //Save PNG if not jpg or png (i.e. bmp or gif as they are not supported)
                PngOptions pngOptions = new PngOptions();
                image.Save(inputStream, pngOptions);
                inputStream.Position = 0;
            }
            else
            {
                // Opened here, but disposed only by the finally below, which covers both branches.
                inputStream = logoFile.OpenReadStream();
            }

            try
            {
                // FileMode.Create truncates an existing logo, so a new upload replaces the old
                // file entirely.
                await using (var fs = _filesystem.FileStream.Create(LogoPath, FileMode.Create))
                {
                    await inputStream.CopyToAsync(fs);
                    // The flag is set and saved only after CopyToAsync returns, so a failed copy
                    // leaves the setting unchanged.
                    _settingsManager.Cached.GeneralSettings.HasCustomLogo = true;
                    await _settingsManager.Save(true);
                    return true;
                }
            }
            finally
            {
                inputStream?.Dispose();
            }
        }
    }
}
