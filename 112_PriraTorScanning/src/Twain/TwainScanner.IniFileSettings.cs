using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using NodaTime;
using PriraTor.Configuration.Models;
using PriraTor.Environment;
using PriraTor.Drawing;
using PriraTor.IO;
using Drarivan.TwainProSdk;

namespace PriraTor.Scanning.Twain
{
    public partial class TwainScanner : IScanner, IDisposable
    {
        /// <summary>
        /// Use the scanner specific INI to update the users settings
        /// </summary>
        /// <param name="scan_profile">The active scan profile.</param>
        /// <param name="scanner_name">Current scanner name.</param>
        private void SetCanonScannerSettingsViaIniFile(ScanProfileConfiguration scan_profile, string scanner_name)
        {
            // Derive the ini file path by looking at the active scanner name
            string ini_file_path = DeriveIniFilePathFromCanonScannerName(scanner_name);

            // An empty path means the file could not be located. The method stops before any
            // IniFile is created, so nothing is written.
            if (string.IsNullOrEmpty(ini_file_path)) // Check if a valid ini file  was located 
            {
                _logger.LogWarning("Unable to set Canon scanner specific INI settings. This INI file does not exist");
                return;
            }

            // Get the ini file section name for the current scanner
            string ini_section_name = DeriveIniSectionFromCanonScannerName(scanner_name);

            // The section name is checked before any write, so no values can go to an unnamed
            // section.
            if (string.IsNullOrEmpty(ini_section_name))
            {
                _logger.LogWarning("Unable to set Canon scanner specific INI settings. Could not determine INI Section name");
                return;
            }

            IniFile iniFile = new IniFile(ini_file_path, _logger);

            // The model comparisons in this file are case-insensitive full-string matches, not
            // prefix matches.
            if (string.Equals(scanner_name, "CANON DR-", StringComparison.CurrentCultureIgnoreCase))
            {
                iniFile.SetProperty(ini_section_name, "ScanType", "3"); // Single Sided
                iniFile.SetProperty(ini_section_name, "TagBlankSkip", "0"); // Disable
                iniFile.SetProperty(ini_section_name, "BlankSkip", "0"); // Off
                iniFile.SetProperty(ini_section_name, "TagSpreadSize", "0"); // Disable

                if (string.Equals(scanner_name, "CANON DR-3080C", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Adjust the scanning speed to the moderate setting
                    // Helps avoid double feeding problems
                    // May adjust settings once in the field
                    iniFile.SetProperty(ini_section_name, "ScanningSpeed", "1");
                }

                if (string.Equals(scanner_name, "CANON DR-9080C", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "BrightnessAuto(0)", "0");
                    iniFile.SetProperty(ini_section_name, "BrightnessManual(-2)", "128");
                    iniFile.SetProperty(ini_section_name, "BrightnessManual(-1)", "128");
                    iniFile.SetProperty(ini_section_name, "BrightnessManual(0)", "0");
                    iniFile.SetProperty(ini_section_name, "BrightnessManual(1)", "128");
                    iniFile.SetProperty(ini_section_name, "BrightnessManual(2)", "128");
                    iniFile.SetProperty(ini_section_name, "ContrastAuto(0)", "0");
                    iniFile.SetProperty(ini_section_name, "ContrastManual(0)", "0");
                }
            } // CANON DR-

            // The paper size comparison is exact and case-sensitive, so only the text "Auto" turns
            // detection on.
            if (scan_profile.PaperSize == "Auto")
            {
                // Set automatic paper size detection
                _logger.LogInformation("Enabling Canon Auto Paper Sizing via users setscan.ini file");

                // The Canon models differ in the key that holds page size detection, so each model
                // has its own branch. A model that matches none of them gets no paper size keys.
                if (string.Equals(scanner_name, "CANON DR-3080CII TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "DetectPagesizeEx", "1");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "1");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "3");
                }
                else if (string.Equals(scanner_name, "CANON DR-3080C TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "Pagesize", "Auto-detection");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "1");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "3");
                }
                else if (string.Equals(scanner_name, "CANON DR-5020 TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "DetectPageSize", "1");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "1");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "3");
                }
            }
            else
            {
                // Disable auto paper size detection
                _logger.LogInformation("Disabling Canon Auto Paper Sizing via users setscan.ini file");

                if (string.Equals(scanner_name, "CANON DR-3080CII TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "DetectPagesizeEx", "0");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "0");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "0");
                }
                else if (string.Equals(scanner_name, "CANON DR-3080C TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Even though in manuals they say that they DR-3080C supports auto sizing
                    // thus, this scanner doesnt work with Auto paper option so we need to disable
                    iniFile.SetProperty(ini_section_name, "Pagesize", "A4 - 210 x 297 mm");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "0");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "0");
                }
                else if (string.Equals(scanner_name, "CANON DR-5020 TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    iniFile.SetProperty(ini_section_name, "DetectPageSize", "0");
                    iniFile.SetProperty(ini_section_name, "TagAutoSize", "0");
                    iniFile.SetProperty(ini_section_name, "CropDetect", "0");
                }
            }

            // Monochrome profiles always take the disable branch, even when JPEG transfer is
            // requested, because JPEG transfer applies only to colour or greyscale data.
            if (scan_profile.EnableJpegTransferScanMode && scan_profile.UseColour != ScanColourModes.Monochrome)
            {
                // Enable JPG Transfer Mode
                if (Regex.IsMatch(scanner_name ?? string.Empty, @"DR-(G1100|G1130|G2110|G2140|M140|M160|3010C|4010C|5010C|6010C|6050C|7550C|9050C|X10C)", RegexOptions.IgnoreCase))
                {
                    _logger.LogInformation("Enabling Canon JPEG Transfer Mode via users setscan.ini file");
                    iniFile.SetProperty(ini_section_name, "TransferMode", "1");
                }
                else
                {
                    _logger.LogDebug("Unable to enable Canon JPEG Transfer Mode. Scanner not supported");
                }
            }
            else // Disable
            {
                // Disable JPG Transfer Mode (default mode)
                if (Regex.IsMatch(scanner_name ?? string.Empty, @"DR-(G1100|G1130|G2110|G2140|M140|M160|3010C|4010C|5010C|6010C|6050C|7550C|9050C|X10C)", RegexOptions.IgnoreCase))
                {
                    _logger.LogInformation("Disabling Canon JPEG Transfer Mode via users setscan.ini file");
                    iniFile.SetProperty(ini_section_name, "TransferMode", "0");
                }
                else
                {
                    _logger.LogDebug("Unable to disable Canon JPEG Transfer Mode. Scanner not supported");
                }
            }

            // Per page dynamic B&W threshold
            if (scan_profile.UseColour == ScanColourModes.AutoDetectMonochrome || scan_profile.UseColour == ScanColourModes.AutoDetectColourMonochrome)
            {
                // Enable detection per page type in auto B&W or auto colour mode
                iniFile.SetProperty(ini_section_name, "DetectPageType", "1");
                iniFile.SetProperty(ini_section_name, "WindowCountFront", "2");
                iniFile.SetProperty(ini_section_name, "WindowCountBack", "2");
            }
            else
            {
                // Disable detection per page type in auto B&W or auto colour mode
                iniFile.SetProperty(ini_section_name, "DetectPageType", "0");
                iniFile.SetProperty(ini_section_name, "WindowCountFront", "1");
                iniFile.SetProperty(ini_section_name, "WindowCountBack", "1");
            }
        }

        private void SetCanonScannerJpegCompression(ScanProfileConfiguration scan_profile)
        {
            try
            {
                // All three conditions must hold: a G-series model, a profile that is not
                // monochrome, and a driver that reports this capability. Otherwise nothing is
                // changed and the scanner keeps its current compression setting.
                if (Regex.IsMatch(_scannerName, @"DR-(G1100|G1130|G2110|G2140)", RegexOptions.IgnoreCase) && scan_profile.UseColour != ScanColourModes.Monochrome && IsCapabilitySupported(32874))
                {
                    if (scan_profile.EnableJpegTransferScanMode)
                    {
                        SetScannerCapabilityValue(32874, true, 1.0f, "ICAP_JPEGCOMPRESSIONENABLED");

                        // ICAP_JPEGQUALITY range appears to be 0 to 90
                        SetScannerCapabilityValue(CapabilityIds.ICAP_JPEGQUALITY, true, (float)scan_profile.ScannerJpegQualityFactor, "ICAP_JPEGQUALITY");
                    }
                    else
                    {
                        // Disable JPEG image data compression.
                        SetScannerCapabilityValue(32874, true, 0.0f, "ICAP_JPEGCOMPRESSIONENABLED");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a capability that cannot be set does
                // not stop the scan.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Given the supplied Epson scanner name, derive the active scanners
        /// configuration INI file to determine if Epson specific features are
        /// configured
        /// </summary>
        /// <param name="scanner_name">Name of the scanner.</param>
        /// <returns>
        /// The file path to the active scanners INI file.
        /// </returns>
        /// <remarks>
        /// The INI file name is based on the scanner name. The Epson Scanning
        /// Software will read the INI file located in the users Windows Application
        /// Data directory to discover the three ID codes that refers to the
        /// actual EPSON Scanning Software INI file.
        ///
        /// As an example, the INI file for the GT-S50 is %APPDATA%\EPSON\ESCNDV\ES0095\0000.ssf
        /// </remarks>
        private string DeriveIniFilePathFromEpsonScannerName(string scanner_name)
        {
            // Any failure while building the path is logged and reported as an empty string, the
            // same result as a missing file.
            try
            {
                string ini_file_path;

                // The match uses the exact, case-sensitive scanner name. Any difference in
                // spelling or case falls to the default branch.
                switch (scanner_name)
                {
                    case "EPSON GT-S50":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES0095\0000.ssf" });
                        break;
                    case "EPSON GT-S80":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES0094\0000.ssf" });
                        break;
                    case "EPSON GT-S55":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES00C3\0000.ssf" });
                        break;
                    case "EPSON GT-S85":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES00C2\0000.ssf" });
                        break;
                    case "EPSON DS-5500/6500/7500":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES00CC\0000.ssf" });
                        break;
                    case "EPSON DS-50000/60000/70000":
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES00CB\0000.ssf" });
                        break;
                    // An unknown Epson model falls back to the GT-S50 file path. That file is used
                    // only if it exists on this machine.
                    default:
                        ini_file_path = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"EPSON\ESCNDV\ES0095\0000.ssf" });
                        _logger.LogWarning("Epson scanner detected (" + scanner_name + ") but this model is not fully supported by Prirator. Auto paper sizing may not work properly. Please contact PriraTor support about this error message");
                        break;
                }

                // An empty string, not null, signals that no usable file was found. Callers test
                // the result with IsNullOrEmpty.
                if (File.Exists(ini_file_path))
                {
                    _logger.LogInformation("Inifile {ini_file_path} exists okay", ini_file_path);
                    return ini_file_path;
                }

                _logger.LogWarning("Inifile {ini_file_path} does not exist", ini_file_path);
                return string.Empty;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Use the scanner specific EPSON Scanning Software INI file (.ssf) to update the users settings
        /// </summary>
        /// <param name="scan_profile">The active scan profile.</param>
        /// <param name="scanner_name">Current scanner name.</param>
        /// <param name="scanner_overrides">The scanner overrides.</param>
        /// <remarks>
        /// Note the scanner specific INI file is normally encoded using UTF-16LE
        /// You need to use a binary editor to view the contents
        ///
        /// The INI file name is based on the scanner name. The Epson Scanning
        /// Software will read the INI file located in the users Windows Application
        /// Data directory to discover the three ID codes that refers to the
        /// actual INI file.
        ///
        /// As an example, the INI file for the GT-S50 is %APPDATA%\EPSON\ESCNDV\ES0095\0000.ssf
        /// </remarks>
        private void SetEpsonScannerSettingsViaIniFile(IScanContext scan_context, ScanProfileConfiguration scan_profile, string scanner_name, TwainScannerOverrides scanner_overrides)
        {
            // Each block below sets the section name again before writing, so the starting value
            // only matters if a new write is added without setting it.
            string ini_section_name = "ScanSettings"; // Updated later if Dual

            // Derive the ini file path by looking at the active scanner name
            string scanner_ini_file_path = DeriveIniFilePathFromEpsonScannerName(scanner_name);

            if (!string.IsNullOrEmpty(scanner_ini_file_path))
            {
                string ini_file_path;

                // The .ssf file is UTF-16, and IniFile reads and writes ANSI only. The file is
                // therefore edited through an ANSI temp copy and converted back after all edits.
                // Changing the order would write to the wrong file or lose the edits.
                if (PathUtil.FileHasExtension(scanner_ini_file_path, "ssf"))
                {
                    // IniFile class is only able to read/write ANSI based INI files
                    // So we much convert SSF file first to a ANSI based file
                    ini_file_path = scan_context.GenerateTempFilePath("ini");

                    IniFile.ConvertFromUnicodeToAnsi(scanner_ini_file_path, ini_file_path, _logger);
                }
                else
                {
                    // Assuming its a legacy ANSI based INI file
                    ini_file_path = scanner_ini_file_path;
                }

                IniFile iniFile = new IniFile(ini_file_path, _logger);

                // Deskew is always written to ScanSettings, for every Epson series.
                if (scan_profile.UseScannerDeskew)
                {
                    _logger.LogInformation("Enabling Epson Deskew via users scanner .ssf file");
                    ini_section_name = "ScanSettings";
                    iniFile.SetProperty(ini_section_name, "SkewCorrection", "1");
                }
                else
                {
                    _logger.LogInformation("Disabling Epson Deskew via users scanner .ssf file");
                    ini_section_name = "ScanSettings";
                    iniFile.SetProperty(ini_section_name, "SkewCorrection", "0");
                }

                // A scanner that matches none of the series flags gets only the deskew setting.
                if (scanner_overrides.IsEpsonGt50Series)
                {
                    if ((scan_profile.DoubleFeedDetectionType & DoubleFeedDetectionTypes.Ultrasonic) == DoubleFeedDetectionTypes.Ultrasonic)
                    {
                        _logger.LogInformation("Enabling Epson Double Feed Detection via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "DoubleFeedDetection", "1");
                    }
                    else
                    {
                        _logger.LogInformation("Disabling Epson Double Feed Detection via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "DoubleFeedDetection", "0");
                    }
                }
                else if (scanner_overrides.IsEpsonDs5500Series || scanner_overrides.IsEpsonDs50000Series)
                {
                    if ((scan_profile.DoubleFeedDetectionType & DoubleFeedDetectionTypes.Ultrasonic) == DoubleFeedDetectionTypes.Ultrasonic)
                    {
                        _logger.LogInformation("Enabling Epson Double Feed Detection via users scanner .ssf file");
                        ini_section_name = "ConfigSettings";
                        iniFile.SetProperty(ini_section_name, "DoubleFeedDetection", "1");
                    }
                    else
                    {
                        _logger.LogInformation("Disabling Epson Double Feed Detection via users scanner .ssf file");
                        ini_section_name = "ConfigSettings";
                        iniFile.SetProperty(ini_section_name, "DoubleFeedDetection", "0");
                    }
                }

                if (scanner_overrides.IsEpsonGt50Series)
                {
                    // When the colour mode is not monochrome, neither branch runs and the
                    // thresholding keys are left unchanged.
                    if (scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
                    {
                        // Dynamic thresholding applies to both sides so it will override
                        // the settings entered in the client tool
                        _logger.LogInformation("Enabling Epson Dynamic Thresholding via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "1");
                        // The threshold is 110 when dynamic thresholding is on and 128 when it is
                        // off. The same pair of values is used for every Epson series.
                        iniFile.SetProperty(ini_section_name, "Threshold", "110");
                    }
                    else if (!scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
                    {
                        _logger.LogInformation("Disabling Epson Dynamic Thresholding via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "0");
                        iniFile.SetProperty(ini_section_name, "Threshold", "128");
                    }
                }
                else if (scanner_overrides.IsEpsonDs5500Series || scanner_overrides.IsEpsonDs50000Series)
                {
                    if (scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
                    {
                        _logger.LogInformation("Enabling Epson Dynamic Thresholding via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "1");
                        iniFile.SetProperty(ini_section_name, "Threshold", "110");
                        // These series also keep a ScanSettings_Dual section, and it must receive
                        // the same values, or it would keep its old thresholding.
                        ini_section_name = "ScanSettings_Dual";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "1");
                        iniFile.SetProperty(ini_section_name, "Threshold", "110");
                    }
                    else if (!scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
                    {
                        _logger.LogInformation("Disabling Epson Dynamic Thresholding via users scanner .ssf file");
                        ini_section_name = "ScanSettings";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "0");
                        iniFile.SetProperty(ini_section_name, "Threshold", "128");
                        ini_section_name = "ScanSettings_Dual";
                        iniFile.SetProperty(ini_section_name, "TextEnhancement", "0");
                        iniFile.SetProperty(ini_section_name, "Threshold", "128");
                    }
                }

                // Converting back overwrites the original .ssf with the edited temp copy. After
                // that the temp file is no longer needed. If an exception is thrown between the
                // two conversions, the temp file stays on disk and the .ssf is left unchanged.
                if (PathUtil.FileHasExtension(scanner_ini_file_path, "ssf"))
                {
                    // IniFile class only able to read/write ANSI based INI files
                    // So we much convert it back
                    IniFile.ConvertFromAnsiToUnicode(ini_file_path, scanner_ini_file_path, _logger);

                    // Delete temp file
                    new LoggedSafeFileDeleter(_logger).Delete(ini_file_path);
                }
            }
        }

        /// <summary>
        /// Given the supplied Fujitsu scanner name, derive the active scanners
        /// configuration INI file to determine how the scanner is configured
        /// </summary>
        /// <param name="scanner_name">Name of the scanner.</param>
        /// <returns>
        /// The file path to the active scanners INI file.
        /// </returns>
        /// <remarks>
        /// The Fujitsu INI file name is based on the scanner model name and how its connected.
        ///
        /// The Fujitsu scanner model codes are listed below
        ///
        /// fi-5750C02 => 50
        /// fi-5650C02 => 51
        /// fi-5550C02 => 52
        /// fi-5530C2  =>	58
        /// fi-5530C	  =>	59
        /// fi-5530C2LA => 54
        /// fi-5530CLA => 55
        /// fi-6750S => 42
        /// fi-6670A => 37
        /// fi-6770A => 43
        /// fi-7280A => 48
        /// fi-6240 => 39
        /// fi-6230 => 38
        /// fi-7030 => 60
        /// fi-6130 => 33
        /// fi-5950 => 31
        /// fi-5650Cdj => 44
        /// fi-6230Z => 47
        /// fi-60F => 61
        /// fi-7160 => 62
        /// fi-7180 => 64
        /// fi-7090 => 63
        /// fi-8270 => 57
        /// fi-6670 => 36
        /// fi-6770 => 41
        /// fi-6750 => 46
        /// fi-8170 => 56
        ///
        /// </remarks>
        private string DeriveIniFilePathFromFujitsuScannerName(string scanner_name)
        {
            // Any parse or path error is logged and reported as an empty string, the same result
            // as a missing file.
            try
            {
                // Splitting on '#' separates the model from an optional channel suffix. A null
                // name becomes empty, so a null input still gives one element and takes the
                // single-part branch.
                string[] scanner_details = (scanner_name ?? string.Empty).Split(new[] { '#' });
                string scanner_model;
                string scanner_port;

                // One part means no channel suffix, and the port code is then fixed at "00". Three
                // or more parts, as from two '#' characters, cannot be decoded and fall through to
                // the warning.
                if (scanner_details.Length == 1)
                {
                    scanner_model = scanner_details[0].Trim();
                    scanner_port = "00"; // Like if USB
                }
                else if (scanner_details.Length == 2)
                {
                    scanner_model = scanner_details[0].Trim();
                    // The port suffix is "0" followed by the channel number minus one, so "fi-6130
                    // #2" gives "01". The result is two characters only for channel numbers 1 to
                    // 10, and "#11" gives "010". A suffix that is not an integer makes int.Parse
                    // throw, and the catch below then returns an empty string.
                    scanner_port = "0" + (int.Parse(scanner_details[1]) - 1).ToString(); // Like if Ethernet "#2" = 01.
                }
                else
                {
                    _logger.LogWarning("Unable to decode scanner name " + scanner_name + " to determine scanner ID and port info");
                    return string.Empty;
                }

                string fujitsu_model_id = ConvertFujitsuScannerModelToID(scanner_model);

                // An unknown model gives an empty ID. In that case no path is built and the method
                // returns empty.
                if (!string.IsNullOrEmpty(fujitsu_model_id))
                {
                    _logger.LogDebug("Decoded scanner ID = " + fujitsu_model_id + ", port = " + scanner_port);

                    string ini_folder = PathUtil.Combine(new[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"Fujitsu\Fjtwain" });
                    // The file name is built as "FJTW" + model ID + port, so an ID of "33" on port
                    // "01" gives FJTW3301.INI.
                    string ini_file_name = "FJTW" + fujitsu_model_id + scanner_port + ".INI";
                    string ini_file_path = PathUtil.Combine(new[] { ini_folder, ini_file_name });

                    if (File.Exists(ini_file_path))
                    {
                        _logger.LogInformation("Inifile " + ini_file_path + " exists okay");
                        return ini_file_path;
                    }

                    _logger.LogWarning("Inifile " + ini_file_path + " does not exist");
                    return string.Empty;
                }

                _logger.LogWarning("Unable to determine scanner ID for scanner model " + scanner_model);
                return string.Empty;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Use the scanner specific Fujitsu INI file to update the users settings
        /// </summary>
        /// <param name="scan_profile">The active scan profile.</param>
        /// <param name="scanner_name">Current scanner name.</param>
        /// <param name="use_auto_colour">if set to <c>true</c> [use automatic colour].</param>
        private void SetFujitsuScannerSettingsViaIniFile(ScanProfileConfiguration scan_profile, string scanner_name, bool use_auto_colour)
        {
            // Derive the ini section name by looking at the active scanner name
            string scanner_model = (scanner_name?.Replace("FUJITSU ", string.Empty, StringComparison.CurrentCultureIgnoreCase)) ?? string.Empty;

            // Double fed front-side page configuration
            string ini_section_name_b = scanner_model + "_b";

            // Derive the ini file path by looking at the active scanner name
            string ini_file_path = DeriveIniFilePathFromFujitsuScannerName(scanner_model);

            // If the file cannot be found, the method returns before any section is written.
            if (string.IsNullOrEmpty(ini_file_path))
            {
                _logger.LogWarning("Unable to set Fujitsu scanner specific INI settings. This INI file does not exist");
                return;
            }

            IniFile iniFile = new IniFile(ini_file_path, _logger);

            // These cache settings are written on every call, whatever the profile.
            iniFile.SetProperty(scanner_model, "HardwareCache", "1"); // One sheets
            iniFile.SetProperty(scanner_model, "ReadAhead", "2"); // Recommended multi sheets by Fujitsu

            if (scan_profile.PaperSize == "Auto")
            {
                _logger.LogInformation("Enabling Fujitsu Auto Paper Sizing via users scanner ini file");
                iniFile.SetProperty(scanner_model, "BorderDetection", "3"); // Border Auto Detection

                // Works on Double fed front-side page configuration
                iniFile.SetProperty(ini_section_name_b, "BorderDetection", "3");
            }
            else
            {
                _logger.LogInformation("Disabling Fujitsu Auto Paper Sizing via users scanner ini file");
                iniFile.SetProperty(scanner_model, "BorderDetection", "0"); // Border Off

                // Works on Double fed front-side page configuration
                iniFile.SetProperty(ini_section_name_b, "BorderDetection", "0");
            }

            // When the profile is not monochrome, neither branch runs and the thresholding keys
            // keep whatever values the file already holds.
            if (scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
            {
                _logger.LogInformation("Enabling Fujitsu Dynamic Thresholding on front lamp via users scanner ini file");

                // Dynamic thresholding applies to the front side
                iniFile.SetProperty(scanner_model, "ImageComposition", "2"); // Binary (Dynamic Threshold)
                iniFile.SetProperty(scanner_model, "AutoBin", "1"); // On
                iniFile.SetProperty(scanner_model, "AutoMode", "2"); // Multi-Leveled

                // Extension function to add IPCS
                iniFile.SetProperty(scanner_model, "ExecSoftIPCS", "1"); // enable

                // The "_b" section gets thresholding values only for duplex scans. Auto paper size
                // and the Multistream and ColorAutoDetect keys are written to it whatever the
                // duplex setting.
                if (scan_profile.UseDuplex)
                {
                    // Works on Double fed front-side page configuration
                    iniFile.SetProperty(ini_section_name_b, "ImageComposition", "2");
                    iniFile.SetProperty(ini_section_name_b, "AutoBin", "1");
                    iniFile.SetProperty(ini_section_name_b, "AutoMode", "2");

                    // Extension function to add IPCS
                    iniFile.SetProperty(ini_section_name_b, "ExecSoftIPCS", "1");
                }
            }
            else if (!scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.Monochrome)
            {
                _logger.LogInformation("Disabling Fujitsu Dynamic Thresholding on front lamp via users scanner ini file");

                // Dynamic thresholding applies to the front side
                iniFile.SetProperty(scanner_model, "ImageComposition", "0"); // Fixed Dither
                iniFile.SetProperty(scanner_model, "AutoBin", "0"); // Off
                iniFile.SetProperty(scanner_model, "AutoMode", "1"); // Mono

                // Extension function to to stop
                iniFile.SetProperty(scanner_model, "ExecSoftIPCS", "0"); // disable

                if (scan_profile.UseDuplex)
                {
                    // Works on Double fed front-side page configuration
                    iniFile.SetProperty(ini_section_name_b, "ImageComposition", "0");
                    iniFile.SetProperty(ini_section_name_b, "AutoBin", "0");
                    iniFile.SetProperty(ini_section_name_b, "AutoMode", "1");

                    // Extension function to to stop
                    iniFile.SetProperty(ini_section_name_b, "ExecSoftIPCS", "0");
                }
            }

            // ColorMatching follows the AutoBrightness flag, not a separate sRGB option in the
            // profile.
            if (scan_profile.AutoBrightness)
            {
                _logger.LogInformation("Enabling Fujitsu sRGB Output via users scanner ini file");
                iniFile.SetProperty(scanner_model, "ColorMatching", "1");
            }
            else
            {
                _logger.LogInformation("Disabling Fujitsu sRGB Output via users scanner ini file");
                iniFile.SetProperty(scanner_model, "ColorMatching", "0");
            }

            // As with the Canon path, monochrome profiles always disable JPEG transfer.
            if (scan_profile.EnableJpegTransferScanMode && scan_profile.UseColour != ScanColourModes.Monochrome)
            {
                _logger.LogInformation("Enabling Fujitsu JPEG Transfer Mode via users scanner ini file");
                iniFile.SetProperty(scanner_model, "CompressAtXfer", "6");

                if (scan_profile.UseDuplex)
                {
                    // Works on Double fed front-side page configuration
                    iniFile.SetProperty(ini_section_name_b, "CompressAtXfer", "6");
                }
            }
            else
            {
                _logger.LogInformation("Disabling Fujitsu JPEG Transfer Mode via users scanner ini file");
                iniFile.SetProperty(scanner_model, "CompressAtXfer", "0");

                if (scan_profile.UseDuplex)
                {
                    // Works on Double fed front-side page configuration
                    iniFile.SetProperty(ini_section_name_b, "CompressAtXfer", "0");
                }
            }

            // Multistream is always turned off in both sections. ColorAutoDetect follows the
            // caller's flag rather than the profile's colour mode.
            iniFile.SetProperty(scanner_model, "Multistream", "0");
            iniFile.SetProperty(scanner_model, "ColorAutoDetect", use_auto_colour ? "1" : "0");

            // Works on Double fed front-side page configuration
            iniFile.SetProperty(scanner_model + "_b", "Multistream", "0");
            iniFile.SetProperty(scanner_model + "_b", "ColorAutoDetect", use_auto_colour ? "1" : "0");

            // These four sections are written only when automatic colour is on. When it is off
            // they are left as they are in the file, not reset.
            if (use_auto_colour)
            {
                // Channel with up to #3 like fi-5900C #3
                scanner_model = Regex.Replace(scanner_model, @" #\d$", string.Empty);

                iniFile.SetProperty(scanner_model + "_Sur1", "Multistream", "0");
                iniFile.SetProperty(scanner_model + "_Sur1", "ColorAutoDetect", "1");
                // Only AutoDetectMonochrome picks "5" here. Every other colour mode picks "2",
                // including modes that are not automatic detection.
                iniFile.SetProperty(scanner_model + "_Sur1", "ImageComposition", scan_profile.UseColour == ScanColourModes.AutoDetectMonochrome ? "5" : "2"); // Binary (Error Diff) OR (Dynamic Threshold)
                iniFile.SetProperty(scanner_model + "_Sur1", "BorderDetection", scan_profile.PaperSize == "Auto" ? "3" : "0");
                iniFile.SetProperty(scanner_model + "_Sur1", "Brightness", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "BrightnessRed", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "BrightnessGreen", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "BrightnessBlue", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "Contrast", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "ContrastRed", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "ContrastGreen", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "ContrastBlue", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur1", "Threshold", scan_profile.Threshold.ToString());

                iniFile.SetProperty(scanner_model + "_Sur2", "Multistream", "0");
                iniFile.SetProperty(scanner_model + "_Sur2", "ColorAutoDetect", "1");
                // The second stream of each side is always fixed dither, whatever the profile
                // says, unlike the first stream above.
                iniFile.SetProperty(scanner_model + "_Sur2", "ImageComposition", "0"); // Hardcode Binary (Fixed Dither)
                iniFile.SetProperty(scanner_model + "_Sur2", "BorderDetection", scan_profile.PaperSize == "Auto" ? "3" : "0");
                iniFile.SetProperty(scanner_model + "_Sur2", "Brightness", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "BrightnessRed", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "BrightnessGreen", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "BrightnessBlue", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "Contrast", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "ContrastRed", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "ContrastGreen", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "ContrastBlue", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Sur2", "Threshold", scan_profile.Threshold.ToString());

                iniFile.SetProperty(scanner_model + "_Bks1", "Multistream", "0");
                iniFile.SetProperty(scanner_model + "_Bks1", "ColorAutoDetect", "1");
                iniFile.SetProperty(scanner_model + "_Bks1", "ImageComposition", scan_profile.UseColour == ScanColourModes.AutoDetectMonochrome ? "5" : "2"); // Binary (Error Diff) OR (Dynamic Threshold)
                iniFile.SetProperty(scanner_model + "_Bks1", "BorderDetection", scan_profile.PaperSize == "Auto" ? "3" : "0");
                iniFile.SetProperty(scanner_model + "_Bks1", "Brightness", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "BrightnessRed", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "BrightnessGreen", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "BrightnessBlue", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "Contrast", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "ContrastRed", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "ContrastGreen", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "ContrastBlue", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks1", "Threshold", scan_profile.Threshold.ToString());

                iniFile.SetProperty(scanner_model + "_Bks2", "Multistream", "0");
                iniFile.SetProperty(scanner_model + "_Bks2", "ColorAutoDetect", "1");
                iniFile.SetProperty(scanner_model + "_Bks2", "ImageComposition", "0"); // Hardcode Binary (Fixed Dither)
                iniFile.SetProperty(scanner_model + "_Bks2", "BorderDetection", scan_profile.PaperSize == "Auto" ? "3" : "0");
                iniFile.SetProperty(scanner_model + "_Bks2", "Brightness", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "BrightnessRed", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "BrightnessGreen", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "BrightnessBlue", scan_profile.Brightness.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "Contrast", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "ContrastRed", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "ContrastGreen", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "ContrastBlue", scan_profile.Contrast.ToString());
                iniFile.SetProperty(scanner_model + "_Bks2", "Threshold", scan_profile.Threshold.ToString());
            }
        }
    }
}
