/*
 * Holds every licence field as a plain settable property: the licensee name, level, type and
 * options, the two dates, the user and instance counts, one flags value per product area, and the
 * throughput quota with its type. It carries no logic and checks nothing itself.
 */
using System;
using PriraTor.Licensing.Models;

namespace PriraTor.Licensing.Core
{
    /// <summary>
    /// The licence as bit fields, the form LicenseUtil writes to and reads from the licence string.
    /// Expires and Created default to the unset date, as in PriraTorLicense.
    /// </summary>
    internal class PriraTorCompactLicense
    {
        public string LicensedName { get; set; }
        public LicenseLevels LicenseLevel { get; set; }
        public LicenseTypes LicenseType { get; set; }
        public LicenseOptionFlags OptionFlags { get; set; }
        public DateTimeOffset Expires { get; set; } = LicenseUtil.UNSET_DATE_TIME;
        public DateTimeOffset Created { get; set; } = LicenseUtil.UNSET_DATE_TIME;
        /// <summary>
        /// The counts and limits are plain ints with no range check here, so one that is never set
        /// reads as 0 and a negative value is held as given.
        /// </summary>
        public int ScanAdminUsers { get; set; }
        public int ViewProfileUsers { get; set; }
        public int LicensedInstances { get; set; }
        public int ConcurrentLimit { get; set; }
        public int InboundRoutingLimit { get; set; }

        public MainLicenseFlags MainLicenseFlags { get; set; }
        public BulkImportLicenseFlags BulkImportLicenseFlags { get; set; }
        public EdrmsLicenseFlags EdrmsLicenseFlags { get; set; }
        public UploadLicenseFlags UploadLicenseFlags { get; set; }
        public UploadLicenseFlags2 UploadLicenseFlags2 { get; set; }
        public RoutingLicenseFlags RoutingLicenseFlags { get; set; }
        public RoutingTypesLicenseFlags RoutingTypesLicenseFlags { get; set; }
        public KfiLicenseFlags KfiLicenseFlags { get; set; }
        public ScannerManufacturerDriverFlags ScannerManufacturerDrivers { get; set; }

        /// <summary>
        /// The quota type and the quota amount are separate properties with no link enforced
        /// between them, and an unset quota reads as 0.
        /// </summary>
        public ThroughputQuotaTypes ThroughputQuotaTypes { get; set; }
        public int ThroughputQuota { get; set; }
    }
}
