/*
 * Turns a scan profile into TWAIN capability writes for particular scanner drivers. Each setter
 * follows the same path: it checks support with IsCapabilitySupported or
 * IsCapabilityEnumValueSupported, maps a profile enum or flag to a numeric value through a switch,
 * and writes it with SetScannerCapabilityValue, or with SetCapabilityFrameValue for the two custom
 * paper size setters. All but two setters catch every exception and only log it, so one failed
 * setting does not stop the caller from applying the rest. Within a setter the order of writes
 * matters: a mode is written before its dependent value, and a throw part-way leaves the earlier
 * writes applied. The setters share _logger, and some also read _scannerName or _scannerOverrides.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using Drarivan.TwainProSdk;
using Drarivan.ISISXpressSdk;
using NodaTime;
using PriraTor.Drawing;
using PriraTor.IO;
using System.Text.RegularExpressions;

namespace PriraTor.Scanning.Twain
{
    public partial class TwainScanner : IScanner, IDisposable
    {
        /// <summary>
        /// Does nothing for black-and-white profiles or when the mode capability is unsupported.
        /// Off and Low force the aggressiveness to 0, and only High passes the profile value
        /// through. For example, High with aggressiveness 5 writes mode 2, then aggressiveness 5.
        /// An enum value outside the three cases writes nothing.
        /// </summary>
        private void SetVelnetoScannerForegroundBoldness(ScanProfileConfiguration scan_profile)
        {
            try
            {
                // Support is checked only for the mode capability. A failing aggressiveness write
                // lands in the catch after the mode has already been set.
                if (scan_profile.UseColour != ScanColourModes.BlackAndWhite && IsCapabilitySupported(33039))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner foreground boldness");

                    switch (scan_profile.VelnetoForegroundBoldnessMode)
                    {
                        case VelnetoForegroundBoldnessModes.Off:
                            SetScannerCapabilityValue(33039, true, 0, "ICAP_FOREGROUNDBOLDNESSMODE");
                            SetScannerCapabilityValue(33038, true, 0, "ICAP_FOREGROUNDBOLDNESSAGGRESSIVENESS");
                            break;
                        case VelnetoForegroundBoldnessModes.Low:
                            SetScannerCapabilityValue(33039, true, 1, "ICAP_FOREGROUNDBOLDNESSMODE");
                            SetScannerCapabilityValue(33038, true, 0, "ICAP_FOREGROUNDBOLDNESSAGGRESSIVENESS");
                            break;
                        case VelnetoForegroundBoldnessModes.High:
                            SetScannerCapabilityValue(33039, true, 2, "ICAP_FOREGROUNDBOLDNESSMODE");
                            SetScannerCapabilityValue(33038, true, scan_profile.VelnetoForegroundBoldnessAggressiveness, "ICAP_FOREGROUNDBOLDNESSAGGRESSIVENESS");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, and the method returns normally, so the
                // caller cannot tell that the boldness settings were not applied.
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Follows the same shape as the boldness setter: it is skipped for black-and-white
        /// profiles and when the mode capability is unsupported. The enum is not mapped in
        /// declaration order: Off writes 0, Automatic writes 3 and Manual writes 1. Only Manual
        /// also writes the profile's aggressiveness, to a second capability whose support is not
        /// checked.
        /// </summary>
        private void SetVelnetoScannerBackgroundSmoothing(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseColour != ScanColourModes.BlackAndWhite && IsCapabilitySupported(32942))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner background smoothing");

                    switch (scan_profile.VelnetoBkgdSmoothingMode)
                    {
                        case VelnetoBkgdSmoothingModes.Off:
                            SetScannerCapabilityValue(32942, true, 0, "ICAP_BACKGROUNDADJUSTMODE");
                            break;
                        case VelnetoBkgdSmoothingModes.Automatic:
                            SetScannerCapabilityValue(32942, true, 3, "ICAP_BACKGROUNDADJUSTMODE");
                            break;
                        case VelnetoBkgdSmoothingModes.Manual:
                            SetScannerCapabilityValue(32942, true, 1, "ICAP_BACKGROUNDADJUSTMODE");
                            SetScannerCapabilityValue(32944, true, scan_profile.VelnetoBkgdSmoothingAggressiveness, "ICAP_BACKGROUNDADJUSTAGGRESSIVENESS");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Unlike the boldness and smoothing setters, this one ignores the colour mode. The four
        /// levels map to 0 through 3 in the order of the cases, so DPOff writes 1 and DPOn writes
        /// 2. Any other level writes nothing.
        /// </summary>
        private void SetVelnetoIntelligentDocumentProtection(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(33037))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner intelligent document protection");

                    switch (scan_profile.VelnetoIntelligentDocumentProtectionLevel)
                    {
                        case VelnetoIntelligentDocumentProtectionLevels.Off:
                            SetScannerCapabilityValue(33037, true, 0, "CAP_INTELLIGENTDOCUMENTPROTECTION");
                            break;
                        case VelnetoIntelligentDocumentProtectionLevels.DPOff:
                            SetScannerCapabilityValue(33037, true, 1, "CAP_INTELLIGENTDOCUMENTPROTECTION");
                            break;
                        case VelnetoIntelligentDocumentProtectionLevels.DPOn:
                            SetScannerCapabilityValue(33037, true, 2, "CAP_INTELLIGENTDOCUMENTPROTECTION");
                            break;
                        case VelnetoIntelligentDocumentProtectionLevels.High:
                            SetScannerCapabilityValue(33037, true, 3, "CAP_INTELLIGENTDOCUMENTPROTECTION");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Writes 0 to automatic border detection before the frame is set, then writes the rounded
        /// layout as the frame. It returns true only when all three steps complete without an
        /// exception. On false, any write that succeeded before the throw stays applied.
        /// </summary>
        private bool SetVelnetoScannerCustomPaperSize(RectangleF image_layout)
        {
            try
            {
                SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0, "ICAP_AUTOMATICBORDERDETECTION");
                // The layout is rounded with argument 2 here, while the other custom size setter
                // passes 3.
                image_layout = ApplyRoundingToImageLayout(image_layout, 2);
                _logger.LogInformation("Setting custom paper size using ICAP_FRAMES");
                SetCapabilityFrameValue(CapabilityIds.ICAP_FRAMES, image_layout);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Treats DoubleFeedDetectionType as bit flags and handles the ultrasonic bit and the
        /// length bit independently. A set bit configures that detector, or logs a warning if it is
        /// unsupported. A clear bit writes 0 to turn the detector off, but only when supported.
        /// multifeed_detection_supported becomes true once at least one detector has been
        /// configured, and the response capability is written only in that case.
        /// </summary>
        private void SetVelnetoScannerDoubleFeedDetection(ScanProfileConfiguration scan_profile)
        {
            try
            {
                bool multifeed_detection_supported = false;

                // A combined value that contains both flags passes this test and the length test
                // below, so both detectors are configured.
                if (((int)scan_profile.DoubleFeedDetectionType & (int)DoubleFeedDetectionTypes.UltrasonicDetection) == (int)DoubleFeedDetectionTypes.UltrasonicDetection)
                {
                    if (IsCapabilitySupported(32807))
                    {
                        // There is no default case, so a sensitivity outside the three cases
                        // writes nothing. The flag below is still set to true.
                        switch (scan_profile.DoubleFeedDetectionSensitivity)
                        {
                            case DoubleFeedDetectionSensitivities.Minimum:
                                SetScannerCapabilityValue(32807, true, 1, "CAP_ULTRASONICSENSITIVITY");
                                break;
                            case DoubleFeedDetectionSensitivities.Medium:
                                SetScannerCapabilityValue(32807, true, 2, "CAP_ULTRASONICSENSITIVITY");
                                break;
                            case DoubleFeedDetectionSensitivities.Maximum:
                                SetScannerCapabilityValue(32807, true, 3, "CAP_ULTRASONICSENSITIVITY");
                                break;
                        }

                        multifeed_detection_supported = true;
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport capability CAP_ULTRASONICSENSITIVITY");
                    }
                }
                else
                {
                    // This disabling write is silent: an unsupported capability produces no
                    // warning here, unlike the enabling branch.
                    if (IsCapabilitySupported(32807))
                    {
                        SetScannerCapabilityValue(32807, true, 0, "CAP_ULTRASONICSENSITIVITY");
                    }
                }

                if (((int)scan_profile.DoubleFeedDetectionType & (int)DoubleFeedDetectionTypes.LengthDetection) == (int)DoubleFeedDetectionTypes.LengthDetection)
                {
                    if (IsCapabilitySupported(32989))
                    {
                        SetScannerCapabilityValue(32989, true, 1, "CAP_MULTIFEEDLENGTHDETECTION");
                        // The page size limit is written without a support check. If it throws,
                        // the catch is reached with length detection already enabled and the
                        // response step skipped.
                        SetScannerCapabilityValue(32770, true, Convert.ToSingle(scan_profile.DoubleFeedDetectionLength), "CAP_PAGESIZELIMIT");
                        multifeed_detection_supported = true;
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport capability CAP_MULTIFEEDLENGTHDETECTION");
                    }
                }
                else
                {
                    if (IsCapabilitySupported(32989))
                    {
                        SetScannerCapabilityValue(32989, true, 0, "CAP_MULTIFEEDLENGTHDETECTION");
                    }
                }

                // The response is written only when some detector was actually configured. A
                // profile with neither flag, or with only unsupported detectors, leaves the
                // response untouched.
                if (IsCapabilitySupported(32954) && multifeed_detection_supported)
                {
                    int resp = 0;

                    // The numeric codes do not follow enum order. For example, StopSide writes 6
                    // and StopImageSide writes 5. An unknown value throws, the catch logs it, and
                    // no response is written.
                    switch (scan_profile.VelnetoMultifeedResponse)
                    {
                        case VelnetoMultifeedResponseTypes.Ignore:
                            resp = 0;
                            break;
                        case VelnetoMultifeedResponseTypes.Stop:
                            resp = 1;
                            break;
                        case VelnetoMultifeedResponseTypes.StopImage:
                            resp = 2;
                            break;
                        case VelnetoMultifeedResponseTypes.StopSide:
                            resp = 6;
                            break;
                        case VelnetoMultifeedResponseTypes.StopImageSide:
                            resp = 5;
                            break;
                        case VelnetoMultifeedResponseTypes.StopJob:
                            resp = 3;
                            break;
                        case VelnetoMultifeedResponseTypes.StopImageJob:
                            resp = 4;
                            break;
                        case VelnetoMultifeedResponseTypes.StopSideJob:
                            resp = 7;
                            break;
                        case VelnetoMultifeedResponseTypes.StopImageSideJob:
                            resp = 8;
                            break;
                        default:
                            throw new NotSupportedException($"Velneto multifeed response '{scan_profile.VelnetoMultifeedResponse}' is not supported");
                    }

                    // Support is checked for this specific enum value, not just for the
                    // capability. An unsupported value logs its number and writes nothing.
                    if (IsCapabilityEnumValueSupported(32954, resp))
                    {
                        SetScannerCapabilityValue(32954, true, resp, "CAP_MULTIFEEDRESPONSE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport multifeed response {MultifeedResponse}", resp);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Stop maps to 1 and Continue to 0. Any other value throws into the catch, so nothing is
        /// written. The chosen value must also be supported as an enum value before it is written.
        /// </summary>
        private void SetVelnetoScannerPaperJamResponse(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(33061))
                {
                    int resp;

                    switch (scan_profile.VelnetoPaperJamResponse)
                    {
                        case VelnetoPaperJamResponseTypes.Stop:
                            resp = 1;
                            break;
                        case VelnetoPaperJamResponseTypes.Continue:
                            resp = 0;
                            break;
                        default:
                            throw new NotSupportedException($"Velneto paper jam response '{scan_profile.VelnetoPaperJamResponse}' is not supported");
                    }

                    if (IsCapabilityEnumValueSupported(33061, resp))
                    {
                        SetScannerCapabilityValue(33061, true, resp, "CAP_PAPERJAMRESPONSE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport paper jam response {PaperJamResponse}", resp);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The id is parsed as a float, and non-numeric text falls back to 0. For example, "12"
        /// writes 12, while "abc" is not empty and so writes 0. A null or empty id writes nothing,
        /// because of the check below.
        /// </summary>
        private void SetVelnetoScannerProfileId(string profile_id)
        {
            try
            {
                if (!float.TryParse(profile_id, out float numeric_id))
                {
                    numeric_id = 0;
                }

                if (IsCapabilitySupported(32927) && !String.IsNullOrEmpty(profile_id))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner profile");
                    SetScannerCapabilityValue(32927, true, numeric_id, "CAP_PROFILES");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps true to 1 and false to 0. When the capability is unsupported, nothing is written
        /// and nothing is logged.
        /// </summary>
        private void SetVelnetoScannerHolePunchRemoval(bool use_punch_hole_removal)
        {
            try
            {
                int punch_hole_value = use_punch_hole_removal == true ? 1 : 0;

                if (IsCapabilitySupported(33028))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner punch hole removal");
                    SetScannerCapabilityValue(33028, true, punch_hole_value, "ICAP_HOLEFILLENABLED");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The enable flag is always written when supported. Aggressiveness is written only when
        /// enabling, so turning streak removal off leaves whatever aggressiveness the device
        /// already held.
        /// </summary>
        private void SetVelnetoScannerStreakRemoval(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(32966))
                {
                    _logger.LogInformation("Setting Velneto Alaris scanner streak removal");
                    int streak_removal_setting = scan_profile.VelnetoStreakRemoval == true ? 1 : 0;
                    SetScannerCapabilityValue(32966, true, streak_removal_setting, "ICAP_STREAKREMOVALENABLED");

                    if (scan_profile.VelnetoStreakRemoval)
                    {
                        SetScannerCapabilityValue(32967, true, scan_profile.VelnetoStreakRemovalAggressiveness, "ICAP_STREAKREMOVALAGGRESSIVENESS");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void SetVelnetoScannerPaperSource(ScanProfileConfiguration scan_profile)
        {
            try
            {
                // Check the current setting and don't change it if not required
                // because the scanner may go offline while scanning
                _logger.LogDebug("Querying CAP_PAPERSOURCE capability");

                // The default is read so that AutoOrMainTray can fall back to it, and the current
                // value is read for the comparison before any write.
                float cap_paper_source_default = GetCapabilityDefaultValue(32812, 0);
                float cap_paper_source_current = GetCapabilityValueSingle(32812);

                _logger.LogDebug($"CurrentValue={cap_paper_source_current} DefaultValue={cap_paper_source_default}");

                float pape_source_setting;

                // Every source except AutoOrMainTray maps to a fixed code that does not follow
                // enum order. For example, BlankPageTray writes 4 and DocumentSourceTray writes 5.
                switch (scan_profile.VelnetoPaperSource)
                {
                    case VelnetoPaperSources.AutoOrMainTray:
                        pape_source_setting = cap_paper_source_default; // no reported capability for this
                        break;
                    case VelnetoPaperSources.FrontTray:
                        pape_source_setting = 0;
                        break;
                    case VelnetoPaperSources.IntermediateTray:
                        pape_source_setting = 1;
                        break;
                    case VelnetoPaperSources.OutFeederTray:
                        pape_source_setting = 2;
                        break;
                    case VelnetoPaperSources.DocumentSourceTray:
                        pape_source_setting = 5;
                        break;
                    case VelnetoPaperSources.BlankPageTray:
                        pape_source_setting = 4;
                        break;
                    case VelnetoPaperSources.FlatbedTray:
                        pape_source_setting = 11;
                        break;
                    case VelnetoPaperSources.RescanTray:
                        pape_source_setting = 3;
                        break;
                    case VelnetoPaperSources.RejectTray:
                        pape_source_setting = 6;
                        break;
                    case VelnetoPaperSources.OutputFinisherTray:
                        pape_source_setting = 7;
                        break;
                    case VelnetoPaperSources.EitherTray:
                        pape_source_setting = 8;
                        break;
                    case VelnetoPaperSources.TopAndBottomTrays:
                        pape_source_setting = 12;
                        break;
                    case VelnetoPaperSources.BackTray:
                        pape_source_setting = 9;
                        break;
                    case VelnetoPaperSources.ManualFeedTray:
                        pape_source_setting = 10;
                        break;
                    default:
                        // The throw reaches the catch below, which logs it with its own message.
                        // The paper source is left as it was.
                        throw new NotSupportedException($"Velneto paper source {scan_profile.VelnetoPaperSource} is not supported");
                }

                // The floats are compared exactly. For example, a current value of 0 with
                // FrontTray skips the write. AutoOrMainTray skips it whenever the device is
                // already at its default.
                if (cap_paper_source_current != pape_source_setting)
                {
                    _logger.LogInformation($"Setting Velneto Alaris scanner paper source = {scan_profile.VelnetoPaperSource}");
                    SetScannerCapabilityValue(32812, true, pape_source_setting, "CAP_PAPERSOURCE");
                }
                else
                {
                    _logger.LogInformation($"Not setting CAP_PAPERSOURCE, it is already set to the correct value");
                }
            }
            catch (Exception e)
            {
                _logger.LogError("Set Velneto paper source failed. Ex={ex}", e);
            }
        }

        /// <summary>
        /// This method has no try/catch, so any exception thrown by the capability calls reaches
        /// the caller, unlike the other Velneto setters.
        /// </summary>
        private void SetVelnetoScannerBlankPageRemoval(ScanProfileConfiguration scan_profile)
        {
            // Checks support for the capability, then for the specific mode value. The content and
            // compressed-size capabilities written alongside a mode are not checked, so a throw
            // from one of them propagates, with the mode already set. A mode outside the three
            // cases writes nothing.
            if (IsCapabilitySupported(32923))
            {
                switch (scan_profile.VelnetoBlankPageMode)
                {
                    case VelnetoBlankPageModes.TwainStandard:
                        if (IsCapabilityEnumValueSupported(32923, 1))
                        {
                            SetScannerCapabilityValue(32923, true, 1, "CAP_BLANKPAGEMODE");
                        }
                        else
                        {
                            _logger.LogWarning("Velneto Alaris scanner does not suppport blank page mode {BlankPageMode}", 1);
                        }
                        break;
                    case VelnetoBlankPageModes.VelnetoUltrasonicAndBlankPageCompression:
                        if (IsCapabilityEnumValueSupported(32923, 2))
                        {
                            SetScannerCapabilityValue(32923, true, 2, "CAP_BLANKPAGEMODE");
                            SetScannerCapabilityValue(32964, true, scan_profile.VelnetoBlankPageContentPercent, "CAP_BLANKPAGECONTENT");
                        }
                        else
                        {
                            _logger.LogWarning("Velneto Alaris scanner does not suppport blank page mode {BlankPageMode}", 2);
                        }
                        break;
                    case VelnetoBlankPageModes.VelnetoBlankPageCompression:
                        if (IsCapabilityEnumValueSupported(32923, 0))
                        {
                            SetScannerCapabilityValue(32923, true, 0, "CAP_BLANKPAGEMODE");
                            // The same profile size is written to all three capabilities, one for
                            // each label: black-and-white, grey and RGB.
                            SetScannerCapabilityValue(32924, true, scan_profile.VelnetoBlankPageCompressedSize, "CAP_BLANKPAGECOMPSIZEBW");
                            SetScannerCapabilityValue(32925, true, scan_profile.VelnetoBlankPageCompressedSize, "CAP_BLANKPAGECOMPSIZEGRAY");
                            SetScannerCapabilityValue(32926, true, scan_profile.VelnetoBlankPageCompressedSize, "CAP_BLANKPAGECOMPSIZERGB");
                        }
                        else
                        {
                            _logger.LogWarning("Velneto Alaris scanner does not suppport blank page mode {BlankPageMode}", 0);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The enum maps to codes out of declaration order. ROT0 writes 0, AUTO0 writes 1, ROT90
        /// through ROT270 write 2 to 4, and AUTO90 through AUTO270 write 5 to 7. An unknown value
        /// throws into the catch. An unsupported value logs a warning.
        /// </summary>
        private void SetVelnetoScannerRotation(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (IsCapabilitySupported(32981))
                {
                    int rot;

                    switch (scan_profile.VelnetoOrthogonalRotation)
                    {
                        case VelnetoOrthogonalRotation.ROT0:
                            rot = 0;
                            break;
                        case VelnetoOrthogonalRotation.ROT90:
                            rot = 2;
                            break;
                        case VelnetoOrthogonalRotation.ROT180:
                            rot = 3;
                            break;
                        case VelnetoOrthogonalRotation.ROT270:
                            rot = 4;
                            break;
                        case VelnetoOrthogonalRotation.AUTO0:
                            rot = 1;
                            break;
                        case VelnetoOrthogonalRotation.AUTO90:
                            rot = 5;
                            break;
                        case VelnetoOrthogonalRotation.AUTO180:
                            rot = 6;
                            break;
                        case VelnetoOrthogonalRotation.AUTO270:
                            rot = 7;
                            break;
                        default:
                            throw new NotSupportedException($"Velneto orthogonal rotation '{scan_profile.VelnetoOrthogonalRotation}' is not supported");
                    }

                    if (IsCapabilityEnumValueSupported(32981, rot))
                    {
                        // This is the only write in the document that passes false as the second
                        // argument; every other write passes true.
                        SetScannerCapabilityValue(32981, false, rot, "ICAP_ORTHOGONALROTATE");
                    }
                    else
                    {
                        _logger.LogWarning("Velneto Alaris scanner does not suppport orthogonal rotation {Rotation}", rot);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// There is no try/catch and no support check, so any exception from the write reaches the
        /// caller. Brightness is set to 1 only when the profile asks for dynamic threshold and is
        /// black-and-white; every other case for a matching scanner writes 0. Scanners whose name
        /// does not match are left untouched.
        /// </summary>
        private void SetAvisionScannerDynamicThresholding(ScanProfileConfiguration scan_profile)
        {
            // The pattern is not anchored and ignores case. For example, "av220 unit" matches, and
            // so does "AV3200", because it contains "AV320".
            if (Regex.IsMatch(_scannerName, "AV(320|220|8350|3850)", RegexOptions.IgnoreCase))
            {
                if (scan_profile.UseScannerDynamicThreshold && scan_profile.UseColour == ScanColourModes.BlackAndWhite)
                {
                    _logger.LogInformation("Enabling Avision Dynamic Thresholding by setting AutoBrightness = 1");
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOBRIGHT, true, 1, "ICAP_AUTOBRIGHT");
                }
                else
                {
                    _logger.LogInformation("Disabling Dynamic Thresholding by setting AutoBrightness = 0");
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOBRIGHT, true, 0, "ICAP_AUTOBRIGHT");                    
                }
            }
        }

        /// <summary>
        /// Maps true to 1 and false to 0. When the capability is unsupported, nothing is written
        /// and nothing is logged.
        /// </summary>
        private void SetEpsonScannerAutoColour(bool enable_auto_colour)
        {
            try
            {
                int auto_colour_setting = enable_auto_colour == true ? 1 : 0;

                if (IsCapabilitySupported(32849))
                {
                    _logger.LogInformation("Setting Epson scanner autocolour detection");
                    SetScannerCapabilityValue(32849, true, auto_colour_setting, "ICAP_AUTOCOLORCONTENT");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// None of the four writes checks support. They run in this order, and the first one that
        /// throws skips the rest.
        /// </summary>
        private void SetEpsonScannerAutoPaperSizing()
        {
            try
            {
                SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 0, "ICAP_UNDEFINEDIMAGESIZE");
                SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0, "ICAP_AUTOMATICBORDERDETECTION");
                SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 0, "ICAP_SUPPORTEDSIZES");
                SetScannerCapabilityValue(32848, true, 1, "ICAP_CUSTOM 32848");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Runs only when _scannerOverrides flags the IP driver. Only the second capability's
        /// support is checked, though both are written. The two always get opposite values:
        /// AutoBrightness true writes 0 then 1, and false writes 1 then 0.
        /// </summary>
        private void SetFujitsuScannerAutoBrightness(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (_scannerOverrides.IsFujitsuPaperStreamIpDriver)
                {
                    if (IsCapabilitySupported(32979))
                    {
                        // Fujitsu uses autobrightness threshold only for colour images and autobrightness for black and white images
                        if (scan_profile.AutoBrightness)
                        {
                            SetScannerCapabilityValue(41063, true, 0, "ICAP_AUTOBRIGHTNESS");
                            SetScannerCapabilityValue(32979, true, 1, "ICAP_AUTOBRIGHTNESS");
                        }
                        else
                        {
                            SetScannerCapabilityValue(41063, true, 1, "ICAP_AUTOBRIGHTNESS");
                            SetScannerCapabilityValue(32979, true, 0, "ICAP_AUTOBRIGHTNESS");
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Capability ICAP_AUTOBRIGHTNESS is not supported");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// With the driver flag set, undefined image size and border detection are always enabled,
        /// and the supported size becomes 11 when that enum value is accepted, otherwise 1. Without
        /// the flag, the supported size is always written as 0.
        /// </summary>
        private void SetFujitsuScannerAutoPaperSizing(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (_scannerOverrides.IsFujitsuPaperStreamIpDriver)
                {
                    // Always enable auto paper sizing on Fujitsu TWAIN IP
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 1, "ICAP_UNDEFINEDIMAGESIZE");
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 1, "ICAP_AUTOMATICBORDERDETECTION");

                    // Use auto-size where the driver supports it, so that the excess glass area
                    // can be discarded using recrops.
                    if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_SUPPORTEDSIZES, 11))
                    {
                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 11, "ICAP_SUPPORTEDSIZES");
                    }
                    else
                    {
                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 1, "ICAP_SUPPORTEDSIZES");
                    }
                }
                else
                {
                    // For example, AutoColourGreyscale skips both enabling writes, and only the
                    // supported size of 0 is written.
                    if (scan_profile.UseColour != ScanColourModes.AutoColourGreyscale && scan_profile.UseColour != ScanColourModes.AutoColourBlackAndWhite)
                    {
                        SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 1, "ICAP_UNDEFINEDIMAGESIZE");
                        SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 1, "ICAP_AUTOMATICBORDERDETECTION");
                    }

                    SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 0, "ICAP_SUPPORTEDSIZES");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// The layout is rounded with argument 3 before any write. The same rounded width and
        /// height then go to the frame and to two pairs of capabilities. It returns true only if
        /// all five writes succeed; on false, earlier writes stay applied.
        /// </summary>
        private bool SetFujitsuScannerCustomPaperSize(RectangleF image_layout, RectangleF glass_area)
        {
            try
            {
                image_layout = ApplyRoundingToImageLayout(image_layout, 3);

                _logger.LogInformation("Setting custom paper size using ICAP_FRAMES");
                SetCapabilityFrameValue(CapabilityIds.ICAP_FRAMES, image_layout);

                SetScannerCapabilityValue(32770, true, image_layout.Width, "FUJITSU CUSTOM PAPER WIDTH #1");
                SetScannerCapabilityValue(32771, true, image_layout.Height, "FUJITSU CUSTOM PAPER HEIGHT #1");

                SetScannerCapabilityValue(40983, true, image_layout.Width, "FUJITSU CUSTOM PAPER WIDTH #2");
                SetScannerCapabilityValue(40984, true, image_layout.Height, "FUJITSU CUSTOM PAPER HEIGHT #1");

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Both values follow the profile flag together: true writes 1 and 4, false writes 0 and 0.
        /// Neither capability is checked for support, and a throw from the first write skips the
        /// second.
        /// </summary>
        private void SetFujitsuScannerScanAhead(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseScannerScanAhead)
                {
                    SetScannerCapabilityValue(CapabilityIds.CAP_AUTOSCAN, true, 1, "CAP_AUTOSCAN");
                    SetScannerCapabilityValue(33015, true, 4, "Fujitsu Memory Mode");
                }
                else
                {
                    SetScannerCapabilityValue(CapabilityIds.CAP_AUTOSCAN, true, 0, "CAP_AUTOSCAN");
                    SetScannerCapabilityValue(33015, true, 0, "Fujitsu Memory Mode");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Unlike the Velneto version, this matches exact enum values, so a combination outside the
        /// four cases writes nothing.
        /// </summary>
        private void SetFujitsuScannerDoubleFeedDetection(ScanProfileConfiguration scan_profile)
        {
            try
            {
                // The four types map to 0, 2, 3 and 4, so the value 1 is never written. Unlike the
                // Velneto version, this setter sets no sensitivity, page size limit or response.
                if (IsCapabilitySupported(32817))
                {
                    switch (scan_profile.DoubleFeedDetectionType)
                    {
                        case DoubleFeedDetectionTypes.None:
                            SetScannerCapabilityValue(32817, true, 0, "CAP_DOUBLEFEEDDETECTION");
                            break;
                        case DoubleFeedDetectionTypes.UltrasonicDetection:
                            SetScannerCapabilityValue(32817, true, 2, "CAP_DOUBLEFEEDDETECTION");
                            break;
                        case DoubleFeedDetectionTypes.LengthDetection:
                            SetScannerCapabilityValue(32817, true, 3, "CAP_DOUBLEFEEDDETECTION");
                            break;
                        case DoubleFeedDetectionTypes.UltrasonicAndLengthDetection:
                            SetScannerCapabilityValue(32817, true, 4, "CAP_DOUBLEFEEDDETECTION");
                            break;
                    }
                }
                else
                {
                    _logger.LogWarning("Fujitsu scanner does not suppport capability CAP_DOUBLEFEEDDETECTION");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Skipped for black-and-white profiles or when unsupported. The quality factor is written
        /// only when enabling, so disabling leaves the device's previous quality in place.
        /// </summary>
        private void SetFujitsuScannerJpegCompression(ScanProfileConfiguration scan_profile)
        {
            try
            {
                if (scan_profile.UseColour != ScanColourModes.BlackAndWhite && IsCapabilitySupported(33023))
                {
                    if (scan_profile.EnableJpegTransferScanMode)
                    {
                        SetScannerCapabilityValue(33023, true, 1, "ICAP_JPEGCOMPRESSIONENABLED");
                        SetScannerCapabilityValue(CapabilityIds.ICAP_JPEGQUALITY, true, scan_profile.ScannerJpegQualityFactor, "ICAP_JPEGQUALITY");
                    }
                    else
                    {
                        SetScannerCapabilityValue(33023, true, 0, "ICAP_JPEGCOMPRESSIONENABLED");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
