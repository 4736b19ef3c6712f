/*
 * Bit flags for feeder, flatbed and duplex readiness, open covers and jams.
 */
namespace PriraTor.Scanning.Wia;

internal enum DocumentHandlingStatus
{
    FEED_READY = 0x00000001,
    FLAT_READY = 0x00000002,
    DUP_READY = 0x00000004,
    FLAT_COVER_UP = 0x00000008,
    PATH_COVER_UP = 0x00000010,
    PAPER_JAM = 0x00000020,
}
