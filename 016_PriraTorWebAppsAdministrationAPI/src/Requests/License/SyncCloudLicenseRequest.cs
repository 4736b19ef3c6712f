/*
 * MediatR request carrying the access token that SyncCloudLicenseRequestHandler passes to the
 * cloud license check.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.License
{
    public class SyncCloudLicenseRequest : IRequest<SyncCloudLicenseResponse>
    {
        public SyncCloudLicenseRequest(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }
    }
}
