/*
 * Scanner driver families as bit flags. Zero and negative are reversed here.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum ScannerManufacturerDriverFlags
    {
        /// <summary>
        /// None is -1, while AllScannerDrivers is 0.
        /// </summary>
        None = -1,
        AllScannerDrivers = 0,
        VelnetoDrivers = 0x1,
        CanonDrivers = 0x2,
        FujitsuDrivers = 0x4,
        AvisionDrivers = 0x8,
        HPDrivers = 0x10,
        EpsonDrivers = 0x20
    }
}
