/*
 * Applies device-specific scanner settings for a TWAIN session in two ways: by editing the
 * driver's INI-format settings files on disk, or by writing individual TWAIN capabilities through
 * the class's capability helpers. Each capability setter reads values from a
 * ScanProfileConfiguration and maps profile enums to numeric capability values. It checks that the
 * device reports the capability, and for several setters the specific value, before writing. Most
 * setters catch exceptions and log them instead of throwing. Two conversion methods form a pair:
 * one rewrites colon-separated custom data as a single-section INI temp file so it can be edited
 * by key, and the other turns such a file back into colon-separated text; both fall back to the
 * input path on error.
 */
using System.Text;
using System.Text.RegularExpressions;
using Drarivan.TwainProSdk;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Scanning.Twain
{
    ///<summary>
    /// Provides ease of use interface over the underlying TWAIN SDK, TWAIN Pro 9
    /// See http://www.twain.org/scanner-technology/twain-pro-for-net/
    ///</summary>
    public partial class TwainScanner : IScanner, IDisposable
    {
        #region Scanner specific settings

        /// <summary>
        /// Maps a model name to a two-digit code string by case-insensitive prefix match in the
        /// current culture, returning the first hit. A null name throws inside the try, is logged,
        /// and also ends as an empty string.
        /// </summary>
        private string ConvertFujitsuScannerModelToID(string scanner_model)
        {
            try
            {
                if (scanner_model.StartsWith("fi-6140", StringComparison.CurrentCultureIgnoreCase)) return "02";
                if (scanner_model.StartsWith("fi-6240", StringComparison.CurrentCultureIgnoreCase)) return "03";
                // Must stay above the shorter prefix it extends: "fi-6130Z 600" matches here and
                // returns "08"; if the "fi-6130" test came first, it would return "04".
                if (scanner_model.StartsWith("fi-6130Z", StringComparison.CurrentCultureIgnoreCase)) return "08";
                if (scanner_model.StartsWith("fi-6130", StringComparison.CurrentCultureIgnoreCase)) return "04";
                if (scanner_model.StartsWith("fi-6230", StringComparison.CurrentCultureIgnoreCase)) return "05";
                // The same longer-before-shorter order holds for each pair that follows, where one
                // prefix starts with the other, such as the "A" variants before their plain model.
                if (scanner_model.StartsWith("fi-6770A", StringComparison.CurrentCultureIgnoreCase)) return "13";
                if (scanner_model.StartsWith("fi-6770", StringComparison.CurrentCultureIgnoreCase)) return "12";
                if (scanner_model.StartsWith("fi-6670A", StringComparison.CurrentCultureIgnoreCase)) return "15";
                if (scanner_model.StartsWith("fi-6670", StringComparison.CurrentCultureIgnoreCase)) return "14";
                if (scanner_model.StartsWith("fi-6750S", StringComparison.CurrentCultureIgnoreCase)) return "16";
                if (scanner_model.StartsWith("fi-6800", StringComparison.CurrentCultureIgnoreCase)) return "17";
                if (scanner_model.StartsWith("fi-5530C2", StringComparison.CurrentCultureIgnoreCase)) return "18";
                if (scanner_model.StartsWith("fi-5900Cd", StringComparison.CurrentCultureIgnoreCase)) return "29";
                if (scanner_model.StartsWith("fi-5650C", StringComparison.CurrentCultureIgnoreCase)) return "30";
                if (scanner_model.StartsWith("fi-5110C", StringComparison.CurrentCultureIgnoreCase)) return "63";
                if (scanner_model.StartsWith("fi-5120Cdj", StringComparison.CurrentCultureIgnoreCase)) return "25";
                if (scanner_model.StartsWith("fi-60F", StringComparison.CurrentCultureIgnoreCase)) return "64";
                // The eight "fi-4340Cd" variants run from longest to shortest so each suffix
                // combination reaches its own code; moving "fi-4340Cd" to the top would make it
                // match all eight and return "89".
                if (scanner_model.StartsWith("fi-4340Cdeij", StringComparison.CurrentCultureIgnoreCase)) return "96";
                if (scanner_model.StartsWith("fi-4340Cdej", StringComparison.CurrentCultureIgnoreCase)) return "95";
                if (scanner_model.StartsWith("fi-4340Cdei", StringComparison.CurrentCultureIgnoreCase)) return "94";
                if (scanner_model.StartsWith("fi-4340Cde", StringComparison.CurrentCultureIgnoreCase)) return "93";
                if (scanner_model.StartsWith("fi-4340Cdij", StringComparison.CurrentCultureIgnoreCase)) return "92";
                if (scanner_model.StartsWith("fi-4340Cdj", StringComparison.CurrentCultureIgnoreCase)) return "91";
                if (scanner_model.StartsWith("fi-4340Cdi", StringComparison.CurrentCultureIgnoreCase)) return "90";
                if (scanner_model.StartsWith("fi-4340Cd", StringComparison.CurrentCultureIgnoreCase)) return "89";

                // An empty string is the result for any unmatched name, the same value returned
                // after an exception.
                return string.Empty;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the dynamic threshold flag into the driver's INI file, but only for scanner names
        /// containing the exact model string tested, and only when the profile scans in ColourMode.
        /// In any other colour mode the file is left as it is. The value goes into the "SETTING 0"
        /// section as "Threshold Enable" = "ON" or "OFF", in a file at a fixed path under the
        /// Windows folder.
        /// </summary>
        private void SetPanasonicScannerSettingsViaIniFile(ScanProfileConfiguration scan_profile, string scanner_name)
        {
            if (!scanner_name.Contains("Panasonic KV-S2048C 46C 28C 26C", StringComparison.CurrentCultureIgnoreCase)) return;

            var ini_file_path = PathUtil.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), "twain_32\\panass32\\pana_s2048.ini");
            var destination_section = "SETTING 0";

            if (string.IsNullOrEmpty(ini_file_path))
            {
                _logger.LogWarning("Unable to set Panasonic scanner specific INI settings. This INI file does not exist");
                return;
            }

            var ini_file = new IniFile(ini_file_path, _logger);

            if (scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.ColourMode)
            {
                _logger.LogInformation("Enabling Panasonic Dynamic Thresholding via " + ini_file_path + " file");
                ini_file.SetProperty(destination_section, "Threshold Enable", "ON");
                // Returning here keeps the OFF branch from being evaluated; the two conditions
                // differ only in the threshold flag, so at most one of them writes.
                return;
            }
            if (!scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.ColourMode)
            {
                _logger.LogInformation("Disabling Panasonic Dynamic Thresholding via " + ini_file_path + " file");
                ini_file.SetProperty(destination_section, "Threshold Enable", "OFF");
            }
        }

        /// <summary>
        /// Produces an INI-style copy of custom data-source data so individual keys can be edited
        /// by property name. It returns the path of the new temp file, or the original input path
        /// when anything fails, so the caller always gets a readable path to continue with.
        /// </summary>
        private string ConvertCustomDSDATAToIniFileFormat(IScanContext scan_context, string scanner_model, string input_file)
        {
            try
            {
                // Each call asks the scan context for a fresh .ini temp path; the input file is
                // only read here.
                var temp_ini_file = scan_context.GenerateTempFilePath("ini");

                _logger.LogInformation("Converting CUSTOMDSDATA to an inifile format in " + temp_ini_file);

                // This method and its reverse use the same encoding for reading and writing, so
                // text passes through both conversions with only the intended edits.
                var text = File.ReadAllText(input_file, Encoding.Default);

                if (scanner_model.StartsWith("Canon", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Each colon becomes a line break and a section header is prepended; for
                    // example "A=1:B=2" becomes "[DSDATA]\r\nA=1\r\nB=2", one INI section with two
                    // keys.
                    text = text.Replace(":", "\r\n", StringComparison.CurrentCultureIgnoreCase);
                    text = "[DSDATA]\r\n" + text;
                }

                // Models without the prefix get an unchanged copy, still written to the new temp
                // path.
                File.WriteAllText(temp_ini_file, text, Encoding.Default);

                return temp_ini_file;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                // Returning the input path lets the caller go on with the unconverted data instead
                // of a missing file.
                return input_file;
            }
        }

        /// <summary>
        /// Reverses the previous conversion for names with the same prefix and writes the result to
        /// a new temp path. For example "[DSDATA]\r\nA=1\r\nB=2" becomes "A=1:B=2". On failure the
        /// input path is returned unchanged.
        /// </summary>
        private string ConvertIniFileFormatToCUSTOMDSDATA(IScanContext scan_context, string scanner_name, string input_file)
        {
            try
            {
                var temp_ini_file = scan_context.GenerateTempFilePath("ini");

                _logger.LogInformation("Converting IniFileFormat back to required CUSTOMDSDATA format in " + temp_ini_file);

                var text = File.ReadAllText(input_file, Encoding.Default);

                // for canon do the reverse

                if (scanner_name.StartsWith("Canon", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The header is removed before line breaks become colons; in the other order
                    // its trailing break would already be a colon, and "[DSDATA]\r\n" would no
                    // longer match.
                    text = text.Replace("[DSDATA]\r\n", string.Empty);
                    text = text.Replace("\r\n", ":", StringComparison.CurrentCultureIgnoreCase);
                }

                File.WriteAllText(temp_ini_file, text, Encoding.Default);

                return temp_ini_file;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return input_file;
            }
        }

        /// <summary>
        /// Applies the profile's TwainIniSettings entries to the INI file named by TwainIniPath
        /// after placeholder replacement. Each entry has the form "[Section]Property=Value"; for
        /// example "[Main]Dpi=300" sets property "Dpi" in section "Main" to "300". Any exception is
        /// logged and ends the method, so entries after the failing one are not applied.
        /// </summary>
        private void SetSettingsViaIniFile(ScanProfileConfiguration scan_profile, IScanContext scan_context)
        {
            try
            {
                var raw_path = scan_context.ReplacePlaceholders(scan_profile.TwainIniPath);

                string ini_file_path;

                // .ssf files are edited through an ANSI copy made by ScanningUtil. The edited copy
                // is converted back over the original path at the end and then deleted.
                if (PathUtil.FileHasExtension(raw_path, "ssf"))
                {
                    var util = new ScanningUtil(_logger);
                    ini_file_path = util.ConvertScannerIniFileFromUnicodeToAnsi(scan_context, raw_path);
                }
                else
                {
                    ini_file_path = raw_path;
                }

                var ini_file = new IniFile(ini_file_path);

                // A null list applies nothing, but an .ssf file is still converted back and its
                // copy deleted.
                var settings = scan_profile.TwainIniSettings ?? new List<string>();

                for (var i = 0; i < settings.Count(); i++)
                {
                    // A null entry becomes an empty string that splits into one part, so reading
                    // parts[1] throws. The catch then ends the loop and skips both the remaining
                    // entries and the .ssf write-back.
                    var parts = (settings[i] ?? string.Empty).Split(new[] { "]" }, StringSplitOptions.None);
                    // Removing every "[" leaves the section name; the text after the first "]"
                    // holds "Property=Value".
                    var destination_section = parts[0].Replace("[", string.Empty);
                    var parts2 = parts[1].Split(new[] { "=" }, StringSplitOptions.None);
                    var property = parts2[0];
                    // Only the value goes through placeholder replacement; section and property
                    // names are used as written.
                    var value = scan_context.ReplacePlaceholders(parts2[1]);

                    ini_file.SetProperty(destination_section, property, value);
                }

                // if it's a SSF file, then convert it back

                if (PathUtil.FileHasExtension(raw_path, "ssf"))
                {
                    // Writes the edited ANSI copy back to the original .ssf path as Unicode; the
                    // copy is deleted only after this call returns.
                    IniFile.ConvertFromAnsiToUnicode(ini_file_path, raw_path, _logger);

                    new LoggedSafeFileDeleter(_logger).Delete(ini_file_path);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Sets the three auto colour capabilities together. A profile in AutoDetect colour mode
        /// returns early and nothing is written. When enable_auto_colour is true, proportion and
        /// saturation come from the profile; when it is false, all three are written as 0. Support
        /// is checked only on the first capability, and the other two are written on that basis.
        /// </summary>
        private void SetCanonScannerAutoColour(bool enable_auto_colour, ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseColour == ScanColourModes.AutoDetect)
                {
                    _logger.LogInformation("Canon scanner does not support auto grayscale");
                    return;
                }

                if (IsCapabilitySupported(32876))
                {
                    if (enable_auto_colour)
                    {
                        _logger.LogInformation("Setting Canon scanner auto colour detection ON");
                        SetScannerCapabilityValue(32876, false, 1, "ICAP_AUTOCOLORENABLED");
                        SetScannerCapabilityValue(32878, false, scan_profile.CanonAutoColourProportion, "ICAP_AUTOCOLORAMOUNT");
                        SetScannerCapabilityValue(32879, false, scan_profile.CanonAutoColourSaturationLevel, "ICAP_AUTOCOLORTHRESHOLD");
                    }
                    else
                    {
                        _logger.LogInformation("Setting Canon scanner auto colour detection OFF");
                        SetScannerCapabilityValue(32876, false, 0, "ICAP_AUTOCOLORENABLED");
                        SetScannerCapabilityValue(32878, false, 0, "ICAP_AUTOCOLORAMOUNT");
                        SetScannerCapabilityValue(32879, false, 0, "ICAP_AUTOCOLORTHRESHOLD");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Reports whether the automatic feeder is on by reading CAP_FEEDERENABLED as a float with
        /// a 0f default and treating exactly 1 as on. An unsupported capability and any exception
        /// both give false.
        /// </summary>
        private bool IsScannerFeederEnabled()
        {
            try
            {
                var result = false;

                if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERENABLED))
                {
                    result = GetCapabilityValue(CapabilityIds.CAP_FEEDERENABLED, 0f) == 1;
                }

                _logger.LogDebug("ADF enabled = {feeder_enabled}", result);

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Decides from the data source manager version in use, not from the device: any version
        /// other than Version19 gives true.
        /// </summary>
        private bool CurrentScannerSupportsCustomDSData()
        {
            // NOTE: this works for v2.1 scanners, which seem to be the only ones that support it
            return _twainDevice.DataSourceManagerVersionInUse != DataSourceManagerVersion.Version19;
        }

        /// <summary>
        /// When supported, the profile flag is written as 1 or 0; otherwise only a debug entry is
        /// logged.
        /// </summary>
        private void SetCanonScannerBackgroundSmoothing(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(32942))
                {
                    var value = scan_profile.CanonBackgroundSmoothing ? 1 : 0;

                    SetScannerCapabilityValue(32942, true, value, "ICAP_BACKGROUNDSMOOTHING");
                }
                else
                {
                    _logger.LogDebug("Canon scanner does not suppport background smoothing");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps None, 5mm and 7mm to 0, 1 and 2. Any enum value not listed keeps the initial 0, the
        /// same as no removal. The value is a uint, unlike the ints most setters here pass. If the
        /// capability is unsupported, nothing is written and nothing is logged.
        /// </summary>
        private void SetCanonScannerHolePunchRemoval(PunchHoleRemovalModes use_punch_hole_removal)
        {
            try
            {
                uint value = 0;

                switch (use_punch_hole_removal)
                {
                    case PunchHoleRemovalModes.PunchHoleRemovalNone:
                        {
                            value = 0;
                            break;
                        }
                    case PunchHoleRemovalModes.PunchHoleRemoval5mm:
                        {
                            value = 1;
                            break;
                        }
                    case PunchHoleRemovalModes.PunchHoleRemoval7mm:
                        {
                            value = 2;
                            break;
                        }
                }

                if (IsCapabilitySupported(32869))
                {
                    _logger.LogInformation("Setting Canon scanner punch hole removal");
                    SetScannerCapabilityValue(32869, true, value, "ICAP_HOLEFILLENABLED");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Enabling sets the filter flag to 1, picks the highest filter mode the device offers, and
        /// turns on auto brightness. Disabling only writes 0 to the filter flag, so the mode and
        /// auto brightness keep their current device values.
        /// </summary>
        private void SetCanonScannerDynamicThresholding(bool enable_dynamic_thresholding)
        {
            try
            {
                if (IsCapabilitySupported(CapabilityIds.CUSTOMBASE_FILTERENABLED))
                {
                    var value = enable_dynamic_thresholding ? 1 : 0;
                    SetScannerCapabilityValue(CapabilityIds.CUSTOMBASE_FILTERENABLED, true, value, "FilterTextEnhancedEx");
                }

                if (enable_dynamic_thresholding && IsCapabilitySupported(CapabilityIds.CUSTOMBASE_FILTERMODE))
                {
                    var capability = _twainDevice.GetCapability(CapabilityIds.CUSTOMBASE_FILTERMODE);

                    // Only an enumeration container is handled; if the device reports the mode in
                    // another container shape, no mode is written.
                    if (capability is CapabilityContainerEnum container)
                    {
                        // Collects the float values in the enumeration and takes the largest,
                        // truncated to int; offered 0, 1 and 2 gives 2. With no float values, Max
                        // throws on the empty sequence, the catch logs it, and the auto brightness
                        // step is skipped.
                        var max = (capability as CapabilityContainerEnum)?.Values.OfType<CapabilityContainerOneValueFloat>().Select(i => i.Value) ?? Array.Empty<float>();

                        var value = max.Max();

                        SetScannerCapabilityValue(CapabilityIds.CUSTOMBASE_FILTERMODE, true, (int)value, "FilterTextEnhancedMode");
                    }
                }

                if (enable_dynamic_thresholding && IsCapabilitySupported(CapabilityIds.ICAP_AUTOBRIGHT))
                {
                    const int value = 1;
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOBRIGHT, true, value, "ICAP_AUTOBRIGHT");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Sets three auto-size capabilities to 1, each only if supported and logged otherwise. The
        /// supported sizes capability is then written as 0, with no support check, for every
        /// scanner name except those starting with the prefix tested below.
        /// </summary>
        private void SetCanonScannerAutoPaperSizing()
        {
            try
            {
                // for the canon DR-M260 and maybe other canon scanners (ADF enabled scanners), we need to specifically set icap_undefinedimagesize = 1 (on), in order for it to detect the correct paper size.
                if (IsCapabilitySupported(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, false, 1, "ICAP_UNDEFINEDIMAGESIZE");
                }
                else
                {
                    _logger.LogInformation("Scanner does not support ICAP_UNDEFINEDIMAGESIZE capability");
                }

                if (IsCapabilitySupported(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, false, 1, "ICAP_AUTOMATICBORDERDETECTION");
                }
                else
                {
                    _logger.LogInformation("Scanner does not support ICAP_AUTOMATICBORDERDETECTION capability");
                }

                if (IsCapabilitySupported(CapabilityIds.ICAP_AUTOSIZE))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOSIZE, false, 1, "ICAP_AUTOSIZE");
                }
                else
                {
                    _logger.LogInformation("Scanner does not support ICAP_AUTOSIZE capability");
                }

                if (!_scannerName.StartsWith("CANON DR-3080C TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 0, "ICAP_SUPPORTEDSIZES");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// DoubleFeedDetectionType is treated as a bit set, so ultrasonic and length detection are
        /// decided separately. A value with both flags turns both on; one with only the length flag
        /// writes 0 for ultrasonic and 1 for length. A wanted but unsupported capability logs a
        /// warning, while an unwanted unsupported one is skipped silently.
        /// </summary>
        private void SetCanonScannerDoubleFeedDetection(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (((int)scan_profile.DoubleFeedDetectionType & (int)ScanDoubleFeedDetectionTypes.Ultrasonic) == (int)ScanDoubleFeedDetectionTypes.Ultrasonic)
                {
                    if (IsCapabilitySupported(32832))
                    {
                        SetScannerCapabilityValue(32832, true, 1, "CAP_DOUBLEFEEDDETECTION_ULTRASONIC");
                    }
                    else
                    {
                        _logger.LogWarning("Canon scanner does not suppport capability CAP_DOUBLEFEEDDETECTION_ULTRASONIC");
                    }
                }
                else
                {
                    if (IsCapabilitySupported(32832))
                    {
                        SetScannerCapabilityValue(32832, true, 0, "CAP_DOUBLEFEEDDETECTION_ULTRASONIC");
                    }
                }

                if (((int)scan_profile.DoubleFeedDetectionType & (int)ScanDoubleFeedDetectionTypes.Length) == (int)ScanDoubleFeedDetectionTypes.Length)
                {
                    if (IsCapabilitySupported(32831))
                    {
                        SetScannerCapabilityValue(32831, true, 1, "CAP_DOUBLEFEEDDETECTION_BYLENGTH");
                    }
                    else
                    {
                        _logger.LogWarning("Canon scanner does not suppport capability CAP_DOUBLEFEEDDETECTION_BYLENGTH");
                    }
                }
                else
                {
                    if (IsCapabilitySupported(32831))
                    {
                        SetScannerCapabilityValue(32831, true, 0, "CAP_DOUBLEFEEDDETECTION_BYLENGTH");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps Normal, Detail and Background to 0, 1 and 2. Any other value throws
        /// NotSupportedException, which this method's own catch logs, so nothing is written. The
        /// value is written only if the device lists it among the capability's enumeration values;
        /// otherwise a warning is logged.
        /// </summary>
        private void SetVelnetoColourBrightnessMode(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(33032))
                {
                    var value = scan_profile.VelnetoColourBrightnessMode switch
                    {
                        VelnetoColourBrightnessModes.VelnetoColourBrightnessModeNormal => 0,
                        VelnetoColourBrightnessModes.VelnetoColourBrightnessModeDetail => 1,
                        VelnetoColourBrightnessModes.VelnetoColourBrightnessModeBackground => 2,
                        _ => throw new NotSupportedException($"Velneto colour brightness mode '{scan_profile.VelnetoColourBrightnessMode}' is not supported"),
                    };

                    if (IsCapabilityEnumValueSupported(33032, value))
                    {
                        SetScannerCapabilityValue(33032, true, value, "ICAP_COLORBRIGHTNESSMODE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport colour brightness mode {BrightnessMode}", value);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps Normal, Simple and Automatic to 0, 2 and 3, so 1 is never sent. An unlisted mode
        /// throws and is logged by the catch, which also skips the aggressiveness write.
        /// </summary>
        private void SetVelnetoColourBalanceMode(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(33033))
                {
                    var value = scan_profile.VelnetoColourBalanceMode switch
                    {
                        VelnetoColourBalanceModes.VelnetoColourBalanceModeNormal => 0,
                        VelnetoColourBalanceModes.VelnetoColourBalanceModeSimple => 2,
                        VelnetoColourBalanceModes.VelnetoColourBalanceModeAutomatic => 3,
                        _ => throw new NotSupportedException($"Velneto colour balance mode '{scan_profile.VelnetoColourBalanceMode}' is not supported"),
                    };

                    if (IsCapabilityEnumValueSupported(33033, value))
                    {
                        SetScannerCapabilityValue(33033, true, value, "ICAP_COLORBALANCEMODE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport colour balance mode {BalanceMode}", value);
                    }

                    // Aggressiveness comes from the profile only for Automatic (3) and is sent as
                    // 0 otherwise. It is written without its own support check, even when the mode
                    // value was rejected just above.
                    var auto_aggresiveness = value == 3 ? scan_profile.VelnetoColourBalanceAutomaticAggressiveness : 0;

                    SetScannerCapabilityValue(33034, true, auto_aggresiveness, "ICAP_COLORBALANCEAUTOMATICAGGRESSIVENESS");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Does nothing when the profile's colour mode is ColourMode and acts only in the other
        /// modes. Off, Lowest, Medium and Highest map to 0 through 3, and the value is written only
        /// if the device offers it; an unlisted mode throws and is logged.
        /// </summary>
        private void SetVelnetoColourSharpen(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseColour != ScanColourModes.ColourMode)
                {
                    if (IsCapabilitySupported(33026))
                    {
                        var value = scan_profile.VelnetoSharpen switch
                        {
                            VelnetoSharpenModes.VelnetoSharpenOff => 0,
                            VelnetoSharpenModes.VelnetoSharpenLowest => 1,
                            VelnetoSharpenModes.VelnetoSharpenMedium => 2,
                            VelnetoSharpenModes.VelnetoSharpenHighest => 3,
                            _ => throw new NotSupportedException($"Velneto colour sharpen mode '{scan_profile.VelnetoSharpen}' is not supported"),
                        };

                        if (IsCapabilityEnumValueSupported(33026, value))
                        {
                            SetScannerCapabilityValue(33026, true, value, "ICAP_COLORSHARPEN");
                        }
                        else
                        {
                            _logger.LogWarning("Velneto Alaris scanner does not suppport colour sharpen mode {SharpenMode}", value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Detect returns before the try and writes nothing, leaving the device's current document
        /// type. The other listed types map to 0 through 3, and any unlisted value falls back to 1
        /// instead of throwing, unlike the other mapping setters here. An unsupported capability or
        /// value is skipped without logging.
        /// </summary>
        private void SetVelnetoScannerDocumentType(VelnetoDocumentTypes document_type)
        {
            if (document_type == VelnetoDocumentTypes.VelnetoDocumentDetect)
            {
                return;
            }

            try
            {
                if (IsCapabilitySupported(32940))
                {
                    var document_type_value = document_type switch
                    {
                        VelnetoDocumentTypes.VelnetoDocumentOneSheetFeeder => 0,
                        VelnetoDocumentTypes.VelnetoDocumentUnmixedADFLandscape => 1,
                        VelnetoDocumentTypes.VelnetoDocumentUnmixedADFPortrait => 2,
                        VelnetoDocumentTypes.VelnetoDocumentUnmixedScanner => 3,
                        _ => 1,
                    };

                    if (IsCapabilityEnumValueSupported(32940, document_type_value))
                    {
                        SetScannerCapabilityValue(32940, false, document_type_value, "ICAP_DOCUMENTTYPE");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps continuous feed, blank page detect and blank image detect to 0, 2 and 3. An
        /// unlisted mode throws and is logged by the catch, and a value the device does not offer
        /// logs a warning.
        /// </summary>
        private void SetVelnetoScannerFeederMode(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(32879))
                {
                    var feeder_mode_value = scan_profile.VelnetoFeederMode switch
                    {
                        VelnetoFeederModes.VelnetoFeederModeContinuousFeed => 0,
                        VelnetoFeederModes.VelnetoFeederModeBlankPageDetect => 2,
                        VelnetoFeederModes.VelnetoFeederModeBlankImageDetect => 3,
                        _ => throw new NotSupportedException($"Velneto feeder mode {scan_profile.VelnetoFeederMode} is not supported"),
                    };

                    if (IsCapabilityEnumValueSupported(32879, feeder_mode_value))
                    {
                        SetScannerCapabilityValue(32879, true, feeder_mode_value, "CAP_FEEDERMODE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport feeder mode {FeederMode}", feeder_mode_value);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Support is checked on the content capability, but enabling writes to a different ID
        /// first. The content level then comes from the profile sensitivity: Normal 1, Low 2, High
        /// 3, Custom 4. Custom also writes amount and threshold, each only if its own capability is
        /// supported. With an unlisted sensitivity, only the enable flag is written.
        /// </summary>
        private void SetVelnetoScannerAutoColour(bool enable_auto_colour, ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(32915))
                {
                    if (enable_auto_colour)
                    {
                        _logger.LogInformation("Setting Velneto Alaris scanner auto colour detection ON");
                        SetScannerCapabilityValue(4441, true, 1, "ICAP_AUTOCOLORENABLED");

                        switch (scan_profile.VelnetoAutoColourContent)
                        {
                            case VelnetoAutoColourSensitivities.VelnetoAutoColourSensitivityNormal:
                                SetScannerCapabilityValue(32915, true, 1, "ICAP_AUTOCOLORCONTENT");
                                break;
                            case VelnetoAutoColourSensitivities.VelnetoAutoColourSensitivityLow:
                                SetScannerCapabilityValue(32915, true, 2, "ICAP_AUTOCOLORCONTENT");
                                break;
                            case VelnetoAutoColourSensitivities.VelnetoAutoColourSensitivityHigh:
                                SetScannerCapabilityValue(32915, true, 3, "ICAP_AUTOCOLORCONTENT");
                                break;
                            case VelnetoAutoColourSensitivities.VelnetoAutoColourSensitivityCustom:
                                SetScannerCapabilityValue(32915, true, 4, "ICAP_AUTOCOLORCONTENT");

                                if (IsCapabilitySupported(32914))
                                {
                                    SetScannerCapabilityValue(32914, true, scan_profile.VelnetoAutoColourAmount, "ICAP_AUTOCOLORAMOUNT");
                                }
                                if (IsCapabilitySupported(32916))
                                {
                                    SetScannerCapabilityValue(32916, true, scan_profile.VelnetoAutoColourThreshold, "ICAP_AUTOCOLORTHRESHOLD");
                                }
                                break;
                        }

                    }
                    else
                    {
                        _logger.LogInformation("Setting Velneto Alaris scanner auto colour detection OFF");
                        // Disabling clears the content level first and the enable flag second, the
                        // reverse of the enabling order.
                        SetScannerCapabilityValue(32915, true, 0, "ICAP_AUTOCOLORCONTENT");
                        SetScannerCapabilityValue(4441, true, 0, "ICAP_AUTOCOLORENABLED");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

        }
        /// <summary>
        /// With UseScannerTransportTimeout on, writes the response action (continue waiting 1,
        /// cancel 0, discard 2) if the device offers it, then the timeout in seconds. With it off,
        /// writes a timeout of 0 or 1 chosen from the scanner name. An unlisted response type
        /// throws, is logged, and stops the timeout write as well.
        /// </summary>
        private void SetVelnetoScannerTransportTimeout(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseScannerTransportTimeout)
                {
                    if (IsCapabilitySupported(32808))
                    {
                        var timeout_response_value = scan_profile.VelnetoTransportTimeoutResponse switch
                        {
                            VelnetoTransportTimeoutResponseTypes.VelnetoTransportTimeoutResponseContinueWaiting => 1,
                            VelnetoTransportTimeoutResponseTypes.VelnetoTransportTimeoutResponseCancelScan => 0,
                            VelnetoTransportTimeoutResponseTypes.VelnetoTransportTimeoutResponseDiscardDocument => 2,
                            _ => throw new NotSupportedException($"Velneto transport timeout response '{scan_profile.VelnetoTransportTimeoutResponse}' is not supported"),
                        };

                        if (IsCapabilityEnumValueSupported(32808, timeout_response_value))
                        {
                            SetScannerCapabilityValue(32808, true, timeout_response_value, "CAP_TRANSPORTTIMEOUTRESPONSE");
                        }
                        else
                        {
                            _logger.LogWarning("Velneto Alaris scanner does not suppport transport timeout response {TimeoutResponse}", timeout_response_value);
                        }
                    }

                    if (IsCapabilitySupported(32771))
                    {
                        // The configured seconds are cast to float here, while the branch below
                        // sends an int.
                        SetScannerCapabilityValue(32771, false, (float)scan_profile.ScannerTransportTimeoutSeconds, "CAP_TRANSPORTTIMEOUT");
                    }
                }
                else
                {
                    // Only Velneto or Alaris i30, i40, i55, i65, i100 and i200 models match, and the
                    // model number must be followed by a space or end the name. For example,
                    // "Velneto Scanner: i40" matches and gets 0, while "Velneto Scanner: i400" does
                    // not match and gets 1.
                    var i_series_not_matching = !Regex.IsMatch(_scannerName, "(Velneto|Alaris) Scanner: i(30|40|55|65|100|200)( |$)", RegexOptions.IgnoreCase);
                    var auto_timeout_value = i_series_not_matching ? 1 : 0;

                    if (IsCapabilitySupported(32771))
                    {
                        SetScannerCapabilityValue(32771, false, auto_timeout_value, "CAP_TRANSPORTTIMEOUT");
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        #endregion

    }
}
