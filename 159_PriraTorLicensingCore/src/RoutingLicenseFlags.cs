/*
 * Inbound and Outbound are combinable bits, 0x3 together; All is a separate negative value.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum RoutingLicenseFlags
    {
        All = -999999,
        None = 0x0,
        Inbound = 0x1,
        Outbound = 0x2
    }
}
