/*
 * Bundles a license with its status, messages and sync details; every property is nullable, so
 * readers must null-check each one.
 */
using System;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.Administration.API.Models.License
{
    public class LicenseModel
    {
        /// <summary>
        /// Qualified as Licensing.License because a bare License inside this namespace would
        /// resolve to the namespace segment.
        /// </summary>
        public Licensing.License? License { get; set; }

        public string? Error { get; set; }

        public string? StatusMessage { get; set; }

        public ILicenseStatus? Status { get; set; }

        public Guid? CmsLicenseId { get; set; }

        public DateTimeOffset? LastLicenseSync { get; set; }
    }
}
