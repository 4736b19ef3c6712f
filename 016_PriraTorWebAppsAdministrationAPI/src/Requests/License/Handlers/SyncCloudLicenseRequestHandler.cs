/*
 * Checks the cloud license with the caller's access token and reports the outcome as a
 * SyncCloudLicenseResponse rather than an exception. A failure is logged, and its message is put
 * in Error.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.License.Cloud;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.License.Handlers
{
    public class SyncCloudLicenseRequestHandler : IRequestHandler<SyncCloudLicenseRequest, SyncCloudLicenseResponse>
    {
        private readonly ILogger _logger = Log.ForContext<SyncCloudLicenseRequestHandler>();
        private readonly LicenseCloudService _licenseCloudService;

        public SyncCloudLicenseRequestHandler(LicenseCloudService licenseCloudService)
        {
            _licenseCloudService = licenseCloudService;
        }

        public async Task<SyncCloudLicenseResponse> Handle(SyncCloudLicenseRequest request,
            CancellationToken cancellationToken)
        {
            var response = new SyncCloudLicenseResponse();
            // Success is set only once CheckLicense(token) completes. Any exception lands in the
            // catch, so the caller still gets a response object on failure.
            try
            {
                await _licenseCloudService.CheckLicense(request.AccessToken);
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
