/*
 * Empty MediatR request whose handler returns the current LicenseModel; it carries no parameters.
 */
using PriraTor.WebApps.Administration.API.Models.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.License
{
    public class GetLicenseRequest : IRequest<LicenseModel>
    {
        public GetLicenseRequest()
        {
        }
    }
}
