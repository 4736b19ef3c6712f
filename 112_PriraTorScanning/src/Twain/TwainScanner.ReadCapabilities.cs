/*
 * Probes an open TWAIN session for what the scanner can do and records the results in a
 * ScannerDetails object and in the scan profile. ReadScannerCapabilities is the entry point: it
 * opens a session, checks the device is online and reads feeder and duplex support. It then
 * selects bitonal, grayscale and colour in turn with ReadPixelTypeDetails, reads halftones while
 * bitonal is selected, and finishes with ReadScannerBTCCapabilities before closing the session.
 * Many of these reads work by setting a capability first and then asking what else is supported,
 * so the scanner's settings change as the probe runs and the order of calls decides what each
 * probe sees.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Twain;

public partial class TwainScanner : IScanner
{
    /// <summary>
    /// Fills scanner_details.Halftones with one entry per halftone name the source reports, after
    /// forcing the bitone pixel type and the halftone bit-depth reduction. Each name is selected
    /// before brightness, contrast and threshold are probed, because those answers depend on the
    /// selected halftone. Any exception is logged and swallowed, so the list may be left partly
    /// filled.
    /// </summary>
    private void ReadHalftoneDetails(ScannerDetails scanner_details)
    {
        try
        {
            // Halftones require the Bitone PixelType

            int current_pixel_type = (int)GetCapabilityValue(CapabilityIds.ICAP_PIXELTYPE);
            // The pixel type is only written when it differs from bitone, which avoids a needless
            // set when the caller has already selected it.
            if (current_pixel_type != (int)Drarivan.TwainProSdk.PixelType.Bitone)
            {
                SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELTYPE, false, (float)Drarivan.TwainProSdk.PixelType.Bitone, "ICAP_PIXELTYPE");
            }

            _logger.LogInformation("Checking if halftones are supported");
            //Halftone Support is dependant on
            //1. Scanner to Support ICAP_BITDEPTHREDUCTION FOR Bitmap type
            // 2. Support ICAP_HALFTONES 

            // Check Bit Depth Reduction (1) Halftone Support
            scanner_details.SupportsHalftones = IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTHREDUCTION, (float)Drarivan.TwainProSdk.BitDepthReduction.HalfTone);
            // Only read the halftones values if we support half tones
            if (scanner_details.SupportsHalftones)
            {
                // Bit-depth reduction must be set to halftone before ICAP_HALFTONES is read,
                // otherwise the source may not expose the halftone list.
                SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTHREDUCTION, false, (float)Drarivan.TwainProSdk.BitDepthReduction.HalfTone, "ICAP_BITDEPTHREDUCTION");
                _logger.LogInformation("Reading halftone capabilities");
                // Fill in halftones
                if (IsCapabilitySupported(CapabilityIds.ICAP_HALFTONES))
                {
                    // A null result becomes an empty array, so the loop simply runs zero times and
                    // nothing is added.
                    string[] halftones = GetCapabilityStringValues(CapabilityIds.ICAP_HALFTONES) ?? [];
                    for (int i = 0; i < halftones.Length; i++)
                    {
                        string halftone = halftones[i];
                        _logger.LogInformation($"Halftone #{i} = {halftone}");
                        HalftoneDetails half_tone_details = new HalftoneDetails { HalftoneName = halftone };
                        // If selecting this halftone fails, the entry is still added, but its
                        // three support flags keep their default values instead of being probed.
                        if (SetScannerCapabilityStringValue(CapabilityIds.ICAP_HALFTONES, false, halftone))
                        {
                            half_tone_details.SupportsBrightness = IsCapabilitySupported(CapabilityIds.ICAP_BRIGHTNESS);
                            half_tone_details.SupportsContrast = IsCapabilitySupported(CapabilityIds.ICAP_CONTRAST);
                            half_tone_details.SupportsThreshold = IsCapabilitySupported(CapabilityIds.ICAP_THRESHOLD);
                        }
                        scanner_details.Halftones.Add(half_tone_details);
                    }
                }
            }
            else
            {
                _logger.LogInformation("Pixel type does not support halftones");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Clears the device alarm list when CAP_ALARMS is supported. It writes an array capability
    /// holding one zero-valued float entry for each alarm the source currently reports, so three
    /// reported alarms produce a three-entry array of zeros. An empty or null list sends nothing,
    /// and any exception is logged and swallowed.
    /// </summary>
    private void ResetScannerAlarms()
    {
        try
        {
            if (!IsCapabilitySupported(CapabilityIds.CAP_ALARMS))
            {
                _logger.LogInformation("Resetting Alarms is not supported");
            }
            else
            {
                float[] scannerAlarms = GetCapabilityValues(CapabilityIds.CAP_ALARMS) ?? [];
                if (scannerAlarms.Length > 0)
                {
                    _logger.LogInformation($"Resetting {scannerAlarms.Length} Alarms");
                    // 4120 = CAP_ALARMS
                    var array = new Drarivan.TwainProSdk.CapabilityContainerArray(4120);
                    foreach (float alarm in scannerAlarms)
                    {
                        var onevalue = new Drarivan.TwainProSdk.CapabilityContainerOneValueFloat(4120);
                        onevalue.Value = 0;
                        array.Values.Add(onevalue);
                    }
                    _twainDevice.SetCapability(array);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Returns true as soon as any bypass applies, checked in this order: the per-name driver fix,
    /// the debug prompt, the override flag, and CAP_DEVICEONLINE being unsupported. Only when none
    /// of these applies is the capability actually read. Any failure outside the retry loop ends in
    /// false.
    /// </summary>
    private bool IsDeviceOnline()
    {
        try
        {
            // Bypass Device Online Check
            // Known issue: i2400 EMC TWAIN driver often return FALSE, but scanner works fine.
            if (DoesCurrentScannerRequireDeviceOnlineFix(_scannerName))
            {
                return true;
            }

            // Scanner Debug Mode
            if (_debugEnabled && MessageBox.Show("Do you want to try testing capability CAP_DEVICEONLINE", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                _logger.LogInformation("Scanner Debug Mode - Skipped testing capability CAP_DEVICEONLINE");
                return true;
            }

            if (_scannerOverrides.SkipDeviceOnlineCheck)
            {
                _logger.LogInformation("Skipping device online check");
                return true;
            }

            if (!IsCapabilitySupported(CapabilityIds.CAP_DEVICEONLINE))
            {
                _logger.LogInformation("Capability CAP_DEVICEONLINE is not supported, skipping device online checks");
                return true;
            }

            // The value is read up to twice. For example, if the first read returns 0, the code
            // waits 200 ms and reads again; if that second read returns 1, the method returns
            // true. If both reads fail, the method returns false only after a final 200 ms wait.
            int ATTEMPTS = 2;
            for (int attempt = 1; attempt <= ATTEMPTS; attempt++)
            {
                try
                {
                    _logger.LogInformation($"Checking device is online attempt #{attempt}");
                    // Only an exact 1 counts as online; any other value triggers a wait and
                    // another attempt.
                    float value = GetCapabilityValue(CapabilityIds.CAP_DEVICEONLINE);
                    if (value == 1f)
                    {
                        return true;
                    }
                    else
                    {
                        Task.Delay(200).Wait();
                    }
                }
                catch (Exception ex)
                {
                    // An exception in one attempt is logged only at debug level, and the loop
                    // continues to the next attempt without the delay.
                    _logger.LogDebug("Error: " + ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Has no try/catch of its own, so capability errors propagate to the caller. Every path
    /// returns a ScannerInfo, and an unsupported or empty serial number gives an empty string
    /// rather than null.
    /// </summary>
    private ScannerInfo ReadScannerGlobals()
    {
        // SERIALNUMBER (Global).
        if (IsCapabilitySupported(CapabilityIds.CAP_SERIALNUMBER))
        {
            string serialnumber = GetCapabilityStringValue(CapabilityIds.CAP_SERIALNUMBER, string.Empty);
            if (!string.IsNullOrEmpty(serialnumber))
            {
                _logger.LogDebug("Setting scanner global SERIALNUMBER = " + serialnumber);
                return new ScannerInfo { SerialNumber = serialnumber };
            }
        }
        return new ScannerInfo { SerialNumber = string.Empty };
    }

    /// <summary>
    /// Records whether pixel_type is offered and, if it is, selects it so that the brightness,
    /// contrast and threshold probes reflect that mode. The scanner is left in the last supported
    /// type passed in. For non-bitone types SupportsThreshold is never written, so it keeps
    /// whatever value the object already had.
    /// </summary>
    private void ReadPixelTypeDetails(Drarivan.TwainProSdk.PixelType pixel_type, PixelTypeDetails pixel_type_details)
    {
        try
        {
            // Bitonal properties depend upon pixel type.

            _logger.LogInformation("Checking if pixel type is supported: " + GetPixelTypeName(pixel_type));
            pixel_type_details.IsSupported = IsCapabilityEnumValueSupported(CapabilityIds.ICAP_PIXELTYPE, (float)pixel_type);
            if (pixel_type_details.IsSupported)
            {
                SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELTYPE, false, (float)pixel_type, nameof(CapabilityIds.ICAP_PIXELTYPE));

                // Bit-depth reduction is written only when the source lists Threshold among its
                // values, so that a halftone reduction left over from an earlier probe does not
                // carry into this one.
                if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTHREDUCTION, (float)Drarivan.TwainProSdk.BitDepthReduction.Threshold))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTHREDUCTION, false, 0, nameof(CapabilityIds.ICAP_BITDEPTHREDUCTION));
                }

                _logger.LogInformation("Reading pixel type capabilities");
                pixel_type_details.SupportsBrightness = IsCapabilitySupported(CapabilityIds.ICAP_BRIGHTNESS);
                pixel_type_details.SupportsContrast = IsCapabilitySupported(CapabilityIds.ICAP_CONTRAST);
                if (pixel_type == Drarivan.TwainProSdk.PixelType.Bitone)
                {
                    // Threshold is dependant upon Bitonal Pixel Type
                    pixel_type_details.SupportsThreshold = IsCapabilitySupported(CapabilityIds.ICAP_THRESHOLD);
                }
            }
            else
            {
                _logger.LogInformation("Pixel type is not supported");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
        }
    }

    /// <summary>
    /// Builds scanner_details before the try block so the out parameter is assigned on every path.
    /// It returns true only after every probe has run. Offline devices, a failed OpenSession and
    /// exceptions all return false, with the partially filled details still handed back.
    /// </summary>
    public bool ReadScannerCapabilities(PriraTor.Configuration.Models.ScanProfileConfiguration scan_profile, out ScannerDetails scanner_details)
    {
        scanner_details = new ScannerDetails
        {
            ScannerName = _scannerName,
            IsOnline = false,
            SupportsHalftones = false,
            SupportsAutoColour = true,
            SupportsAutoGrayscale = true
        };
        try
        {
            //---------------------------------------------------------------------------
            // Setup Session
            //---------------------------------------------------------------------------

            SetDsmVersion(scan_profile, _scannerOverrides);
            // Once the session has been opened, the finally block closes it on every exit,
            // including the early return when the device is offline.
            if (OpenSession(out string _))
            {
                try
                {
                    // Pumps pending window messages before talking to the source, since the driver
                    // may show or need UI on the same thread.
                    Application.DoEvents();

                    //---------------------------------------------------------------------------
                    // IsDeviceOnline
                    //---------------------------------------------------------------------------

                    scanner_details.IsOnline = IsDeviceOnline();
                    if (!scanner_details.IsOnline)
                    {
                        _userNotificationService.LogWarningAndShowUser(string.Format(SCANNER_OFFLINE_TIPS, _scannerName));
                        return false;
                    }

                    //---------------------------------------------------------------------------
                    // Capabilities
                    //---------------------------------------------------------------------------

                    _logger.LogInformation("Negotiating ADF availability with scanner");
                    // has_feeder keeps the value the driver reported. The regex override below
                    // only changes scanner_details.HasFeeder, so the override test is not affected
                    // by its own write.
                    bool has_feeder = scanner_details.HasFeeder = ScannerHasAutomaticDocumentFeeder();

                    // Duplex defaults to false. It stays false when there is no feeder, and also
                    // when CAP_DUPLEX returns a value that matches none of the switch cases.
                    scanner_details.SupportsDuplex = false;

                    // The pattern is matched case-insensitively anywhere in the name, so both the
                    // Velneto and the Alaris names of the i600 series get the forced feeder.
                    if (has_feeder == false && _scannerName != null && Regex.IsMatch(_scannerName, "(Velneto|Alaris) Scanner: i600", RegexOptions.IgnoreCase))
                    {
                        // VELNETO ALARIS i600 series CAP_FEEDERSENABLED returns FALSE
                        // but the scanner has ADF
                        // As per 2.3.2 upgrade we revert to old
                        // "skip and assume ADF" behaviour.
                        _logger.LogInformation("Forcing ADF Setting for Velneto Alaris i600 series scanner)");
                        scanner_details.HasFeeder = true;
                    }

                    // Duplex is only negotiated when a feeder is present, including a feeder
                    // forced on by the name match above.
                    if (scanner_details.HasFeeder)
                    {
                        _logger.LogInformation("Negotiating Duplex availability with scanner");
                        if (IsCapabilitySupported(CapabilityIds.CAP_DUPLEX))
                        {
                            // The float capability value is truncated to int and then treated as a
                            // duplex constant. Both 1-pass and 2-pass duplex count as supported.
                            var supports_duplex = (Drarivan.TwainProSdk.CapabilityConstants)(int)GetCapabilityValue(CapabilityIds.CAP_DUPLEX);
                            switch (supports_duplex)
                            {
                                case Drarivan.TwainProSdk.CapabilityConstants.TWDX_NONE:
                                    _logger.LogInformation("Scanner does not support duplex");
                                    scanner_details.SupportsDuplex = false;
                                    break;
                                case Drarivan.TwainProSdk.CapabilityConstants.TWDX_1PASSDUPLEX:
                                    _logger.LogInformation("Scanner supports 1-pass duplex");
                                    scanner_details.SupportsDuplex = true;
                                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                                case Drarivan.TwainProSdk.CapabilityConstants.TWDX_2PASSDUPLEX:
#pragma warning restore CS0618 // Type or member is obsolete
                                    _logger.LogInformation("Scanner supports 2-pass duplex");
                                    scanner_details.SupportsDuplex = true;
                                    break;
                            }
                        }
                        else
                        {
                            _logger.LogInformation("Scanner does not support duplex");
                            scanner_details.SupportsDuplex = false;
                        }
                    }

                    if (_scannerOverrides.IsVelnetoISeries)
                    {
                        SetVelnetoScannerPaperSource(scan_profile);
                    }

                    // Bitonal capabilities
                    ReadPixelTypeDetails(Drarivan.TwainProSdk.PixelType.Bitone, scanner_details.BitonalDetails);
                    // Auto colour/grayscale are not found in TWAIN
                    if (scanner_details.BitonalDetails.IsSupported)
                    {
                        ReadHalftoneDetails(scanner_details);
                    }

                    // Grayscale Capabilities
                    ReadPixelTypeDetails(Drarivan.TwainProSdk.PixelType.Grayscale, scanner_details.GrayscaleDetails);

                    // Colour capabilities
                    ReadPixelTypeDetails(Drarivan.TwainProSdk.PixelType.Colors, scanner_details.ColourDetails);

                    // Transfer mechanism (Global).
                    _logger.LogInformation("Negotiating Memory Transfer capability with scanner");
                    // The result here is only logged. An unsupported memory transfer mode does not
                    // change the return value or any field.
                    if (!IsCapabilityEnumValueSupported(CapabilityIds.ICAP_XFERMECH, (float)Drarivan.TwainProSdk.TransferMode.Memory))
                    {
                        _logger.LogInformation("Scanner does not support memory transfer mode (TWSX_MEMORY)");
                    }

                    // Writes the brightness, contrast, threshold and halftone flags into
                    // scan_profile for the profile's colour mode. Its return value does not affect
                    // the true returned below.
                    ReadScannerBTCCapabilities(scan_profile, scan_profile.UseColour);

                    return true;
                }
                finally
                {
                    CloseSession();
                }
            }
            else
            {
                _userNotificationService.LogWarningAndShowUser(string.Format(SCANNER_OFFLINE_TIPS, _scannerName));
                return false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Works out which of brightness, threshold, contrast and halftones the scanner offers for
    /// colour_mode, and writes the four answers to scan_profile. When the override flag is set, a
    /// fixed per-mode table is used and nothing is probed. Otherwise the relevant pixel types are
    /// selected one by one and each flag is ORed across them. An exception logs, returns false and
    /// leaves the profile flags unchanged, because they are only written at the end.
    /// </summary>
    private bool ReadScannerBTCCapabilities(PriraTor.Configuration.Models.ScanProfileConfiguration scan_profile, PriraTor.Configuration.Models.ScanColourModes colour_mode)
    {
        try
        {
            // HalfTones have been handled separately
            // Negotiate Brightness
            bool brightnessCap = false;
            bool contrastCap = false;
            bool thresholdCap = false;
            bool halftoneCap = false;
            if (_scannerOverrides.IsFujitsuFiSeries)
            {
                _logger.LogInformation("Detected Fujistu Scanner. Enabling/Disabling Brightness/Threshold/Contrast based on what the Fujitsu TWAIN panel would normally do");
                switch (colour_mode)
                {
                    case PriraTor.Configuration.Models.ScanColourModes.Bitonal:
                        // Fujitsu TWAIN Panel has different options for different ICAP_PIXEL Types.
                        brightnessCap = false;
                        // In bitonal mode threshold is enabled only when the profile does not use
                        // the scanner's dynamic threshold. Contrast keeps its initial false.
                        thresholdCap = !scan_profile.UseScannerDynamicThreshold;
                        halftoneCap = true;
                        break;

                    case PriraTor.Configuration.Models.ScanColourModes.Grayscale:
                        brightnessCap = true;
                        thresholdCap = false;
                        contrastCap = false;
                        break;

                    case PriraTor.Configuration.Models.ScanColourModes.Colour:
                    case PriraTor.Configuration.Models.ScanColourModes.AutoDetect:
                        brightnessCap = true;
                        contrastCap = true;
                        thresholdCap = false;
                        break;

                    case PriraTor.Configuration.Models.ScanColourModes.AutoDetectBitonal:
                    case PriraTor.Configuration.Models.ScanColourModes.AutoDetectGrayscale:
                        brightnessCap = true;
                        contrastCap = true;
                        thresholdCap = true;

                        break;
                }
            }
            else
            {
                // i600 does support halftones but not in this mode.
                _logger.LogDebug("Implement HalfTones for scanner other than Velneto Alaris");

                _logger.LogInformation("Negotiating Brightness, Threshold, Contrast and HalfTones availability in current colour mode");

                // An explicit mode visits only its own type; for example, Grayscale runs only the
                // grayscale pass. The three auto-detect modes visit all three types, so a flag
                // becomes true if any one of them reports support.
                foreach (var color_mode in new[] { PriraTor.Configuration.Models.ScanColourModes.Bitonal, PriraTor.Configuration.Models.ScanColourModes.Grayscale, PriraTor.Configuration.Models.ScanColourModes.Colour })
                {
                    if (colour_mode == PriraTor.Configuration.Models.ScanColourModes.AutoDetect ||
                        colour_mode == PriraTor.Configuration.Models.ScanColourModes.AutoDetectBitonal ||
                        colour_mode == PriraTor.Configuration.Models.ScanColourModes.AutoDetectGrayscale ||
                        colour_mode == color_mode)
                    {
                        // The pixel type must be set before each probe, because support for
                        // brightness, contrast and threshold is reported per pixel type.
                        SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELTYPE, true, (float)color_mode, nameof(CapabilityIds.ICAP_PIXELTYPE));

                        if (color_mode == PriraTor.Configuration.Models.ScanColourModes.Bitonal)
                        {
                            if (_scannerOverrides.IsVelnetoISeries)
                            {
                                halftoneCap = SetHalftones((Drarivan.TwainProSdk.PixelType)color_mode, scan_profile.HalfTones);
                            }
                            // thresholdCap only appears for BW, and we know for other MFP's Half Toning 
                            // fails if some other MFP does this we may need other hidden registry switches
                            if (CurrentScannerMightSupportThreshold(_scannerName))
                            {
                                // |= keeps a true value from an earlier pass. Threshold is only
                                // probed in the bitonal pass, and only for scanners allowed by the
                                // name check.
                                thresholdCap |= IsCapabilitySupported(CapabilityIds.ICAP_THRESHOLD);
                            }
                        }
                        brightnessCap |= IsCapabilitySupported(CapabilityIds.ICAP_BRIGHTNESS);
                        // Contrast is not always available for Bitone
                        if (color_mode != PriraTor.Configuration.Models.ScanColourModes.Bitonal
                            || (color_mode == PriraTor.Configuration.Models.ScanColourModes.Bitonal
                                && CurrentScannerMightSupportContrast(_scannerName)))
                        {
                            contrastCap |= IsCapabilitySupported(CapabilityIds.ICAP_CONTRAST);
                        }
                    }
                }
            }
            // These writes change the caller's profile object, which is the only way the results
            // leave this method.
            scan_profile.ScannerHasBrightness = brightnessCap;
            scan_profile.ScannerHasContrast = contrastCap;
            scan_profile.ScannerHasThreshold = thresholdCap;
            scan_profile.ScannerHasHalfTones = halftoneCap;
            ReportBTCSettingsEnabledDisabled(scan_profile);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Logs one enabled or disabled line for each of the four flags just written. It only reads the
    /// profile, and any exception is logged and swallowed.
    /// </summary>
    private void ReportBTCSettingsEnabledDisabled(PriraTor.Configuration.Models.ScanProfileConfiguration scan_profile)
    {
        try
        {
            if (scan_profile.ScannerHasBrightness)
            {
                _logger.LogInformation("Scanner Brightness setting is enabled");
            }
            else
            {
                _logger.LogInformation("Scanner Brightness setting has been disabled");
            }

            if (scan_profile.ScannerHasThreshold)
            {
                _logger.LogInformation("Scanner Threshold setting is enabled");
            }
            else
            {
                _logger.LogInformation("Scanner Threshold setting has been disabled");
            }

            if (scan_profile.ScannerHasContrast)
            {
                _logger.LogInformation("Scanner Contrast setting is enabled");
            }
            else
            {
                _logger.LogInformation("Scanner Contrast setting has been disabled");
            }

            if (scan_profile.ScannerHasHalfTones)
            {
                _logger.LogInformation("Scanner HalfTones setting is enabled");
            }
            else
            {
                _logger.LogInformation("Scanner HalfTones setting has been disabled");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
