/*
 * WIA error HRESULTs, typed as uint because each has the top failure bit set and lies above int's
 * range.
 */
namespace PriraTor.Scanning.Wia;

internal enum ErrorCodes : uint
{
    /// <summary>
    /// Every code shares the upper half 0x8021 and differs only in the low word, which runs from 1
    /// to 0x13 with no gaps. A signed int HRESULT must be cast unchecked to uint before comparing:
    /// -2145320958 becomes 0x80210002, the paper jam code.
    /// </summary>
    WIA_ERROR_GENERAL_ERROR                 = 0x80210001,
    WIA_ERROR_PAPER_JAM                     = 0x80210002,
    WIA_ERROR_PAPER_EMPTY                   = 0x80210003,
    WIA_ERROR_PAPER_PROBLEM                 = 0x80210004,
    WIA_ERROR_OFFLINE                       = 0x80210005,
    WIA_ERROR_BUSY                          = 0x80210006,
    WIA_ERROR_WARMING_UP                    = 0x80210007,
    WIA_ERROR_USER_INTERVENTION             = 0x80210008,
    WIA_ERROR_ITEM_DELETED                  = 0x80210009,
    WIA_ERROR_DEVICE_COMMUNICATION          = 0x8021000A,
    WIA_ERROR_INVALID_COMMAND               = 0x8021000B,
    WIA_ERROR_INCORRECT_HARDWARE_SETTING    = 0x8021000C,
    WIA_ERROR_DEVICE_LOCKED                 = 0x8021000D,
    WIA_ERROR_EXCEPTION_IN_DRIVER           = 0x8021000E,
    WIA_ERROR_INVALID_DRIVER_RESPONSE       = 0x8021000F,
    WIA_ERROR_COVER_OPEN                    = 0x80210010,
    WIA_ERROR_LAMP_OFF                      = 0x80210011,            
    WIA_ERROR_DESTINATION                   = 0x80210012,
    WIA_ERROR_NETWORK_RESERVATION_FAILED    = 0x80210013
}
