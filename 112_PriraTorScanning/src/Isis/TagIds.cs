namespace PriraTor.Scanning.Isis;

/// <summary>
/// Values are TIFF and ISIS tag numbers passed to the driver as ints. Members are listed by name,
/// not value, so check the whole list before adding a number.
/// </summary>
internal enum TagIds
{
    /// <summary>
    /// The trailing notes give each tag's value type, such as u8, u16, s32, String or bytes. The
    /// value written must match that type.
    /// </summary>
    TAG_ADAPTIVETHRESHOLD = 1760,  // u8-BOOLEAN - Default - Enable adaptive batch processing (default - on)
    /// <summary>
    /// Shares 1701 with TAG_TRANSPORTTIMEOUT. Enum.ToString on 1701 returns only one of the two
    /// names.
    /// </summary>
    TAG_ADFTIMEOUT = 1701,
    TAG_ALLFILESFLAG = 4888,  // s16 - Deprecated starting with 5.4.1
    TAG_ALLOWEDFORMATS = 4898,
    TAG_APPEND = 1668,  // u8-BOOLEAN - Image header - Image write mode (0 = create, 1 = append) (default - 0 create)
    TAG_APPNAME = 17,  // String - MFC - Sets up the application button name ('\n' splits name across 2 lines)
    TAG_AUTOCOLORAMOUNT_BACK = 5796,  // Number - Sets the amount of threshold adjustment you want for Auto Color Detect on the back side of a duplexed image.
    TAG_AUTOCOLORAMOUNT_FRONT = 5798,  // u8 - Highest threshold to search for an adjustment. Increasing this number will cause Auto Color Detect to find a higher threshold. Typically this value should be left at the default setting of 10. This parameter is applied to front side or simplex images. For adjustment of the back side of a duplexed image, use TAG_AUTOCOLORAMOUNT_BACK.
    TAG_AUTOCOLORCONTENT = 5792,  // u16 - Type of image content that triggers Auto Color Detect. (default - 0 none)
    TAG_AUTOCOLORTHRESHOLD_BACK = 5797,  // Sets the color amount threshold for the color detection on the back side of a duplexed image.
    TAG_AUTOCOLORTHRESHOLD_FRONT = 5799,  // u8 - This is the threshold that causes Auto Color Detect to trigger. Set this value to 100 to minimize the likelihood of falsely detecting color. Decreasing the value increases the likelihood of falsely triggering. This parameter is applied to front side or simplex images. For detection of color on the back side of a duplexed image, use TAG_AUTOCOLORTHRESHOLD_BACK.
    TAG_AUTODESKEW = 1110,  // Enables or disables deskewing.
    TAG_AUTOSCANTIME = 15,  // s32 - MFC - Automatic start scanning (0 = off, -1 = no delay, >0 = start in ms). This flag can be a number >= 0, supporting a microsecond resolution for twain-only scanners. For ISIS scanners it is the same as TAG_AUTOSTART.
    TAG_AUTOSTART = 14,  // u8-BOOLEAN - MFC - Automatic start scanning
    TAG_AVAILBITSPERSAMPLE = 4912,
    TAG_AVAILCOLORFMTS = 4900,
    TAG_AVAILCOLORFMTSNAME = 4901,
    TAG_AVAILCOMPRESSION = 4902,
    TAG_AVAILCOMPRESSIONNAME = 4903,
    TAG_AVAILFMTS = 4886,
    TAG_AVAILFORMAT_EXTS = 4897,
    TAG_AVAILFORMAT_FILETYPES = 4889,
    TAG_AVAILFORMAT_NAMES = 4896,
    TAG_AVAILPHOTOMETRIC = 4905,
    TAG_AVAILSAMPLESPERPIXEL = 4904,
    /// <summary>
    /// Valid range is 0 through 9, mild to aggressive.
    /// </summary>
    TAG_BACKGROUNDADJUSTAGGRESSIVENESS = 5978,  // u8: PARAM, 0x00-0x09 Mild to Aggressive, Default -- Defines the rate at which the correction takes place. This value determines how strongly the scanner will affect the image's background color to attempt to make the background white.
    TAG_BACKGROUNDADJUSTMODE = 5976,  // u8: Set mode to turn background color adjustment on or off.
    TAG_BAR_AUTOREADBACK = 1729,  // u8-BOOLEAN - Default - Automatically read back side barcode
    TAG_BAR_AUTOREADFRONT = 1728,  // u8-BOOLEAN - Default - Automatically read front side barcode (default off)
    TAG_BAR_TYPE = 1692,  // bytes - Barcode Data - Barcode type
    TAG_BAR_TYPECOUNT = 1693,
    TAG_BARCODE = 1691,  // u8-BOOLEAN - Barcode enable - Stop on barcode detection
    TAG_BARDATA_TEXT = 1735,  // String -- Barcode Data - Decoded text
    TAG_BARDATA_TYPE = 1730,  // u8-enum - This tag holds enumerations defined in the ICMBARDAT_BARTYPE , ICMBARDAT_BARTYPE_PDF, and ICMBARDAT_BARTYPE_PATCHCODE groups.
    TAG_BARDATA_XPOSITION = 1731,  // u16 - Horizontal Position of barcode/patch code, measured from left edge of page.
    TAG_BARDATA_YPOSITION = 1732,  // u16 - Vertical position of barcode/patch code, measured from top edge of page.
    TAG_BATCHNUM = 27,  // Integer - MFC - Sets up the batch id number
    TAG_BATCHOPTIONS = 29,  // array - MFC - Sets up the batch options list
    TAG_BELL = 1289,  // u8-BOOLEAN - Audio buzzer after scanning a page (default off)
    /// <summary>
    /// Tags 254 to 325 are standard TIFF tag numbers, for example 256 for ImageWidth and 259 for
    /// Compression.
    /// </summary>
    TAG_BITSPERSAMPLE = 258,
    TAG_BLANKPAGE_IMPRINTER_BEHAVIOR = 5926,  // u16 - Default - Set how to treat imprinter on a blank page.
    TAG_BPS_LBS = 4916,
    /// <summary>
    /// Zero means the device default, so the usable range for a real setting is 1 through 100.
    /// </summary>
    TAG_BRIGHTNESS = 1282,  // u8 - Default (grayscale) - Image attribute - Range 0-100 (0 means default) (also TAG_BRIGHTMONO)
    TAG_BUFSIZE = 1287,  // u32 - ICM image buffer (not multiple of 4096 strip size). If invalid .n will give error on ICM_ImageAttributes
    /// <summary>
    /// 0x00-0x64 is 0 through 100 in decimal. The default of 50 is the midpoint.
    /// </summary>
    TAG_COLORBRIGHTNESS = 5974,  // u8: SUPPORTED+PARAM, 0x00-0x64 0 (dark) to 100 (light), Default 50 This value specifies the target brightness amount for color images.
    TAG_COLORCONTRAST = 5975,  // u8: SUPPORTED+PARAM, 0x00-0x64 0 (low) to 100 (high), Default 50 This value specifies the target contrast level for color images.
    TAG_COLORFMTS_LBS = 4914,
    TAG_COLORMAP = 320,
    /// <summary>
    /// These options are bit values. For example, 0x04 selects 8 bits, and 2^8 gives 256 colours.
    /// </summary>
    TAG_COLORREDUCTIONMETHOD = 4159,  // u8: Color reduction filtering applies a filtering method to the image being scanned. Number of bits determines number of bits (bit depth) used in the filter. Color values are 2^bits, so 8 bits (256) colors. 0x00 = None, 0x01 = Two bit grayscale, 0x02 = Four bit (16 colors), 0x04 = Eight bit (256 colors), 0x08 = Four bit palette, 0x10 = Eight bit palette, 0x20 = Four bit palette custom, 0x40 = Eight bit palette custom
    TAG_COLORRESPONSECURVES = 301,
    TAG_COMPRESSION = 259,
    TAG_COMPRESSION_LBS = 4915,
    TAG_CONFIG_1 = 1537,  // Configuration
    TAG_CONFIG_2 = 1538,  // Configuration
    TAG_CONFIG_3 = 1539,  // Configuration
    TAG_CONFIG_4 = 1540,  // Configuration
    TAG_CONFIGURATIONS = 1536,  // u32 - Default - Stores the bitmask of configurations supported (set by the selected device)
    TAG_CONTRAST = 1281,  // u8 - Default (grayscale) - Image attribute - Range 0-100 (0 means default) (unused)
    TAG_DATAORIENTATION = 276,
    TAG_DELETEPROC = 16,  // bool - MFC - Tell application to delete the image document after finishing with the device
    TAG_DELETEPROC2 = 32,  // Function pointer - MFC - Called when document should be deleted - The internal deletion proc is called after this proc
    TAG_DESKEW_STOP = 5417,  // u8 - Default - Stop on skew detection
    TAG_DETECTBLANKIMAGE = 4929,  // u8: SUPPORTED+PARAM, 0x00-0x01 Off, On, Default = 0x00 This parameter determines whether the scanner drops blank images from the output file and job separators. Note: TAG_DETECTBLANKIMAGE_BINARY and TAG_DETECTBLANKIMAGE_COLOR can override this parameter.
    TAG_DETECTBLANKIMAGE_BINARY = 4923,  // u8: SUPPORTED+PARAM, 0x00-0x01 Off, On, Default = 0x01 This parameter determines whether black & white images the scanner detects as blank are dropped from the output file and job separators. On = Monochrome images detected as blank are dropped from the document, and job separators created from these images are skipped. Off = Monochrome images detected as blank are not dropped.
    TAG_DETECTBLANKIMAGE_COLOR = 4925,  // u8: SUPPORTED+PARAM, 0x00-0x01 Off, On, Default = 0x01 This parameter determines whether color images the scanner detects as blank are dropped from the output file and job separators. On = Color images detected as blank are dropped from the document, and job separators created from these images are skipped.
    TAG_DETECTBLANKIMAGE_GRAY = 4924,  // u8: SUPPORTED+PARAM, 0x00-0x01 Off, On, Default = 0x01 This parameter determines whether grayscale images the scanner detects as blank are dropped from the output file and job separators. On = Grayscale images detected as blank are dropped from the document, and job separators created from these images are skipped.
    TAG_DETECTJOBSEP = 1447,  // u8-BOOLEAN - Default for multiple window. - Detect blank page as job separator imagetype ICM_IMAGETYPE_JOBSEP
    TAG_DETECTPAGESIZE = 1403,  // u8-BOOLEAN - Default - Enable stop on page size detection
    TAG_DIRNAME = 4112,  // Nul terminated ASCII directory string for the file/dir names (if empty will be used current dir).
    TAG_DITHER = 1280,  // u8-enum - Image attribute - Dither pattern selection (application response to device code)
    /// <summary>
    /// The LENGTHn, WIDTHn and PATTERNn tags with the same suffix describe one custom dither
    /// pattern. Set them as a set.
    /// </summary>
    TAG_DITHER_LENGTH1 = 1304,  // u16 - Custom - Pattern length 1
    TAG_DITHER_LENGTH2 = 1305,  // u16 - Custom - Pattern length 2
    TAG_DITHER_PATTERN1 = 1352,  // bytes -- Custom - Pattern Width 1
    TAG_DITHER_PATTERN2 = 1353,  // bytes -- Custom - Pattern Width 2
    TAG_DITHER_WIDTH1 = 1336,  // u16 - Custom - Pattern width 1
    TAG_DITHER_WIDTH2 = 1337,  // u16 - Custom - Pattern width 2
    TAG_DOUBLESIDED = 23,  // boolean - Default for multiple window. - Image is double sided (requires both front & back windows)
    TAG_DRIVER = 7,  // const char * - Driver name
    TAG_DROPOUT = 1410,  // u8-BOOLEAN - Default (grayscale) - Enable dropout
    TAG_EMPHASIS = 1296,  // u8-enum - Image attribute - Range (0 = none, 1 = highlight, 2 = shadow) default none
    TAG_ENDORSER_COUNTER_INDEX = 5874,  // u8 - Sets the counter index (1 vs 2) for the custom numbers inserted.
    TAG_ENDORSER_COUNTERDIGITS = 5420,  // s32=0 - Number of digits shown in counter.
    TAG_ENDORSER_DATE_SEPARATOR = 5883,  // ASCII - Static data used to set the date/time separator in the MMDDYY token. Default = 0x2F (slash)
    TAG_ENDORSER_FONT = 4200,  // nul - TAG1648_FONT_ID | TAG1648_FONTTYPE | TAG1648_GENERIC_IP - Each font has a unique identifier that when selected will be used to print the string. Font names may be different for each scanner model, therefore, the font name query should be performed for the connected scanner. E.g: “Arial”.
    TAG_ENDORSER_INCSTART = 1412,  // s32 - Starting value for the serial number.
    TAG_ENDORSER_INCSTEP = 4198,  // s32 - Incremental value for each endorsed page.
    TAG_ENDORSER_INDEX = 5873,  // u8 - Sets the index of the string token used to print a string. If a number string is not available, the user must perform a query to retrieve the number of available text and/or number strings prior to updating this parameter.
    TAG_ENDORSER_ORIENTATION = 4199,  // u8-enum - TAG1648_VALUE | TAG1648_ENUM - Sets the orientation of the endorsed string.
    TAG_ENDORSER_PRINTTYPE = 4204,  // u8-enum - Alphanumeric or counter - Specifies the type of endorsement to print.
    TAG_ENDORSER_SIDE = 1143,  // u8-enum - Endorse back or front.
    TAG_ENDORSER_STRING = 1411,  // nul - Value to be endorsed.
    TAG_ENDORSER_STRING_EXAMPLE = 5875,  // Nul - Static data used to populate the string example during a discovery operation. Sample Data
    TAG_ENDORSER_TIME_SEPARATOR = 5882,  // ASCII - Static data used to set the time separator in the HHMMSS token. Default = 0x3A (colon)
    TAG_ENDORSER_TOKEN_FULL = 5876,  // Nul - This element holds the text string that represents the formatted date/time values. For example, if the current date is October 10, 2013, the return value could be “10.10.13” or ”13/10/10”, depending on the token being used. Sample Data
    TAG_ENDORSER_TOKEN_MASK = 5881,  // u32 - Static data used to populate the token mask during a discovery operation.
    TAG_ENDORSER_TOKEN_NEXT_CODE = 5878,  // u32 - Token code of 140 or higher in numerical order as determined by the Mask value.
    TAG_ENDORSER_TOKEN_NEXT_DESC = 5877,  // Nul - Nul terminated ASCII string that identifies the description of the next token as returned by the query.
    TAG_ENDORSER_TOKEN_NEXT_EXAMPLE = 5879,  // Nul terminated ASCII string that identifies the next token example as returned by the query.
    TAG_ENDORSER_TOKEN_NEXT_FULL = 5880,  // Nul - Nul terminated ASCII string that identifies the next token as returned by the query.
    TAG_ENDORSER_TYPE = 1142,  // u8-enum - Type of endorsing to be used. Type is based on the printer type, such as rear laser, front laser, etc.
    TAG_ENDORSER_VERSION = 5872,  // u8=1 - DEVICE READABLE - Parameter block version number (default = 0x01)
    /// <summary>
    /// Units are thousandths of an inch, so 250 places the baseline 0.25 in from the leading edge.
    /// Values below 10 fall under the stated minimum.
    /// </summary>
    TAG_ENDORSER_YOFFSET = 1413,  // s16 - Distance in one thousandths of an inch from the top of the document (leading edge) to the baseline of the text. The header or device can correct for padding criteria specific to that device. Or, the header can supply a minimum allowed value and the device can make adjustments for non-compliant specifications. Minimum is 10 (0.010 in)
    TAG_ERROR = 9,  // String - MFC - Device error message to show in error messagebox and Error Dialog status field
    TAG_ERRORDLG = 11,  // u8-BOOLEAN - MFC - Display error dialog on error, else don't show default.
    TAG_FEEDER = 1283,  // u8-enum - Default - Controls feeder selection (Paper path, Flatbed, ADF, ADF Rear - command to scanner)
    TAG_FEEDER_DOUBLEDETECT = 5048,  // u8-enum - Ultrasonic (default), Length/Length & Ultrasonic (default), IR/IR & Ultrasonic (default)
    /// <summary>
    /// Units are microns. For example, 300000 is 300 mm.
    /// </summary>
    TAG_FEEDER_DOUBLEDETECT_LENGTH = 5319,  // u32 - Sets the maximum length in microns for feeder double feed detection.
    TAG_FEEDER_DOUBLEDETECT_PAGESIZELIMIT = 5045,  // u8-BOOLEAN - ON/OFF
    TAG_FEEDER_DOUBLEDETECT_RESPONSE = 5422,  // u8=0 - Stop (default), Stop And Wait, Sound, Do Not Imprint
    TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_BACK = 5713,  // u32 - Sets the minimum time allowed before incorrectly reporting a backside double feed misfeed.
    TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_FRONT = 5318,  // u32 - Sets the minimum time allowed before incorrectly reporting a double feed misfeed.
    TAG_FEEDEROFFSET = 1703,  // Use to delay the feeder until timer expires (milliseconds).
    TAG_FILENAME = 4104,  // Nul terminated ASCII file name string without any dirs or extensions.
    TAG_FILETYPE = 2311,  // u16-enum - File type to create
    TAG_FILETYPE_LBS = 4913,
    TAG_FILLORDER = 266,
    TAG_FRONTSTOP = 19,  // u8-BOOLEAN - MFC - Used for multiwindow, stops/starts at the front window (format detect/use). Older devices only
    TAG_GAMMA = 1295,  // u8-enum - Image attribute - Value (ignored if reqested)
    /// <summary>
    /// TAG_GAMMA_LENGTHn is 1367+n and TAG_GAMMA_TABLEn is 1383+n. For example, table 3 is 1386 and
    /// its length tag is 1370.
    /// </summary>
    TAG_GAMMA_LENGTH1 = 1368,  // u16 - Custom - Number of entries 1
    TAG_GAMMA_LENGTH2 = 1369,  // u16 - Custom - Number of entries 2
    TAG_GAMMA_LENGTH3 = 1370,  // u16 - Custom - Number of entries 3
    TAG_GAMMA_LENGTH4 = 1371,  // u16 - Custom - Number of entries 4
    TAG_GAMMA_LENGTH5 = 1372,  // u16 - Custom - Number of entries 5
    TAG_GAMMA_LENGTH6 = 1373,  // u16 - Custom - Number of entries 6
    TAG_GAMMA_TABLE1 = 1384,  // Bytes -- Custom - Gamma table 1
    TAG_GAMMA_TABLE2 = 1385,  // Bytes -- Custom - Gamma table 2
    TAG_GAMMA_TABLE3 = 1386,  // Bytes -- Custom - Gamma table 3
    TAG_GAMMA_TABLE4 = 1387,  // Bytes -- Custom - Gamma table 4
    TAG_GAMMA_TABLE5 = 1388,  // Bytes -- Custom - Gamma table 5
    TAG_GAMMA_TABLE6 = 1389,  // Bytes -- Custom - Gamma table 6
    TAG_GIFVERSION = 2315,  // u16-enum - GIF image version
    TAG_GRAYRESPONSECURVE = 291,
    TAG_GRAYRESPONSEUNIT = 290,
    TAG_GROUP3OPTIONS = 292,
    TAG_GROUP4OPTIONS = 293,
    TAG_HAVELENGTH = 1688,  // u8-BOOLEAN - Default - True if cached length available
    TAG_HELPCONTEXT = 22,  // String - MFC - Help context for help file - ignored (UINT srcHelpID)
    TAG_HELPFILE = 21,  // String - MFC - Help file - ignored (char *(srcHelpFile))
    TAG_HOLEFILLENABLED = 5850,  // u8 -- Enable or disable the hole fill feature. Off = 0x00, On = 0x01
    TAG_IMAGEDELETED = 5925,  // u8-BOOLEAN - Default - Tell application to delete the document if the driver can't
    TAG_IMAGEDESCRIPTION = 270,
    TAG_IMAGELENGTH = 257,
    TAG_IMAGEWIDTH = 256,
    TAG_INPUTAUTHOR = 5857,  // String -- PDF Image - Author of PDF document.
    TAG_INPUTCREATOR = 5859,  // String -- PDF Image - Creator of PDF document.
    TAG_INPUTKEYWORDS = 5860,  // String -- PDF Image - Keywords for PDF document.
    TAG_INPUTPRODUCER = 5861,  // String -- PDF Image - Producer of PDF document.
    TAG_INPUTSUBJECT = 5858,  // String -- PDF Image - Subject of PDF document.
    TAG_INPUTTITLE = 5856,  // String -- PDF Image - Title of PDF document.
    /// <summary>
    /// These are bit values, so 0x01 | 0x04 = 5 requests both Rear and Curl from Back.
    /// </summary>
    TAG_INSERTMODE = 4881,  // u32: Controls the type of document insertion to perform. Insert type can be Rear, Front, Curl from Back, or Curl from Front. Rear = 0x00000001, Front = 0x00000002, Curl from Back = 0x00000004, Curl from Front = 0x00000008
    TAG_INVERT = 1507,  // u8-BOOLEAN - Default (grayscale) - Image attribute - Invert image (unused)
    TAG_JBIGOPTIONS = 34750,  // Option string for Jbig2 compression
    TAG_JOBSEPDETECTED = 1448,  // count - ICM image count pages since last jobsep detection
    TAG_JP2_LOSSLESS = 5007,  // u8: 0x00 = Off 0x01 = On
    /// <summary>
    /// The rate scale runs from 0 (200:1) to 0x3E7, which is 999 (1:1).
    /// </summary>
    TAG_JP2_MAXRATE = 5005,  // u32: 0x00000000 (Zero)=200:1 compression, 0x000003E7=1:1 compression
    TAG_JP2_MINRATE = 5004,  // u32: 0x00000000 (Zero)=200:1 compression, 0x000003E7=1:1 compression
    TAG_JP2_NUMRATES = 5006,
    TAG_JP2_PROGRESSION_ORDER = 4991,  // u8: 0x00, 0x01, 0x02, 0x03, 0x04
    /// <summary>
    /// Only 0 through 999 are valid. 999 gives lossless 1:1 compression and 0 gives 200:1.
    /// </summary>
    TAG_JP2_RATE = 5003,  // u16: 0x0000-0x03E7, Zero=200:1 compression, 0x000003E7=1:1 compression
    TAG_JP2_USEDEFAULTRATE = 5001,  // u8: Use the default values? 0x00=No 0x01=Yes
    TAG_JPEGCOMPRESSIONFACTOR = 4992,  // u8 - JPEG compression factor
    TAG_JPEGQFACTOR = 5002,  // u8: 0x00, 0x01, 0x02, 0x03, 0x04
    /// <summary>
    /// Default is -1. Use HAVE_KFACTOR when that is available.
    /// </summary>
    TAG_KFACTOR = 1292,  // s32 - Image header - CCITT compression K factor (-1,0, +inf, default = -1, use HAVE_KFACTOR if availble)
    TAG_KNOWNFMTSFLAG = 4887,  // s16 - Deprecated starting with 5.4.1
    TAG_LASTPAGE_ENDORSER = 5086,  // u8 - Turn end of batch endorser on/off Off = 0x00, On = 0x01
    /// <summary>
    /// The default of 3 ends on the same side as the first page.
    /// </summary>
    TAG_LASTPAGE_SIDE = 1791,  // u8-enum - End of batch endorser usage (0=skip last page, 1=end on back, 2=end, 3=end on same side as first page) (default 3)
    /// <summary>
    /// Must be greater than zero.
    /// </summary>
    TAG_MAXDCXIFDSIZE = 2322,  // Set the maximum number of  ifds (pages) in a single DCX   ( so > 0)
    TAG_MAXPAGES = 1284,  // u8-enum - Default - Set ADF-FEEDER max pages (Paper path, Flatbed, feeder, force stop count) (relative to current position)
    TAG_MAXTIME = 1285,  // s32 - Deprecated
    TAG_MIXEDSCAN = 1297,  // u8-BOOLEAN - Default (not normally supported) - Allow mixed color & grayscale/mono scans
    TAG_MODE = 20,  // int - MFC - Driver mode (colour, grayscale, bitonal)
    TAG_MORE_SETTINGS = 1298,  // nul - Default - Bitmapped enable for new just added capabilities to device
    TAG_NAMEFILEROOT = 4113,  // Nul terminated ASCII file name string base name without	 any dirs or extensions.
    TAG_NAMEPATTERNBACK = 4100,  // Nul terminated ASCII file name pattern used for generating back file names (for solutions with multiple files).
    TAG_NAMEPATTERNFRONT = 4099,  // Nul terminated ASCII file name pattern used for generating front file names (or single file names).
    TAG_NAMEPREFIX = 4096,  // Nul terminated ASCII file name prefix string for the file/dir names (if NULL will be used the system temp names).
    TAG_NAMESCHEMA = 4114,  // u8 - Tells us what schema we performed. See the ISIS_NAME_VERSION preprocessor directive above. Return Only
    TAG_NAMESUFFIX = 4097,  // Nul terminated ASCII file name suffix string for the file/dir names (default is system temp suffix).
    TAG_NAMETEMPSUFFIX = 4098,  // Nul terminated ASCII file name temp suffix string for the file/dir names (default is system temp suffix).
    TAG_NAMEVARIABLEBACK = 4102,  // Nul terminated ASCII file name variable used for generating back file names.
    TAG_NAMEVARIABLEFRONT = 4101,  // Nul terminated ASCII file name variable used for generating front file names.
    TAG_NETWORK_CONFIG = 5826,  // String -- IP Capture - Configuration settings used with the IP Capture protocol function.
    TAG_NEWSUBFILE = 254,
    TAG_NUMALLOWEDFORMATS = 4899,
    TAG_OPENATTRIBUTE = 2314,  // u32-enum - File mode
    TAG_ORIENTATION = 274,
    TAG_OUTLINE = 1446,  // u8-BOOLEAN - Default - Enable/disable jobsep etc outline detection (default on)
    TAG_OUTNAME = 1664,  // Nul terminated ASCII file name base name without dirs or extensions (if empty will be the same as image name).
    TAG_OUTPUT_TAGS = 4919,  // Nul terminated list of ASCII image attributes used in the current output file for this scan session.
    TAG_OUTPUTAUTHOR = 5863,  // Nul terminated ASCII string for the author name passed through from the input image if it provide this attribute.
    TAG_OUTPUTCREATOR = 5865,  // Nul terminated ASCII string for the creator of the pdf passed through from the input image if it provide this attribute.
    TAG_OUTPUTKEYWORDS = 5866,  // Nul terminated ASCII string for the pdf keywords passed through from the input image if it provide this attribute.
    /// <summary>
    /// Same value as TAG_OUTNAME. Both names refer to tag 1664.
    /// </summary>
    TAG_OUTPUTNAME = 1664,
    TAG_OUTPUTSUBJECT = 5864,  // Nul terminated ASCII string for the subject name passed through from the input image if it provide this attribute.
    TAG_OUTPUTTITLE = 5862,  // Nul terminated ASCII string for the title of the image passed through from the input image if it provide this attribute.
    TAG_PACKAGING = 1687,  // u8-BOOLEAN - Default - Transport package (not supported)
    TAG_PAD16 = 1686,  // u8-BOOLEAN - Default - Pad to word boundary (not supported)
    /// <summary>
    /// Zero-based, so the last of n pages is n - 1.
    /// </summary>
    TAG_PAGE = 4,  // u32 - MFC - Current image page (frame) (relative 0 to n - 1)
    TAG_PAGENEXTFRONT = 6,  // s32 - MFC - Cache of next page number (relative 0 to n - 1)
    TAG_PAGENUMBER = 4103,  // Page number for the the currently scanned image (left padded with zeros to the field width from options if set).
    TAG_PAGESIZE = 1294,  // u8-enum - Image attribute - Range of page size selection
    /// <summary>
    /// Absolute count where -1 means no limit. Note the difference from TAG_PAGE, which is
    /// relative.
    /// </summary>
    TAG_PAGESTOP = 5,  // s32 - MFC - Dev Stop pages in ADF (absolute 0 to n, -1 = no limit)
    TAG_PARENT = 12,  // HWND - MFC - Parent window handle
    TAG_PDFIMAGES = 5840,  // u8 - PDF Images - If supported, sets the PDF output to use images (rasterize instead of vector) (default = 0)
    TAG_PHOTO_LBS = 4918,
    TAG_PHOTOMETRICINTERPRETATION = 262,
    TAG_PIXFPACK_CALLBACK = 4864,
    TAG_PIXFPACK_CALLBACK_DATA = 4865,
    TAG_PIXFPACK_IOFNS = 4866,
    TAG_PIXIF_IOFNS = 4867,
    TAG_PIXMPAGE = 1406,  // Custom xmp meta data
    TAG_PLANARCONFIGURATION = 284,
    /// <summary>
    /// Zero selects the default length, which is 12 in for grayscale and 6 in for colour.
    /// </summary>
    TAG_PLATENLENGTH = 1291,  // u8 - Default (grayscale or color) - Length allowed before stop in inches (0 = default, grayscale 12in, color 6in)
    TAG_PRIMARYCHROMATICITIES = 319,
    TAG_PRIVATEHANDLE = 31,  // HANDLE - MFC - Private Scanner Data
    TAG_REMAIN = 2,  // u32 - MFC - Cache of remaining pages in ADF -- This is only for devices using the IPC_LENGTH
    TAG_RESPONSECURVE = 1302,  // u8-enum - Image attribute - Response curve (application response to device code)
    TAG_RESUNIT = 296,
    TAG_ROWSPERSTRIP = 278,
    TAG_RUNSAFE = 1685,  // u8-BOOLEAN - Default - Stop scanning on critical error condition (if supported)
    TAG_SAMPLESPERPIXEL = 277,
    TAG_SCANAHEAD = 1293,  // u8-BOOLEAN - Default (except non-devices reading tiffs + multiple windowed jobs) - Clean ahead and start scanning before xfer (read ahead)
    /// <summary>
    /// Zero means no limit, taken as MAX_LONG.
    /// </summary>
    TAG_SCANAHEAD_MAXPAGES = 1404,  // u32 - No timeout read ahead optimisation for multiple window - Max pages to read ahead (default 0 = MAX_LONG)
    TAG_SCANAHEAD_PAGES = 1301,  // u32 - Default - Use read ahead upto this many pages
    TAG_SCANNERID = 1290,  // u8-enum - Scanner connected model ID
    /// <summary>
    /// Note the value order: 2 is default, 1 is full speed, 0 is slow.
    /// </summary>
    TAG_SCANNINGSPEED = 1408,  // u8=2 - Default - Scan speed (DEFAULT (2), FULL (1), SLOW (0))
    TAG_SCANORIENTATION = 275,
    TAG_SCANTYPE = 1300,  // u8-enum - Default - Type of image (application response)
    TAG_SHEETDLG = 10,  // u8-BOOLEAN - MFC - Display source selection dialog
    TAG_SOFTWARE = 305,
    TAG_SPP_LBS = 4917,
    TAG_STARTOPTIONS = 30,  // array - MFC - Sets up the batch start options
    TAG_STATE = 1,  // u32 - MFC - State (open = 1, source_manager = 2, source_enabled,device_scanning
    TAG_STATUS = 8,  // u32 - MFC - Status or Exit code from scanning (UINT)
    TAG_STRIPBYTECOUNTS = 279,
    TAG_STRIPOFFSETS = 273,
    TAG_TEMPNAME = 4105,  // Nul - terminated ASCII string for the temp version of the name.
    TAG_TIFFPAGENUMBER = 297,
    TAG_TIFFVERSION = 2309,  // u16-enum - TIFF version number
    TAG_TILEBYTECOUNTS = 325,
    TAG_TILELENGTH = 323,
    TAG_TILEOFFSETS = 324,
    TAG_TILEWIDTH = 322,
    TAG_TIMEOUT = 13,  // u8-BOOLEAN - MFC - Display start scanning timeout status if set to true
    TAG_TOKENCALLBACK = 4115,  // TokenCallbackFn - Used to get values for the off-host tokens used by the file naming library ( or other future things that want off-host values from the device).
    TAG_TOKENCALLBACK_DATA = 4116,  // VOID * - Stored value for the TAG_TOKENCALLBACK callback.
    /// <summary>
    /// Alias of TAG_ADFTIMEOUT with value 1701, in milliseconds.
    /// </summary>
    TAG_TRANSPORTTIMEOUT = 1701,  // Set the timeout for the ADF in (milliseconds).
    TAG_TRCMAP8 = 1303,  // u8-BOOLEAN- Default (grayscale) - Sets the response curve type to TRCMAP. IPC_LUT_GAMMA, Non-zero is TRUE
    TAG_USEADF = 3,  // u8-BOOLEAN - MFC - ADF selected or flatbed
    TAG_USELONGNAMES = 4117,  // u8-BOOLEAN - Use long filenames in ASCII header (ignore XP restrictions).
    TAG_VIEWASGRAY = 1505,  // u8-BOOLEAN - Default - Sends images as grayscale instead of color even for multiple window scanners
    TAG_WHITEPOINT = 318,
    TAG_WINDOW = 1690,  // u8-enum - The currently scanned window (front/back) (application response to device code)
    TAG_WINDOW_COUNT_BACK = 1707,  // Use with TAG_WINDOW to force a number of pages on backside by page count.
    TAG_WINDOW_COUNT_FRONT = 1708,  // Use with TAG_WINDOW to force a number of pages on frontside by page count.
    TAG_XPOSITION = 286,
    TAG_XRESOLUTION = 282,
    TAG_YIELDPROC = 1299,  // Function pointer - MFC - u8=0 - Used to tell the app that we're idling as much as possible
    TAG_YPOSITION = 287,
    TAG_YRESOLUTION = 283,
    /// <summary>
    /// TAG_USERn is 1792+n, so TAG_USER45 is 1837. From 10 upward, even n carries a string and odd
    /// n a u32. Below 10 the notes do not follow that pattern, so check each one.
    /// </summary>
    TAG_USER0 = 1792,  // Latest return string from IPC_USER0 xfer
    TAG_USER1 = 1793,  // Latest u32 return from IPC_USER1 scanner command
    TAG_USER10 = 1802,  // Latest return string from IPC_USER10 xfer
    TAG_USER11 = 1803,  // Latest u32  return from IPC_USER11 scanner command
    TAG_USER12 = 1804,  // Latest return string from IPC_USER12 xfer
    TAG_USER13 = 1805,  // Latest u32  return from IPC_USER13 scanner command
    TAG_USER14 = 1806,  // Latest return string from IPC_USER14 xfer
    TAG_USER15 = 1807,  // Latest u32  return from IPC_USER15 scanner command
    TAG_USER16 = 1808,  // Latest return string from IPC_USER16 xfer
    TAG_USER17 = 1809,  // Latest u32  return from IPC_USER17 scanner command
    TAG_USER18 = 1810,  // Latest return string from IPC_USER18 xfer
    TAG_USER19 = 1811,  // Latest u32  return from IPC_USER19 scanner command
    TAG_USER2 = 1794,  // Latest u32 return from IPC_USER2 scanner command
    TAG_USER20 = 1812,  // Latest return string from IPC_USER20 xfer
    TAG_USER21 = 1813,  // Latest u32  return from IPC_USER21 scanner command
    TAG_USER22 = 1814,  // Latest return string from IPC_USER22 xfer
    TAG_USER23 = 1815,  // Latest u32  return from IPC_USER23 scanner command
    TAG_USER24 = 1816,  // Latest return string from IPC_USER24 xfer
    TAG_USER25 = 1817,  // Latest u32  return from IPC_USER25 scanner command
    TAG_USER26 = 1818,  // Latest return string from IPC_USER26 xfer
    TAG_USER27 = 1819,  // Latest u32  return from IPC_USER27 scanner command
    TAG_USER28 = 1820,  // Latest return string from IPC_USER28 xfer
    TAG_USER29 = 1821,  // Latest u32  return from IPC_USER29 scanner command
    TAG_USER3 = 1795,  // Latest return string from IPC_USER3 xfer
    TAG_USER30 = 1822,  // Latest return string from IPC_USER30 xfer
    TAG_USER31 = 1823,  // Latest u32  return from IPC_USER31 scanner command
    TAG_USER32 = 1824,  // Latest return string from IPC_USER32 xfer
    TAG_USER33 = 1825,  // Latest u32  return from IPC_USER33 scanner command
    TAG_USER34 = 1826,  // Latest return string from IPC_USER34 xfer
    TAG_USER35 = 1827,  // Latest u32  return from IPC_USER35 scanner command
    TAG_USER36 = 1828,  // Latest return string from IPC_USER36 xfer
    TAG_USER37 = 1829,  // Latest u32  return from IPC_USER37 scanner command
    TAG_USER38 = 1830,  // Latest return string from IPC_USER38 xfer
    TAG_USER39 = 1831,  // Latest u32  return from IPC_USER39 scanner command
    TAG_USER4 = 1796,  // Latest u32 return from IPC_USER4 scanner command
    TAG_USER40 = 1832,  // Latest return string from IPC_USER40 xfer
    TAG_USER41 = 1833,  // Latest u32  return from IPC_USER41 scanner command
    TAG_USER42 = 1834,  // Latest return string from IPC_USER42 xfer
    TAG_USER43 = 1835,  // Latest u32  return from IPC_USER43 scanner command
    TAG_USER44 = 1836,  // Latest return string from IPC_USER44 xfer
    TAG_USER45 = 1837,  // Latest u32  return from IPC_USER45 scanner command
    TAG_USER46 = 1838,  // Latest return string from IPC_USER46 xfer
    TAG_USER47 = 1839,  // Latest u32  return from IPC_USER47 scanner command
    TAG_USER48 = 1840,  // Latest return string from IPC_USER48 xfer
    TAG_USER49 = 1841,  // Latest u32  return from IPC_USER49 scanner command
    TAG_USER5 = 1797,  // Latest return string from IPC_USER5 xfer
    TAG_USER50 = 1842,  // Latest return string from IPC_USER50 xfer
    TAG_USER51 = 1843,  // Latest u32  return from IPC_USER51 scanner command
    TAG_USER52 = 1844,  // Latest return string from IPC_USER52 xfer
    TAG_USER53 = 1845,  // Latest u32  return from IPC_USER53 scanner command
    TAG_USER54 = 1846,  // Latest return string from IPC_USER54 xfer
    TAG_USER55 = 1847,  // Latest u32  return from IPC_USER55 scanner command
    TAG_USER56 = 1848,  // Latest return string from IPC_USER56 xfer
    TAG_USER57 = 1849,  // Latest u32  return from IPC_USER57 scanner command
    TAG_USER58 = 1850,  // Latest return string from IPC_USER58 xfer
    TAG_USER59 = 1851,  // Latest u32  return from IPC_USER59 scanner command
    TAG_USER6 = 1798,  // Latest u32 return from IPC_USER6 scanner command
    TAG_USER60 = 1852,  // Latest return string from IPC_USER60 xfer
    TAG_USER61 = 1853,  // Latest u32  return from IPC_USER61 scanner command
    TAG_USER62 = 1854,  // Latest return string from IPC_USER62 xfer
    TAG_USER63 = 1855,  // Latest u32  return from IPC_USER63 scanner command
    TAG_USER64 = 1856,  // Latest return string from IPC_USER64 xfer
    TAG_USER65 = 1857,  // Latest u32  return from IPC_USER65 scanner command
    TAG_USER66 = 1858,  // Latest return string from IPC_USER66 xfer
    TAG_USER67 = 1859,  // Latest u32  return from IPC_USER67 scanner command
    TAG_USER68 = 1860,  // Latest return string from IPC_USER68 xfer
    TAG_USER69 = 1861,  // Latest u32  return from IPC_USER69 scanner command
    TAG_USER7 = 1799,  // Latest return string from IPC_USER7 xfer
    TAG_USER70 = 1862,  // Latest return string from IPC_USER70 xfer
    TAG_USER71 = 1863,  // Latest u32  return from IPC_USER71 scanner command
    TAG_USER72 = 1864,  // Latest return string from IPC_USER72 xfer
    TAG_USER73 = 1865,  // Latest u32  return from IPC_USER73 scanner command
    TAG_USER74 = 1866,  // Latest return string from IPC_USER74 xfer
    TAG_USER75 = 1867,  // Latest u32  return from IPC_USER75 scanner command
    TAG_USER76 = 1868,  // Latest return string from IPC_USER76 xfer
    TAG_USER77 = 1869,  // Latest u32  return from IPC_USER77 scanner command
    TAG_USER78 = 1870,  // Latest return string from IPC_USER78 xfer
    TAG_USER79 = 1871,  // Latest u32  return from IPC_USER79 scanner command
    TAG_USER8 = 1800,  // Latest u32 return from IPC_USER8 scanner command
    TAG_USER80 = 1872,  // Latest return string from IPC_USER80 xfer
    TAG_USER81 = 1873,  // Latest u32  return from IPC_USER81 scanner command
    TAG_USER82 = 1874,  // Latest return string from IPC_USER82 xfer
    TAG_USER83 = 1875,  // Latest u32  return from IPC_USER83 scanner command
    TAG_USER84 = 1876,  // Latest return string from IPC_USER84 xfer
    TAG_USER85 = 1877,  // Latest u32  return from IPC_USER85 scanner command
    TAG_USER86 = 1878,  // Latest return string from IPC_USER86 xfer
    TAG_USER87 = 1879,  // Latest u32  return from IPC_USER87 scanner command
    TAG_USER88 = 1880,  // Latest return string from IPC_USER88 xfer
    TAG_USER89 = 1881,  // Latest u32  return from IPC_USER89 scanner command
    TAG_USER9 = 1801,  // Latest return string from IPC_USER9 xfer
    TAG_USER90 = 1882,  // Latest return string from IPC_USER90 xfer
    TAG_USER91 = 1883,  // Latest u32  return from IPC_USER91 scanner command
    TAG_USER92 = 1884,  // Latest return string from IPC_USER92 xfer
    TAG_USER93 = 1885,  // Latest u32  return from IPC_USER93 scanner command
    TAG_USER94 = 1886,  // Latest return string from IPC_USER94 xfer
    TAG_USER95 = 1887,  // Latest u32  return from IPC_USER95 scanner command
    TAG_USER96 = 1888,  // Latest return string from IPC_USER96 xfer
    TAG_USER97 = 1889,  // Latest u32  return from IPC_USER97 scanner command
    TAG_USER98 = 1890,  // Latest return string from IPC_USER98 xfer
    TAG_USER99 = 1891,  // Latest u32  return from IPC_USER99 scanner command
}
