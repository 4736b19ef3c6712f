/*
 * Top-level product features as bit flags, each a single power of two. Edrms, Kfi, Upload, Routing
 * and BulkImport have their own detail enums.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum MainLicenseFlags
    {
        /// <summary>
        /// These two legacy values are negative and adjacent, so they act as whole values, not
        /// bits.
        /// </summary>
        LegacyProEvaluation = -999,
        LegacyLiteEvaluation = -998,
        None = 0x0,
        Edrms = 0x2,
        Kfi = 0x4,
        Bcr = 0x10,
        /// <summary>
        /// Written in decimal, but 32 and 64 are still single bits, 0x20 and 0x40.
        /// </summary>
        Upload = 32,
        Routing = 64,
        Audit = 0x100,
        AdvancedOcr = 0x400,
        CostRecovery = 0x800,
        Isis = 0x1000,
        Twain = 0x2000,
        BarcodePrinting = 0x4000,
        EmailCapture = 0x8000,
        OfficeCapture = 0x10000,
        ComplianceSearch = 0x20000,
        BulkImport = 0x40000,
    }
}
