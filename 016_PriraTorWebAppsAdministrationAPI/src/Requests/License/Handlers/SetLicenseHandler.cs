/*
 * Installs an uploaded license file. The upload is written to a temporary file, loaded by the
 * license manager, and then copied over license.xml; after that the license pools are refreshed
 * and any stored cloud license link is dropped. The temporary file is deleted in the finally
 * block, whether or not loading throws. The handler returns false, changing nothing, when the
 * upload is missing, empty, or not named with ".xml".
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.License.Handlers
{
    public class SetLicenseHandler : IRequestHandler<SetLicenseRequest, bool>
    {
        private readonly IFileSystem _filesystem;
        private readonly ILicenseManager _licenseManager;
        private readonly ILicensePoolManager _licensePoolManager;
        private readonly SettingsManager _settingsManager;

        public SetLicenseHandler(IFileSystem filesystem, ILicenseManager licenseManager,
            SettingsManager settingsManager, ILicensePoolManager licensePoolManager)
        {
            _licenseManager = licenseManager;
            _filesystem = filesystem;
            _settingsManager = settingsManager;
            _licensePoolManager = licensePoolManager;
        }

        public async Task<bool> Handle(SetLicenseRequest request, CancellationToken cancellationToken)
        {
            var licenseFile = request.LicenseFile;
            // The name test ignores case and finds ".xml" anywhere in the name: "License.XML"
            // passes and "notes.txt" fails.
            if (licenseFile != null && licenseFile.Length > 0 && licenseFile.FileName.ToLower().Contains(".xml"))
            {
                var tempFile = _filesystem.FileInfo.FromFileName("~/App_Data/license-upload.xml");
                try
                {
                    await using (var writeFs = tempFile.OpenWrite())
                    {
                        await licenseFile.CopyToAsync(writeFs, cancellationToken);
                    }

                    // If Load throws, the exception skips the copy below, so license.xml stays as
                    // it was; the finally block still deletes the temporary file.
                    await using (var tempFS = tempFile.OpenRead())
                    {
                        _licenseManager.Load(tempFS);
                    }

                    var finalFII = _filesystem.FileInfo.FromFileName("~/App_Data/license.xml");
                    // FileMode.Create truncates an existing license.xml. These streams are
                    // disposed at the end of the try block, before the finally block deletes the
                    // temporary file.
                    await using var fs = finalFII.Open(FileMode.Create, FileAccess.Write);
                    await using var sourceFs = tempFile.OpenRead();
                    await sourceFs.CopyToAsync(fs, cancellationToken);
                }
                finally
                {
                    if (tempFile.Exists)
                        tempFile.Delete();
                }

                await _licensePoolManager.UpdatePools(cancellationToken);
                await _licensePoolManager.UpdateRequiresThroughtput();

                // Need to clear off cloud license- since we're a new license
                await clearCloudLicense();

                return true;
            }

            return false;
        }

        private async Task clearCloudLicense()
        {
            var licenseConfig = _settingsManager.Cached.CloudLicenseConfiguration;

            // Nothing is saved when no cloud license id is stored; otherwise the configuration is
            // replaced with a fresh one and persisted.
            if (licenseConfig is null || !licenseConfig.CmsLicenseId.HasValue || licenseConfig.CmsLicenseId == Guid.Empty)
            {
                return;
            }

            _settingsManager.Cached.CloudLicenseConfiguration = new();
            await _settingsManager.Save(shouldLog: true);
        }
    }
}
