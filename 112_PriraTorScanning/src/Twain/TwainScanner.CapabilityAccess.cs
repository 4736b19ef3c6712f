/*
 * Reads and writes TWAIN capabilities on the device held in _twainDevice, and holds name-based
 * checks that switch per-model workarounds on or off. Readers fetch a capability container and
 * branch on its kind (enumeration, array, range or single value), returning a caller-supplied
 * fallback when the kind does not match or the driver throws. Writers wrap one float, string or
 * frame value in a single-value container and pass it to SetCapability, returning true only when
 * that call completes; SetCapabilityRangeValue first scales an input onto the values the scanner
 * offers. The capability readers and writers catch and log their own exceptions, so callers only
 * ever see false or a fallback value. The static model checks match substrings of the device name
 * case-insensitively, and the last two methods locate the ini file and section used for advanced
 * driver settings.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Drarivan.TwainProSdk;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Environment;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Twain
{
    /// <summary>
    /// Performs the actual image scanning operation through the TWAIN wrapper used
    /// to perform the scanning process.
    /// </summary>
    public partial class TwainScanner : IScanner, IDisposable
    {
        /// <summary>
        /// Answers whether a given value is among those the device offers for a capability, by
        /// reading its container and checking entries or bounds according to the container kind.
        /// </summary>
        private bool IsCapabilityEnumValueSupported(int capability_id, float enum_value)
        {
            try
            {
                if (_twainDevice.IsCapabilitySupported(capability_id))
                {
                    CapabilityContainer container = _twainDevice.GetCapability(capability_id);

                    if (container is CapabilityContainerEnum cap_cont_enum)
                    {
                        // Only entries that are float single values are compared, and the
                        // comparison is exact equality, so 300.0 matches but 299.99 does not.
                        return cap_cont_enum.Values.OfType<CapabilityContainerOneValueFloat>().Any(value => value.Value == enum_value);
                    }

                    if (container is CapabilityContainerArray cap_cont_array)
                    {
                        return cap_cont_array.Values.OfType<CapabilityContainerOneValueFloat>().Any(value => value.Value == enum_value);
                    }

                    if (container is CapabilityContainerRange cap_cont_range)
                    {
                        // Both bounds are inclusive and the range step is not checked: with
                        // Minimum 50, Maximum 600 and Step 100, a value of 300 returns true
                        // although the steps run 50, 150, 250 and so on.
                        return enum_value >= cap_cont_range.Minimum && enum_value <= cap_cont_range.Maximum;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // Reached when the device does not report the capability, when the container is a
            // single value or another kind, or after a logged exception.
            return false;
        }
        
        private float GetCapabilityValue(CapabilityIds capability, float default_value = 0f)
        {
            return GetCapabilityValue((int)capability, default_value);
        }

        /// <summary>
        /// Gets the current value through GetCapabilityContainerValue and returns it only when that
        /// result is a float; a string, null or any other type yields default_value, as does any
        /// exception.
        /// </summary>
        private float GetCapabilityValue(int capability_id, float default_value = 0f)
        {
            try
            {
                _twainDevice.GetCapability(capability_id);

                if (GetCapabilityContainerValue(capability_id) is float fl)
                {
                    return fl;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }

        private string GetCapabilityStringValue(CapabilityIds capability, string default_value = "")
        {
            return GetCapabilityStringValue((int) capability, default_value);
        }

        /// <summary>
        /// String counterpart of GetCapabilityValue: a result that is not a string, or a thrown
        /// exception, yields default_value.
        /// </summary>
        private string GetCapabilityStringValue(int capability_id, string default_value = "")
        {
            try
            {
                _twainDevice.GetCapability(capability_id);
                if (GetCapabilityContainerValue(capability_id) is string str)
                {
                    return str;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }

        private float GetCapabilityDefaultValue(CapabilityIds capability, float default_value = 0f)
        {
            return GetCapabilityDefaultValue((int) capability, default_value);
        }

        /// <summary>
        /// Reads the driver's default rather than the current value: an enumeration gives its
        /// default entry when that entry is a float single value, and a range gives its Default
        /// field. Arrays, single values and non-float enumeration defaults all fall through to
        /// default_value.
        /// </summary>
        private float GetCapabilityDefaultValue(int capability_id, float default_value = 0f)
        {
            try
            {
                CapabilityContainer container = _twainDevice.GetCapability(capability_id);
                if (container is CapabilityContainerEnum cap_cont_enum)
                {
                    if (cap_cont_enum.DefaultValue is CapabilityContainerOneValueFloat cap_cont_one_value_f)
                    {
                        return cap_cont_one_value_f.Value;
                    }
                }
                else if (container is CapabilityContainerRange cap_cont_range)
                {
                    return cap_cont_range.Default;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return default_value;
        }

        private CapabilityContainerTypes GetCapabilityValueType(CapabilityIds capability)
        {
            return GetCapabilityValueType((int)capability);
        }

        /// <summary>
        /// Maps the container kind to CapabilityContainerTypes. OneValue is returned both for
        /// genuine single-value containers and for any other kind or a thrown exception, so callers
        /// cannot tell a failure from a single value.
        /// </summary>
        private CapabilityContainerTypes GetCapabilityValueType(int capability_id)
        {
            try
            {
                CapabilityContainer container = _twainDevice.GetCapability(capability_id);
                if (container is CapabilityContainerArray)
                {
                    return CapabilityContainerTypes.Array;
                }
                if (container is CapabilityContainerEnum)
                {
                    return CapabilityContainerTypes.Enum;
                }
                if (container is CapabilityContainerRange)
                {
                    return CapabilityContainerTypes.Range;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return CapabilityContainerTypes.OneValue;
        }

        private bool TrySetCapabilityValue(CapabilityIds capability, float new_value)
        {
            return TrySetCapabilityValue((int)capability, new_value);
        }

        /// <summary>
        /// Quiet float setter: no debug prompt and no informational logging, and it returns false
        /// without touching the device when IsCapabilitySupported reports the capability as
        /// missing.
        /// </summary>
        private bool TrySetCapabilityValue(int capability_id, float new_value)
        {
            try
            {
                if (IsCapabilitySupported(capability_id))
                {
                    CapabilityContainerOneValueFloat container = new CapabilityContainerOneValueFloat(capability_id);
                    container.Value = new_value;

                    _twainDevice.SetCapability(container);
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return false;
        }

        private bool SetScannerCapabilityValue(CapabilityIds capability, bool check_supported, float new_value,
                                               string capability_description)
        {
            return SetScannerCapabilityValue((int)capability, check_supported, new_value, capability_description);
        }

        /// <summary>
        /// Main float setter used for scanner settings. The steps run in order: optional debug
        /// prompt, optional support check, informational log, then the write. It returns true only
        /// when SetCapability returns without throwing.
        /// </summary>
        private bool SetScannerCapabilityValue(int capability_id, bool check_supported, float new_value,
                                               string capability_description)
        {
            try
            {
                // In debug mode a modal Yes/No box asks before each write; answering No logs the
                // skip and returns false without sending anything to the device.
                if (_debugEnabled)
                {
                    if (MessageBox.Show(
                            $"Do you want to try setting capability {capability_description} to {new_value}",
                            string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        _logger.LogInformation(
                            "Scanner Debug Mode - Skipped setting capability {capability_description} to {capability_value}",
                            capability_description, new_value);
                        return false;
                    }
                }
                // With check_supported false the value is sent regardless, and a driver rejection
                // surfaces as one of the exceptions handled below.
                if (check_supported)
                {
                    if (!IsCapabilitySupported(capability_id))
                    {
                        // An empty description silences both the not-supported and the setting
                        // messages, so callers can pass an empty string to write quietly.
                        if (!string.IsNullOrEmpty(capability_description))
                        {
                            _logger.LogInformation($"Not supported - {capability_description} ({new_value}) on the scanner");
                        }

                        return false;
                    }
                }
                if (!String.IsNullOrEmpty(capability_description))
                {
                    _logger.LogInformation($"Setting {capability_description} ({new_value}) on the scanner");
                }
                CapabilityContainerOneValueFloat container = new CapabilityContainerOneValueFloat(capability_id);
                container.Value = new_value;

                _twainDevice.SetCapability(container);
                return true;
            }
            catch (TwainException te)
            {
                _exceptionLogger.Log(te);
            }
            catch (TwainProException pe)
            {
                _exceptionLogger.Log(pe);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        private bool SetScannerCapabilityStringValue(CapabilityIds capability, bool check_supported, string new_value,
                                                     string capability_description = "")
        {
            return SetScannerCapabilityStringValue((int) capability, check_supported, new_value, capability_description);
        }

        /// <summary>
        /// Mirrors the float setter step for step; only the container type, a single string value,
        /// differs.
        /// </summary>
        private bool SetScannerCapabilityStringValue(int capability_id, bool check_supported, string new_value,
                                                     string capability_description)
        {
            try
            {
                if (_debugEnabled)
                {
                    if (MessageBox.Show(
                            "Do you want to try setting capability " + capability_description + " to " + new_value,
                            string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        _logger.LogInformation(
                            "Scanner Debug Mode - Skipped setting capability {capability_description} to {capability_value}",
                            capability_description, new_value);
                        return false;
                    }
                }
                if (check_supported)
                {
                    if (!IsCapabilitySupported(capability_id))
                    {
                        if (!string.IsNullOrEmpty(capability_description))
                        {
                            _logger.LogInformation($"Not supported - {capability_description} ({new_value}) on the scanner");
                        }

                        return false;
                    }
                }
                if (!String.IsNullOrEmpty(capability_description))
                {
                    _logger.LogInformation($"Setting {capability_description} ({new_value}) on the scanner");
                }
                CapabilityContainerOneValueString container = new CapabilityContainerOneValueString(capability_id);
                container.Value = new_value;

                _twainDevice.SetCapability(container);
                return true;
            }
            catch (TwainException te)
            {
                _exceptionLogger.Log(te);
            }
            catch (TwainProException pe)
            {
                _exceptionLogger.Log(pe);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }
        
        private bool SetCapabilityFrameValue(CapabilityIds capability, RectangleF new_value)
        {
            // The enum member name serves as the log description; a numeric value with no matching
            // member makes GetName return null, which becomes an empty string.
            return SetCapabilityFrameValue((int)capability, new_value, Enum.GetName(typeof(CapabilityIds), capability) ?? string.Empty);
        }

        /// <summary>
        /// Sends a rectangle as a frame capability. Unlike the scalar setters there is no debug
        /// prompt and no support check, and the message is logged even when the description is
        /// empty.
        /// </summary>
        private bool SetCapabilityFrameValue(int capability_id, RectangleF new_value, string capability_description)
        {
            try
            {
                _logger.LogInformation($"Setting {capability_description} ({new_value}) on the scanner");

                CapabilityContainerFrame container = new CapabilityContainerFrame(capability_id);
                container.Value = new_value;

                _twainDevice.SetCapability(container);
                return true;
            }
            catch (TwainException te)
            {
                _exceptionLogger.Log(te);
            }
            catch (TwainProException pe)
            {
                _exceptionLogger.Log(pe);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Rounds each edge separately, then rebuilds the rectangle from its edges. Math.Round on a
        /// double uses round-half-to-even by default, so a Left of 0.125 with 2 decimals becomes
        /// 0.12, not 0.13.
        /// </summary>
        private static RectangleF ApplyRoundingToImageLayout(RectangleF layout, int decimals)
        {
            return RectangleF.FromLTRB(
                Convert.ToSingle(Math.Round(layout.Left, decimals)),
                Convert.ToSingle(Math.Round(layout.Top, decimals)),
                Convert.ToSingle(Math.Round(layout.Right, decimals)),
                Convert.ToSingle(Math.Round(layout.Bottom, decimals)));
        }

        /// <summary>
        /// Maps input_value, expressed on a scale from 0 to input_range, onto the caller's
        /// min_value to max_value span. It aligns the result to the step, snaps it to the nearest
        /// offered entry for list containers, then writes it as a single float.
        /// </summary>
        private bool SetCapabilityRangeValue(int capability_id, float input_value, int input_range,
                                             float min_value, float max_value, string capability_description)
        {
            try
            {
                CapabilityContainer container = _twainDevice.GetCapability(capability_id);

                
                float[]? capValues = null;
                float stepSize;
                // Width of the target span, e.g. min -1000 and max 1000 give 2000; the absolute
                // value keeps it positive if the bounds are passed in reverse.
                float capMaxMin = Math.Abs(max_value - min_value);

                if (container is CapabilityContainerArray arrayContainer)
                {
                    _logger.LogInformation("Negotiating {CapabilityDescription} values with scanner. Type: Array", capability_description);
                    // Only float single-value entries are collected; entries of other types are
                    // dropped before the nearest-value search below.
                    capValues = arrayContainer.Values.OfType<CapabilityContainerOneValueFloat>().Select(i => i.Value).ToArray();
                    capValues ??= [];
                    // A step of 1 is enough for list containers because the scaled value is
                    // snapped to a real entry afterwards.
                    stepSize = 1;
                    _logger.LogInformation("{CapabilityDescription} Values={ArrayValues}", capability_description, string.Join(", ", capValues));
                }
                else if (container is CapabilityContainerEnum enumContainer)
                {
                    _logger.LogInformation("Negotiating {CapabilityDescription} values with scanner. Type: Enum", capability_description);
                    capValues = enumContainer.Values.OfType<CapabilityContainerOneValueFloat>().Select(i => i.Value).ToArray();
                    capValues ??= [];
                    stepSize = 1;
                    _logger.LogInformation("{CapabilityDescription} Values={EnumValues}", capability_description, string.Join(", ", capValues));
                }
                else if (container is CapabilityContainerRange rangeContainer)
                {
                    _logger.LogInformation("Negotiating {CapabilityDescription} values with scanner. Type: TWON_RANGE", capability_description);                    
                    // Only the step is taken from the range; the range's own minimum and maximum
                    // are not read, so the caller's bounds are what get logged and used.
                    stepSize = rangeContainer.Step;
                    _logger.LogInformation("{CapabilityDescription} Min={MinValue}, Max={MaxValue}, StepSize={StepSize}", capability_description, min_value, max_value, stepSize);
                }
                else
                {
                    // Other container kinds, such as a single value, are scaled with a step of 1
                    // and sent without snapping.
                    _logger.LogDebug("{CapabilityDescription} capability type is not supported. Forcing range values", capability_description);
                    stepSize = 1;
                    _logger.LogInformation("{CapabilityDescription} Min={MinValue}, Max={MaxValue}, StepSize={StepSize}", capability_description, min_value, max_value, stepSize);

                }
                float capValue;
                // When the input scale equals the span width the input is passed through as is,
                // without adding min_value. For example, an input_range of 2000 against a
                // 2000-wide span sends 700 unchanged, so such inputs must already be in scanner
                // units.
                if (input_range == capMaxMin)
                {
                    capValue = input_value;
                }
                else
                {
                    // Scales proportionally. For example, input 50 of 100 over a 2000 span gives
                    // 1000; with step 7, 1000/7 = 142.86 truncates to 142, times 7 gives 994, and
                    // adding min -1000 sends -6.
                    capValue = input_value / input_range * capMaxMin;

                    // The int cast truncates toward zero, so the value is always aligned down to a
                    // whole number of steps, never rounded up.
                    capValue = (int)(capValue / stepSize) * stepSize;

                    capValue = min_value + capValue;
                }

                // Picks the entry closest to the scaled value; the strict comparison keeps the
                // earlier entry on ties, so 150 against [100, 200] gives 100. An empty list makes
                // First throw, which the last catch logs, and the method returns false.
                if (container is CapabilityContainerEnum || container is CapabilityContainerArray)
                {
                    var closest = capValues!.First();
                    foreach (var i in capValues!)
                    {
                        if (Math.Abs(i - capValue) < Math.Abs(closest - capValue))
                        {
                            closest = i;
                        }
                    }
                    
                    capValue = closest;
                }
                
                _logger.LogInformation($"Setting {capability_description} ({capValue}) on the scanner. InputValue={input_value}");
                CapabilityContainerOneValueFloat container2 = new CapabilityContainerOneValueFloat(capability_id);
                container2.Value = capValue;

                // This is the only write; the GetCapability call at the top only reads the
                // container to decide the scaling.
                _twainDevice.SetCapability(container2);
                return true;
            }
            catch (TwainException te)
            {
                _exceptionLogger.Log(te);
            }
            catch (TwainProException pe)
            {
                _exceptionLogger.Log(pe);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// False for an empty name and for any name containing one of the listed model strings,
        /// compared case-insensitively under the current culture; true otherwise.
        /// </summary>
        private static bool CurrentScannerMightSupportThreshold(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name)
                   && (!scanner_name.Contains("CANON", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("IMAGE SCANNER IS200E(USB)", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("IMAGE SCANNER IS300E(USB)", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("COLOR SCANNER IS760", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Same shape as the threshold check: an empty name or any of the listed model strings
        /// gives false.
        /// </summary>
        private static bool CurrentScannerMightSupportContrast(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name)
                   && (!scanner_name.Contains("AV320", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("AV220C2", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("AV8350", StringComparison.CurrentCultureIgnoreCase)
                       && !scanner_name.Contains("AV3850", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Only the name decides the result: true for every name except those containing the listed
        /// model string.
        /// </summary>
        private static bool CurrentScannerSupportsMemoryTransferMode(string scanner_name, ScanProfileConfiguration scan_profile)
        {
            // HP Scanjet series scanners may cause the image to get corrupted when using memory in some cases
            return !(scanner_name.Contains("HP Scanjet 9000 TWAIN", StringComparison.CurrentCultureIgnoreCase));
        }


        /// <summary>
        /// A null name is treated as empty and so returns true; only names containing one of the
        /// two 1500 model strings return false.
        /// </summary>
        private static bool DoesCurrentScannerNeedAutoBorderDetection(string scanner_name)
        {
            return !((scanner_name ?? string.Empty).Contains("Velneto Scanner 1500", StringComparison.CurrentCultureIgnoreCase) ||
                     (scanner_name ?? string.Empty).Contains("Alaris Scanner 1500", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins. An empty name gives false, the
        /// specific exclusions give false, the broader vendor names give true, and any name
        /// reaching the end gives true.
        /// </summary>
        private static bool DoesCurrentScannerRequireUndefinedImageSize(string scanner_name, TwainScannerOverrides scanner_overrides)
        {
            if (string.IsNullOrEmpty(scanner_name))
            {
                return false;
            }

            // The 1500 models must be tested before the general Velneto and Alaris test below, or
            // they would return true.
            if ((scanner_name.Contains("Velneto Scanner 1500", StringComparison.CurrentCultureIgnoreCase) ||
             (scanner_name.Contains("Alaris Scanner 1500", StringComparison.CurrentCultureIgnoreCase))))
            {
                return false;
            }

            if (scanner_name.Contains("Velneto", StringComparison.CurrentCultureIgnoreCase) ||
                scanner_name.Contains("Alaris", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            if (scanner_name.Contains("AV3850SU", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            if (scanner_name.Contains("XEROX DOCUMATE", StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            // The override flag is consulted only after the name checks, so a name matching the
            // broader vendor test returns true even when this flag is set.
            if (scanner_overrides.IsHpScanJetSeries)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The regular expression matches any of the three model numbers anywhere in the name,
        /// ignoring case; the two Contains checks add further models.
        /// </summary>
        private static bool DoesCurrentScannerNeedAutoPaperSizeA3Fix(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name)
                   && (System.Text.RegularExpressions.Regex.IsMatch(scanner_name, "FUJITSU FI-(5650C|5750C|6770)",
                                                                     System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                       || scanner_name.Contains("N9120", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("AV3850SU", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// True only for non-empty names containing this single model string.
        /// </summary>
        private static bool DoesCurrentScannerRequireDeviceOnlineFix(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name) && scanner_name.Contains("AV3850SU", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// True for every non-empty name except those containing the one listed model string.
        /// </summary>
        private static bool DoesCurrentScannerSupportPixelFlavourCodes(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name) && !scanner_name.Contains("CANON DR-9080C", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// True when a non-empty name contains any of the listed model strings.
        /// </summary>
        private static bool DoesCurrentScannerRequireBypassPaperSizesFix(string scanner_name)
        {
            return !string.IsNullOrEmpty(scanner_name)
                   && (scanner_name.Contains("AVISION SCANNER/32 V2", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("AVISION SCANNER/32", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("AV8300 SCANNER", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("AV320", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("IT8300 SCANNER", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("IS330DC(SCSI/IEEE1394)", StringComparison.CurrentCultureIgnoreCase)
                       || scanner_name.Contains("HP Scanjet N9120 Document TWAIN", StringComparison.CurrentCultureIgnoreCase)
                   );
        }

        /// <summary>
        ///   Takes the scanner name as advertised through twain and works out what ini section
        ///   should then be used for the advanced settings of the canon scanners.
        /// </summary>
        /// <param name="scanner_name">The twain scanner name (fotmatted as "CANON DR-2580C")</param>
        /// <returns>As string containing the ini file section name to use</returns>
        private string DeriveIniSectionFromCanonScannerName(string scanner_name)
        {
            _logger.LogDebug("Working out Canon INI section name for " + scanner_name);
            string section;

            // These are three special cases which dont match the automatic way below
            if (string.Equals(scanner_name, "CANON DR-3060 TWAIN", StringComparison.CurrentCultureIgnoreCase))
            {
                section = "DR3080-Canon DR-3060";
            }
            else if (string.Equals(scanner_name, "CANON DR-3080CII TWAIN", StringComparison.CurrentCultureIgnoreCase))
            {
                section = "DR3080II-Canon DR-3080CII";
            }
            else if (string.Equals(scanner_name, "CANON DR-3080C TWAIN", StringComparison.CurrentCultureIgnoreCase))
            {
                section = "DR3080-Canon DR-3080C";
            }
            else
            {
                // Splits on single spaces and builds "second part without hyphens-first part
                // second part"; for example "VENDOR AB-12 TWAIN" becomes "AB12-VENDOR AB-12", and
                // any parts after the second are dropped.
                var scanner_name_parts = (scanner_name??string.Empty).Split(new[] {" "}, StringSplitOptions.None);
                section = scanner_name_parts[1].Replace("-", string.Empty) + "-" + scanner_name_parts[0] + " " +
                          scanner_name_parts[1];
            }

            _logger.LogInformation("Setscan.ini section name = " + section);
            return section;
        }

        /// <summary>
        ///   Looks for a setscan.ini in the correct windows system directory, and returns
        ///   it's full path and filename.
        /// </summary>
        /// <param name="scanner_name">The twain scanner name (fotmatted as "CANON DR-2580C")</param>
        private string DeriveIniFilePathFromCanonScannerName(string scanner_name)
        {
            try
            {
                // Models matching this pattern keep their ini file in the Windows folder whatever
                // the OS version.
                bool useWindowsDirRegexPattern =
                    System.Text.RegularExpressions.Regex.IsMatch(scanner_name, @"DR-(3060|3080C|3080CII|7080C)",
                                                                 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string iniFilePath;

                // A major OS version below 6, or a matching model, selects the Windows folder;
                // otherwise the file is expected under the roaming application data folder.
                if (System.Environment.OSVersion.Version.Major < 6 | useWindowsDirRegexPattern)
                {
                    iniFilePath = PathUtil.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), "setscan.ini");
                }
                else
                {
                    iniFilePath = PathUtil.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "ISIS Drivers\\setscan.ini");
                }

                // A missing file returns an empty string, the same result as a failure, so callers
                // must treat empty as meaning no ini file is available.
                if (!System.IO.File.Exists(iniFilePath))
                {
                    this._logger.LogWarning("Inifile " + iniFilePath + " does not exist");
                    return string.Empty;
                }

                _logger.LogInformation("Inifile " + iniFilePath + " exists okay");
                return iniFilePath;
            }
            catch (System.Exception ex)
            {
                // For example, a null name makes Regex.IsMatch throw ArgumentNullException, which
                // ends here and yields an empty path.
                _logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }
    }
}
