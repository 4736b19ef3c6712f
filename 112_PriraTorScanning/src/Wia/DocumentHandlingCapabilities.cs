/*
 * Bit flags for a device's document-handling capabilities, covering paper paths and detection;
 * each member is one bit, so a reported value is tested with bitwise AND.
 */
namespace PriraTor.Scanning.Wia;

internal enum DocumentHandlingCapabilities
{
    FEED = 0x00000001,
    FLAT = 0x00000002,
    DUP = 0x00000004,
    DETECT_FLAT = 0x00000008,
    DETECT_SCAN = 0x00000010,
    DETECT_FEED = 0x00000020,
    DETECT_DUP = 0x00000040,
    DETECT_FEED_AVAIL = 0x00000080,
    DETECT_DUP_AVAIL = 0x00000100,
    FILM_TPA = 0x00000200,
    DETECT_FILM_TPA = 0x00000400,
    STOR = 0x00000800,
    DETECT_STOR = 0x00001000,
    ADVANCED_DUP = 0x00002000,
    /// <summary>
    /// Bit 0x4000 is skipped between ADVANCED_DUP and AUTO_SOURCE.
    /// </summary>
    AUTO_SOURCE = 0x00008000
}
