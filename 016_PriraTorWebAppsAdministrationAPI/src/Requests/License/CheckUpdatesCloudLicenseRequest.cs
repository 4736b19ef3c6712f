/*
 * Empty MediatR request asking for a cloud license check, answered with a
 * SyncCloudLicenseResponse.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.License
{
    public class CheckUpdatesCloudLicenseRequest : IRequest<SyncCloudLicenseResponse>
    {
    }
}
