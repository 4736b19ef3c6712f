/*
 * Stores one uploaded image as the custom logo and sets HasCustomLogo in the saved settings. The
 * request must hold exactly one non-empty file, or a BadRequest HttpResponseException is thrown. A
 * file whose name contains .png, .jpg or .jpeg is copied as-is. Any other file is decoded with
 * Aspose.Imaging and re-encoded as PNG in memory first. Either way, the bytes go to a fixed path
 * that overwrites any earlier logo, and the flag is saved only after the copy.
 */
using System.IO.Abstractions;
using Aspose.Imaging;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class UploadLogoRequestHandler : IRequestHandler<UploadLogoRequest, bool>
    {
        /// <summary>
        /// Shared with RemoveLogoRequestHandler; both must name the same file.
        /// </summary>
        private const string LogoPath = "~/App_Data/Customisation/logo.png";
        private readonly ILogger<UploadLogoRequestHandler> _logger;
        private readonly IFileSystem _filesystem;
        private readonly SettingsManager _settingsManager;
        public UploadLogoRequestHandler(ILogger<UploadLogoRequestHandler> logger, IFileSystem filesystem, SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _logger = logger;
            _filesystem = filesystem;
        }

        public async Task<bool> Handle(UploadLogoRequest request, CancellationToken cancellationToken)
        {
            // Zero files and two or more files both fail here with the same message.
            if (request.FileCollection.Count != 1)
                throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest,"Too many/few files being uploaded");

            var file = request.FileCollection.First();
            if (file == null)
                throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, "Too many/few files being uploaded");
            
            // A zero-length upload is rejected before any decoding is tried.
            if (file.Length <= 0)
                throw new HttpResponseException(System.Net.HttpStatusCode.BadRequest, "Empty/corrupted image");

            Stream? inputStream;
            // The test is a lowercase substring match on the name, not an extension check. So
            // "logo.png.bmp" takes the copy path, and JPEG bytes are stored unchanged under the
            // .png name.
            if (!file.FileName.ToLower().Contains(".png") && !file.FileName.ToLower().Contains(".jpg") &&
                !file.FileName.ToLower().Contains(".jpeg"))
            {
                using (var imageStream = file.OpenReadStream())
                using (var image = Image.Load(imageStream))
                {
                    inputStream = new MemoryStream();
                    var options = new Aspose.Imaging.ImageOptions.PngOptions();
                    image.Save(inputStream, options);
                    // Rewinds the memory stream after writing, so the copy below starts at the
                    // first byte instead of at the end.
                    inputStream.Position = 0;
                }
            }
            else
            {
                inputStream = file.OpenReadStream();
            }

            try
            {
                // FileMode.Create truncates an existing logo. This stream stays open until the try
                // block ends, so the save below runs before it is closed.
                await using var fs = _filesystem.FileStream.Create(LogoPath, FileMode.Create);
                await inputStream.CopyToAsync(fs);
                // The flag is set only after the copy completes; if the copy throws, the settings
                // stay untouched.
                _settingsManager.Cached.GeneralSettings.HasCustomLogo = true;
                await _settingsManager.Save(true);

                return true;
            }
            finally
            {
                // Disposes the input stream, whether it is a memory stream or the upload stream,
                // on success and on failure alike.
                inputStream?.Dispose();
            }
        }
    }
}
