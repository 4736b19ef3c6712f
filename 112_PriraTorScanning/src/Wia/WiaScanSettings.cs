namespace PriraTor.Scanning.Wia;

/// <summary>
/// What the scanner reports about itself: its id, vendor and name, and whether it has a feeder, a
/// flatbed, duplex, and feeder or flatbed paper detection.
/// </summary>
internal class WiaScannerDeviceInfo
{
    public string DeviceId { get; set; } = string.Empty;
    public string? VendorDescription { get; set; } = string.Empty;
    public string? ScannerName { get; set; } = string.Empty;
    public bool HasAdf { get; set; }
    public bool HasFlatbed { get; set; }
    public bool DuplexSupported { get; set; }
    public bool HasAdfDetect { get; set; }
    public bool HasFlatbedDetect { get; set; }
}

/// <summary>
/// The settings chosen in the basic scan dialog. Brightness and contrast are fractions from 0 to 1.
/// </summary>
internal class WiaBasicScanSettings
{
    public string PaperSize { get; set; } = string.Empty;
    public int Resolution { get; set; }
    public double Brightness { get; set; }
    public double Contrast { get; set; }
    public PaperSources Source { get; set; }
    public ColourTypes ColourType { get; set; }
}

/// <summary>
/// WIA property ids, valued as the Windows Image Acquisition headers number them (device
/// properties from 2, document-handling properties from 3074, item properties from 6146).
/// </summary>
internal enum PropertyIds
{
    WIA_DIP_DEV_ID = 2,
    WIA_DIP_VEND_DESC = 3,
    WIA_DIP_DEV_NAME = 7,
    WIA_DPS_HORIZONTAL_BED_SIZE = 3074,
    WIA_DPS_VERTICAL_BED_SIZE = 3075,
    WIA_DPS_HORIZONTAL_SHEET_FEED_SIZE = 3076,
    WIA_DPS_VERTICAL_SHEET_FEED_SIZE = 3077,
    WIA_DPS_SHEET_FEEDER_REGISTRATION = 3078,
    WIA_DPS_HORIZONTAL_BED_REGISTRATION = 3079,
    WIA_DPS_DOCUMENT_HANDLING_CAPABILITIES = 3086,
    WIA_DPS_DOCUMENT_HANDLING_STATUS = 3087,
    WIA_DPS_DOCUMENT_HANDLING_SELECT = 3088,
    WIA_DPS_SCAN_AHEAD_PAGES = 3094,
    WIA_IPS_CUR_INTENT = 6146,
    WIA_IPS_XRES = 6147,
    WIA_IPS_YRES = 6148,
    WIA_IPS_XPOS = 6149,
    WIA_IPS_YPOS = 6150,
    WIA_IPS_XEXTENT = 6151,
    WIA_IPS_YEXTENT = 6152,
    WIA_IPS_BRIGHTNESS = 6154,
    WIA_IPS_CONTRAST = 6155
}
