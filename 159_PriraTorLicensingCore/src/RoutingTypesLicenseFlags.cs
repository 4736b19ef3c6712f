/*
 * Seven combinable routing-type bits, 0x1 through 0x40; all seven set give 0x7F.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum RoutingTypesLicenseFlags
    {
        None = 0x0,
        FolderConversion = 0x1,
        RouteUsingBcr = 0x2,
        RouteUsingOcr = 0x4,
        RouteUsingKfi = 0x8,
        RouteToUpload = 0x10,
        RouteToFax = 0x20,
        IntegrationServices = 0x40
    }
}
