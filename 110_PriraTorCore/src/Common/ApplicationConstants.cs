/*
 * Gathers shared constants for the application: option strings shown in scan, import, colour and
 * validation settings, paper sizes, built-in user names, file names, default ports and product
 * names. The arrays PAPER_SIZE_OPTIONS, IMPORT_COLOUR_OPTIONS, DROPOUT_OPTIONS, PAGE_ORDER_OPTIONS
 * and RESET_DEFAULT_KFI_EVENTS, and the strings DEFAULT_ITEM, DEFAULT_PROFILE_NAME and
 * DEFAULT_RULE, are writable static fields without initialisers, so they stay null until assigned.
 * GetPaperSizeNickname is the only method.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Common;

/// <summary>
///     This module defines global constants used within the Highlander application.
/// </summary>
public static class ApplicationConstants
{
    /// How many jobs to limit the Lite version of PriraTor To
    public const int LITE_JOB_LIMIT = 14;

    /// <summary>
    /// Listed in ascending order, from 150 to 2400.
    /// </summary>
    public static readonly int[] SUPPORTED_DPIS = [150, 300, 600, 1200, 2400];

    public const int MAX_POLLING_SECONDS = 999;

    /// <summary>
    /// These are string identifiers, unlike the BarcodeTypeFlags in
    /// SUPPORTED_RECOGNITION_BARCODE_TYPES, and this list has no PDF417 entry.
    /// </summary>
    public static readonly string[] JOB_BARCODE_TYPES =
    [
        "code39Barcode",
        "code128Barcode",
        "itfBarcode",
        "dataMatrixBarcode",
        "qrBarcode"
    ];

    public const string ADMIN_USER_NAME = "Admin";
    public const string SCAN_USER_NAME = "Job User";
    public const string KFI_USER_NAME = "KFI User";
    public const string ROUTING_USER_NAME = "Routing User";
    public const string UPLOAD_USER_NAME = "Upload User";
    public const string REPORTING_USER_NAME = "Reporting User";

    // Paper size options
    public const string PAPER_SIZE_LEGAL = "Legal";
    /// <summary>
    /// The values are display text, and Custom and Auto are choices rather than physical sizes.
    /// </summary>
    public const string PAPER_SIZE_LETTER = "Letter";
    public const string PAPER_SIZE_LEDGER = "Ledger";
    public const string PAPER_SIZE_EXECUTIVE = "Executive";
    public const string PAPER_SIZE_STATEMENT = "Statement";
    public const string PAPER_SIZE_A0 = "A0";
    public const string PAPER_SIZE_A1 = "A1";
    public const string PAPER_SIZE_A2 = "A2";
    public const string PAPER_SIZE_A3 = "A3";
    public const string PAPER_SIZE_A4 = "A4";
    public const string PAPER_SIZE_A5 = "A5";
    public const string PAPER_SIZE_A6 = "A6";
    public const string PAPER_SIZE_A7 = "A7";
    public const string PAPER_SIZE_B0 = "B0";
    public const string PAPER_SIZE_B1 = "B1";
    public const string PAPER_SIZE_B2 = "B2";
    public const string PAPER_SIZE_B3 = "B3";
    public const string PAPER_SIZE_B4 = "B4";
    public const string PAPER_SIZE_B5 = "B5";
    public const string PAPER_SIZE_ANSI_A = "ANSI A";
    public const string PAPER_SIZE_ANSI_B = "ANSI B";
    public const string PAPER_SIZE_ANSI_C = "ANSI C";
    public const string PAPER_SIZE_ANSI_D = "ANSI D";
    public const string PAPER_SIZE_ANSI_E = "ANSI E";
    public const string PAPER_SIZE_ARCH_A = "ARCH A";
    public const string PAPER_SIZE_ARCH_B = "ARCH B";
    public const string PAPER_SIZE_ARCH_C = "ARCH C";
    public const string PAPER_SIZE_ARCH_D = "ARCH D";
    public const string PAPER_SIZE_ARCH_E = "ARCH E";
    public const string PAPER_SIZE_ARCH_E1 = "ARCH E1";
    public const string PAPER_SIZE_CUSTOM = "Custom";
    public const string PAPER_SIZE_AUTO = "Auto";

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public static string[] PAPER_SIZE_OPTIONS;

    /// <summary>
    /// Removes one leading "ISO " or "US " prefix with a case-sensitive match; for example, "ISO
    /// A4" becomes "A4" and "US Letter" becomes "Letter", while "iso A4" comes back unchanged. Only
    /// the first matching prefix is removed, and a null argument throws.
    /// </summary>
    public static string GetPaperSizeNickname(string official_name)
    {
        var nick_name = official_name;

        if (official_name.StartsWith("ISO ", StringComparison.InvariantCulture))
        {
            nick_name = official_name.Substring(4);
        }
        else if (official_name.StartsWith("US ", StringComparison.InvariantCulture))
        {
            nick_name = official_name.Substring(3);
        }

        return nick_name;
    }

    /// <summary>
    /// These are literals that repeat the text of the PAPER_SIZE_ constants, so renaming a constant
    /// does not update this list.
    /// </summary>
    public static readonly string[] OCR_PAGE_SIZE_OPTIONS
        = ["Auto", "Letter", "A4", "Legal", "Ledger", "Custom"];

    // For Scanning
    public const string SCAN_COLOUR_BW = "Black & White";
    /// <summary>
    /// The scan and import sets share "Black &amp; White" and "Colour (24 Bit)", but their
    /// grayscale text differs ("Grayscale" versus "Gray Scale"), so a value from one set can't be
    /// matched against the other by string equality.
    /// </summary>
    public const string SCAN_COLOUR_GRAY = "Grayscale";
    public const string SCAN_COLOUR_24BIT = "Colour (24 Bit)";
    public const string SCAN_COLOUR_AUTO_COLOUR = "Auto Colour";
    public const string SCAN_COLOUR_AUTO_GRAY = "Auto Grayscale";

    // for image import
    public const string IMPORT_COLOUR_AUTO = "Auto Detect";
    public const string IMPORT_COLOUR_BW = "Black & White";
    public const string IMPORT_COLOUR_GRAY = "Gray Scale";
    public const string IMPORT_COLOUR_24BIT = "Colour (24 Bit)";

    public static string[] IMPORT_COLOUR_OPTIONS;

    // Colour Options
    // Halftone
    public const string HALFTONE_NONE = "(None)";
    /// <summary>
    /// HALFTONE_NONE, DROPOUT_NONE and NONE_OPTION_DEPRECATED all hold "(None)", which differs from
    /// NONE_OPTION "(none)" only in case.
    /// </summary>
    public const string HALFTONE_ADAPTIVE_OLD = "Adaptive Thresholding (ATP)";
    public const string HALFTONE_ADAPTIVE_NEW = "Auto ATP";

    // Dropout
    public const string DROPOUT_NONE = "(None)";
    public const string DROPOUT_RED = "Red";
    public const string DROPOUT_GREEN = "Green";
    public const string DROPOUT_BLUE = "Blue";
    public const string DROPOUT_WHITE = "White";
    public const string DROPOUT_CYAN = "Cyan";
    public const string DROPOUT_YELLOW = "Yellow";
    public const string DROPOUT_MAGENTA = "Magenta";
    public const string DROPOUT_BLACK = "Black";
    public static string[] DROPOUT_OPTIONS;

    // For index linking and conditions
    public const string NONE_OPTION = "(none)";
    /// <summary>
    /// A case-sensitive comparison treats this value and NONE_OPTION as different strings.
    /// </summary>
    public const string NONE_OPTION_DEPRECATED = "(None)";
    public const string IGNORE_OPTION = "(ignore)";
    public const string STATIC_VALUE_OPTION = "(static value)";

    // For Validation
    public const string SYSTEM_DATE_FORMAT = "yyyy'/'MM'/'dd";
    public const string SYSTEM_TIME_FORMAT = "HH':'mm':'ss";
    /// <summary>
    /// Quoting the slash and colon keeps them literal, so formatting gives yyyy/MM/dd HH:mm:ss with
    /// these separators whatever the current culture.
    /// </summary>
    public const string SYSTEM_DATETIME_FORMAT = "yyyy'/'MM'/'dd HH':'mm':'ss";

    /// <summary>
    /// "&lt;&gt;" is the not-equal operator, and "in list" is the only entry containing a space.
    /// </summary>
    public static readonly string[] VALIDATION_COMPARISON_OPERATORS =
    {
        ">", ">=", "=", "<>", "<=", "<", "in list"
    };

    /// <summary>
    ///     Directory name for separator pages within Common AppData directory
    /// </summary>
    public const string CUSTOM_SEPARATORS_FOLDER = "Separator_Pages";

    /// <summary>
    ///     Configuration file
    /// </summary>
    public const string CONFIG_FILE = "PriraTor.cfg";

    /// <summary>
    ///     Name of the default configuration file to load into the client settings during first installation
    /// </summary>
    public const string DEFAULT_CONFIG_FILE = "Default.cfg";

    /// <summary>
    /// Default port for inbound(srv->client) Authority Server TCP communication
    /// </summary>
    public const int AUTHORITY_SERVER_DEFAULT_TCP_PORT = 32356;

    /// <summary>
    /// Default port for inbound(srv->client) Authority Server HTTP communication
    /// </summary>
    public const int AUTHORITY_SERVER_DEFAULT_HTTP_PORT = 32380;

    /// <summary>
    /// The defaults 32356, 32380 and 32390 are distinct, so the TCP, HTTP and integration services
    /// can listen together on their defaults.
    /// </summary>
    public const int INTEGRATION_SERVICES_DEFAULT_PORT = 32390;

    // Page Numbering options
    public static string[] PAGE_ORDER_OPTIONS;

    // Page order options
    public const string PAGE_ORDER_REVERSE = "Reverse pages";
    public const string PAGE_ORDER_BOOKLET = "Booklet sort";
    public const string PAGE_ORDER_SIMPLE = "Simple booklet (last page only)";

    public const string INTEGRATIONS_CATALOGUE_FILE = "IntegrationsCatalogue.json";

    /// <summary>
    /// Null until assigned.
    /// </summary>
    public static string[] RESET_DEFAULT_KFI_EVENTS;
    private const string RESET_DEFAULT_KFI_NEVER = "(never)";
    private const string RESET_DEFAULT_KFI_JOB_START = "Job Start";
    private const string RESET_DEFAULT_KFI_BATCH_START = "Batch Start";
    private const string RESET_DEFAULT_KFI_PER_DOCUMENT = "Per Document";

    public const string SETTINGS_SECTION = "Settings";

    public static string DEFAULT_ITEM;

    public static string DEFAULT_PROFILE_NAME;

    public static string DEFAULT_RULE;

    public const string PRODUCT_NAME = "PriraTor";
    public const string CLIENT_NAME = PRODUCT_NAME;
    /// <summary>
    /// Interpolated constants are resolved at compile time from PRODUCT_NAME; SERVER_NAME is
    /// PRODUCT_NAME followed by " Server".
    /// </summary>
    public const string SERVER_NAME = $"{PRODUCT_NAME} Server";
    public const string INTEGRATION_SERVER_NAME = $"{PRODUCT_NAME} Integration Server";
    public const string TOOLS_NAME = $"{PRODUCT_NAME} Tools";


    /// <summary>
    ///     A mutex ID to ensure that only one instance of the Highlander application is running for any user.
    /// </summary>
    public const string APP_MUTEX_NAME = @"Global\PriraTor_Highlander_";

    public const string EXE_NAME = "PriraTor.exe";

    public const string LICENSE_FILE_NAME = "PriraTor.lic";

    /// <summary>
    /// Held as an exact decimal; at 300 DPI, for example, 300 / 25.4 gives about 11.81 pixels per
    /// millimetre.
    /// </summary>
    public const decimal MILLIMETRES_PER_INCH = 25.4m;

    /// <summary>
    /// Holds six BarcodeTypeFlags values, including PDF417, which JOB_BARCODE_TYPES does not name.
    /// </summary>
    public static readonly BarcodeTypeFlags[] SUPPORTED_RECOGNITION_BARCODE_TYPES =
    {
        BarcodeTypeFlags.Code128,
        BarcodeTypeFlags.Code39,
        BarcodeTypeFlags.DataMatrix,
        BarcodeTypeFlags.Interleaved2Of5,
        BarcodeTypeFlags.PDF417,
        BarcodeTypeFlags.QRCode,
    };
}
