/*
 * Removes the custom logo file and clears the HasCustomLogo flag in the cached settings, which are
 * then saved. It returns false and changes nothing when no logo file exists.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;
using NodaTime;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class RemoveLogoRequestHandler : IRequestHandler<RemoveLogoRequest, bool>
    {
        private readonly IFileSystem _filesystem;
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Same path that UploadLogoRequestHandler writes to; both must match for upload and
        /// removal to act on one file.
        /// </summary>
        private const string CustomPath = "~/App_Data/Customisation/logo.png";
        public RemoveLogoRequestHandler(IFileSystem filesystem, SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _filesystem = filesystem;
        }
        public async Task<bool> Handle(RemoveLogoRequest request, CancellationToken cancellationToken)
        {
            if (!_filesystem.File.Exists(CustomPath)) return false;

            // The flag is cleared and saved before the delete, so if Save throws, the file is
            // still there and the old flag stays in storage.
            _settingsManager.Cached.GeneralSettings.HasCustomLogo = false;
            await _settingsManager.Save(true);

            _filesystem.File.Delete(CustomPath);
            return true;
        }
    }
}
