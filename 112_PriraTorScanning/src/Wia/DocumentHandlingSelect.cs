/*
 * Bit flags for choosing paper source and side order; ORing FEEDER and DUPLEX gives 0x5.
 */
namespace PriraTor.Scanning.Wia;

internal enum DocumentHandlingSelect
{
    FEEDER = 0x00000001,
    FLATBED = 0x00000002,
    DUPLEX = 0x00000004,
    FRONT_FIRST = 0x00000008,
    BACK_FIRST = 0x00000010,
    FRONT_ONLY = 0x00000020,
    BACK_ONLY = 0x00000040,
    NEXT_PAGE = 0x00000080,
    PREFEED = 0x00000100,
    AUTO_ADVANCE = 0x00000200
}
