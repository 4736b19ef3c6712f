/*
 * Runs a cloud license check without an access token and reports the outcome as a
 * SyncCloudLicenseResponse rather than throwing. Any exception from the check is logged, and its
 * message is copied into Error.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.License.Cloud;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.License.Handlers
{
    public class CheckUpdatesCloudLicenseRequestHandler : IRequestHandler<CheckUpdatesCloudLicenseRequest, SyncCloudLicenseResponse>
    {
        private readonly ILogger _logger = Log.ForContext<CheckUpdatesCloudLicenseRequestHandler>();
        private readonly LicenseCloudService _licenseCloudService;

        public CheckUpdatesCloudLicenseRequestHandler(LicenseCloudService licenseCloudService)
        {
            _licenseCloudService = licenseCloudService;
        }

        public async Task<SyncCloudLicenseResponse> Handle(CheckUpdatesCloudLicenseRequest request,
            CancellationToken cancellationToken)
        {
            var response = new SyncCloudLicenseResponse();
            // Catching every exception keeps the caller's answer a normal response object. Success
            // is assigned only after CheckLicense completes without throwing.
            try
            {
                await _licenseCloudService.CheckLicense();
                response.Success = true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "An error occurred while syncing license");
                response.Error = e.Message;
            }

            return response;
        }
    }
}
