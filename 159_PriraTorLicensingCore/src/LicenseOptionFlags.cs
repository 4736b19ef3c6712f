/*
 * Two independent license option bits; Expires and CompleteEvaluation together make 0x3.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum LicenseOptionFlags
    {
        None = 0x0,
        Expires = 0x1,
        CompleteEvaluation = 0x2
    }
}
