/*
 * Flag set of licensed device makers; each maker has its own bit, so values combine with bitwise
 * OR.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    internal enum MfdLicenseFlags
    {
        All = -999,
        None = 0,
        Konica = 1 << 0,
        Ricoh = 1 << 1,
        Xerox = 1 << 2
    }
}
