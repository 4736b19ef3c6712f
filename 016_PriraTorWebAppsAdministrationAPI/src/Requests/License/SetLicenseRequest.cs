using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.License
{
    /// <summary>
    /// Carries an uploaded licence file; the handler returns true only when it was accepted.
    /// </summary>
    public class SetLicenseRequest : IRequest<bool>
    {
        public SetLicenseRequest(IFormFile licenseFile)
        {
            LicenseFile = licenseFile;
        }

        public IFormFile LicenseFile { get; set; }

        /// <summary>
        /// The uploaded files as SetLicenseValidator counts them: the licence file, or none.
        /// </summary>
        public IReadOnlyList<IFormFile> Files => LicenseFile == null ? [] : [LicenseFile];
    }
}
