/*
 * Bit flags for the areas a user may access; members are distinct powers of two that combine with
 * bitwise OR, and All is 1+2+4+...+256 = 511.
 */
using System;

namespace PriraTor.Desktop.Common.Identity
{
  [Flags]
  internal enum AccessTypes
  {
    None = 0,
    AppAccess = 1,
    AppExit = 2,
    Jobs = 4,
    Kfi = 8,
    Upload = 16,
    Routing = 32,
    Reporting = 64,
    KioskAdmin = 128,
    WorkstationAdmin = 256,
    All = 511 // sum of the above
  }
}
