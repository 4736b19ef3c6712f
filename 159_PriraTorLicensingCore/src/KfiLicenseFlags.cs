/*
 * KFI recognition options as bit flags from 0x01 to 0x100; Ocr plus Omr, for example, is 0x22. All
 * is a separate negative sentinel.
 */
using System;

namespace PriraTor.Licensing.Core
{
    [Flags]
    enum KfiLicenseFlags
    {
        All = -999,
        None = 0x0,
        Icr = 0x01,
        Ocr = 0x02,
        IndexOnly = 0x04,
        Discovery = 0x08,
        FormsRecognition = 0x10,
        Omr = 0x20,
        Micr = 0x40,
        LineItems = 0x80,
        LineMarkRecognition = 0x100
    }
}
