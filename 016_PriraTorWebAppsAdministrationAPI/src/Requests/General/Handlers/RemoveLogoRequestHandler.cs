/*
 * Removes a custom logo. When logo.png exists, it clears the HasCustomLogo flag on the cached
 * general settings, saves the settings and then deletes the file. The result tells whether a logo
 * was present.
 */
using System.IO.Abstractions;

using PriraTor.WebApps.Administration.Infrastructure;

using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class RemoveLogoRequestHandler : IRequestHandler<RemoveLogoRequest, bool>
    {
        readonly IFileSystem _filesystem;
        private readonly SettingsManager _settingsManager;
        private const string CustomPath = "~/App_Data/Customisation/logo.png";

        public RemoveLogoRequestHandler(IFileSystem filesystem, SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
            _filesystem = filesystem;
        }

        public async Task<bool> Handle(RemoveLogoRequest request, CancellationToken cancellationToken)
        {
            // With no logo file, the settings are left untouched and the result is false.
            if (!_filesystem.File.Exists(CustomPath))
            {
                return false;
            }

            // The flag is changed and saved before the file is deleted. If Save throws, the file
            // stays on disk while the cached flag already reads false.
            _settingsManager.Cached.GeneralSettings.HasCustomLogo = false;
            await _settingsManager.Save(true);
            _filesystem.File.Delete(CustomPath);

            return true;
        }
    }
}
