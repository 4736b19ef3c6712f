/*
 * Applies a scan profile to an open TWAIN device and reads back the default source name.
 * SetPixelTypeDependentCapabilities writes the pixel type first and then the settings whose
 * allowed values depend on it: bit depth, resolution, negation, bit depth reduction, halftones,
 * threshold, compression, brightness, contrast, dropout, noise filter and model-specific options.
 * SetScannerDoubleFeedDetection turns the profile's detection flags into CAP_DOUBLEFEEDDETECTION
 * values, then sets sensitivity and length. Most steps check device support before writing and log
 * a message when it is missing, so one unsupported option does not stop the rest.
 * GetDefaultScannerName opens the data source manager itself and returns the first listed source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Drarivan.TwainProSdk;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Twain
{
    public partial class TwainScanner : IScanner, IDisposable
    {
        // Set the scanner capabilites that change when we change the pixel type. eg. 1 bit black and white and 8 bit greyscale
        private bool SetPixelTypeDependentCapabilities(ScanProfileConfiguration scan_profile, IScanContext scan_context, PixelType pixel_type)
        {
            // The steps run in sequence with no rollback. If an exception is thrown partway, the
            // settings already written stay written, the later ones are skipped, and the caller
            // only sees false.
            try
            {
                // Colour
                if (SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELTYPE, true, (float)pixel_type, "ICAP_PIXELTYPE"))
                    if ((int)GetCapabilityValue(CapabilityIds.ICAP_PIXELTYPE) != (int)pixel_type)
                        _userNotificationService.LogWarningSevereAndShowUser("Failed to verify colour after setting colour to " + ColorNameFromIndex(pixel_type) + ".", "");

                // This runs after ICAP_PIXELTYPE has been written. A failed colour check only
                // raises a warning and does not stop the sequence, so bit depth and every later
                // step are still applied.
                SetScannerBitDepth(pixel_type);

                // Resolution
                var resolution_not_supported = false;
                // Both axes start at 0. If one axis fails to set but the other reads back wrong,
                // the warning shows 0 for the failed axis. For example, with a density of 300, X
                // reading back 200 and Y failing to set, the message says "200 by 0 dpi".
                float new_resolution_x = 0;
                float new_resolution_y = 0;
                // The value is read back after the write and compared exactly against the density
                // as a float. A driver that rounds 300 to 290 makes the values differ, which
                // raises the warning; scanning still goes on.
                if (SetScannerCapabilityValue(CapabilityIds.ICAP_XRESOLUTION, true, Convert.ToSingle(scan_profile.Density), "ICAP_XRESOLUTION"))
                {
                    new_resolution_x = GetCapabilityValue(CapabilityIds.ICAP_XRESOLUTION);
                    if (new_resolution_x != Convert.ToSingle(scan_profile.Density))
                        resolution_not_supported = true;
                }
                if (SetScannerCapabilityValue(CapabilityIds.ICAP_YRESOLUTION, true, Convert.ToSingle(scan_profile.Density), "ICAP_YRESOLUTION"))
                {
                    new_resolution_y = GetCapabilityValue(CapabilityIds.ICAP_YRESOLUTION);
                    if (new_resolution_y != Convert.ToSingle(scan_profile.Density))
                        resolution_not_supported = true;
                }
                // One warning covers both axes and shows the values read back, not the requested
                // density.
                if (resolution_not_supported)
                    _userNotificationService.LogWarningSevereAndShowUser($"Resolution setting of {scan_profile.Density.ToString()} dpi is not supported by this scanner.\r\nResolution is currently set to {new_resolution_x} by {new_resolution_y} dpi.", "");

                // Negate image
                if (pixel_type == PixelType.BlackWhite && IsCapabilitySupported(CapabilityIds.ICAP_PIXELFLAVORCODES))
                {
                    // PIXELFLAVORCODES is written with 0 only for scanners that pass this name
                    // check. Its default value is read on the next line either way.
                    if (DoesCurrentScannerSupportPixelFlavourCodes(_scannerName))
                        SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELFLAVORCODES, true, 0, "ICAP_PIXELFLAVORCODES"); // Not really sure exactly what this does
                    var pixel_flavour_default = GetCapabilityDefaultValue(CapabilityIds.ICAP_PIXELFLAVORCODES);
                    if (scan_profile.UseScannerNegateImage)
                    {
                        // The device default for PIXELFLAVORCODES decides how ICAP_PIXELFLAVOR is
                        // mapped. With a default of 0, negate writes 1 and normal writes 0. With
                        // any other default the mapping is swapped: negate writes 0 and normal
                        // writes 1.
                        if (pixel_flavour_default == 0)
                        {
                            _logger.LogInformation("Setting scanner to negate image mode");
                            SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELFLAVOR, true, 1, "ICAP_PIXELFLAVOR"); // 0 = Normally image mode, 1 = negative image mode
                        }
                        else
                        {
                            _logger.LogInformation("Scanner sppears to already be in negate image mode, retaining this setting");
                            SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELFLAVOR, true, 0, "ICAP_PIXELFLAVOR");
                        }
                    }
                    else
                    {
                        if (pixel_flavour_default == 0)
                        {
                            _logger.LogInformation("Setting scanner to normal image mode");
                            SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELFLAVOR, true, 0, "ICAP_PIXELFLAVOR"); // 0 = Normally image mode, 1 = negative image mode
                        }
                        else
                        {
                            _logger.LogInformation("Scanner sppears to already be in normal image mode, retaining this setting");
                            SetScannerCapabilityValue(CapabilityIds.ICAP_PIXELFLAVOR, true, 1, "ICAP_PIXELFLAVOR");
                        }
                    }
                }

                // Halftones
                if (pixel_type == PixelType.BlackWhite)
                {
                    // A null, empty or "(NONE)" halftone, in any letter case, means no halftone.
                    // Only in that case does the profile's dynamic threshold flag choose between
                    // dynamic and static bit depth reduction.
                    if (string.IsNullOrEmpty(scan_profile.HalfTones) ||
                        string.Equals(scan_profile.HalfTones, "(NONE)", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // User has selected no halftone.
                        if (scan_profile.UseScannerDynamicThreshold)
                        {
                            // User wants Dynamic Threshold
                            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTHREDUCTION, TWBR_DYNAMICTHRESHOLD))
                            {
                                SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTHREDUCTION, false, TWBR_DYNAMICTHRESHOLD, "ICAP_BITDEPTHREDUCTION");
                                // Drivers whose name contains "PaperStream IP" also get a vendor
                                // capability written. This happens whether or not the preceding
                                // ICAP_BITDEPTHREDUCTION write reported success.
                                if (_scannerName.Contains("PaperStream IP", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // From Fujitsu support site
                                    SetScannerCapabilityValue(33026, true, 2, "PAPERSTREAM_DYNAMICTHRESHOLDMODE");
                                }
                            }
                            else
                            {
                                _logger.LogInformation("Scanner does not support ICAP_BITDEPTHREDUCTION option TWBR_DYNAMICTHRESHOLD");
                            }
                        }
                        else
                        {
                            // User wants static threshold
                            if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTHREDUCTION, (float)TwainBitDepthReduction.TWBR_THRESHOLD))
                            {
                                SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTHREDUCTION, false, (float)TwainBitDepthReduction.TWBR_THRESHOLD, "ICAP_BITDEPTHREDUCTION");
                            }
                            else
                            {
                                _logger.LogInformation("Scanner does not support ICAP_BITDEPTHREDUCTION option TWBR_THRESHOLD");
                            }
                        }
                    }
                    else
                    {
                        // User has selected a halftone
                        if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_BITDEPTHREDUCTION, (float)TwainBitDepthReduction.TWBR_HALFTONE))
                        {
                            SetScannerCapabilityValue(CapabilityIds.ICAP_BITDEPTHREDUCTION, false, (float)TwainBitDepthReduction.TWBR_HALFTONE, "ICAP_BITDEPTHREDUCTION");
                        }
                        else
                        {
                            _logger.LogInformation("Scanner does not support ICAP_BITDEPTHREDUCTION option TWBR_HALFTONE");
                        }
                    }
                }
                
                // In debug mode a modal Yes/No box blocks this thread. Answering No skips
                // SetHalftones completely. Without debug mode, SetHalftones always runs for black
                // and white.
                if (pixel_type == PixelType.BlackWhite)
                {
                    if (_debugEnabled)
                    {
                        if (MessageBox.Show("Do you want to try setting capability ICAP_HALFTONES", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            SetHalftones(pixel_type, scan_profile.HalfTones);
                    }
                    else
                        SetHalftones(pixel_type, scan_profile.HalfTones);
                }

                // Read any scanner support for brightness, threshold, contrast or filter
                ReadScannerBTCCapabilities(scan_profile, (PriraTor.Configuration.Models.ScanColourModes)pixel_type);

                // A threshold of 0 leaves the scanner's own value in place. The profile must also
                // report that the scanner has a threshold, so pure greyscale or colour scans never
                // touch ICAP_THRESHOLD.
                if (pixel_type == PixelType.BlackWhite && scan_profile.Threshold != 0)
                {
                    if (scan_profile.ScannerHasThreshold)
                        SetCapabilityRangeValue(CapabilityIds.ICAP_THRESHOLD, scan_profile.Threshold, 255, 0, 255, "ICAP_THRESHOLD");
                }

                // Compression
                if (_twainDevice.TransferMode == TransferMode.File)
                {
                    // Compression is only negotiated in file transfer mode. In other transfer
                    // modes ICAP_COMPRESSION and ICAP_JPEGQUALITY are left untouched.
                    if (IsCapabilitySupported(CapabilityIds.ICAP_COMPRESSION))
                    {
                        var jpeg_quality = scan_profile.ScannerJpegQualityFactor;
                        AdvancedCapabilityCompression compression = AdvancedCapabilityCompression.None;
                        if (scan_profile.EnableJpegTransferScanMode)
                        {
                            // JPEG is chosen only for greyscale or colour when the profile enables
                            // JPEG transfer. Black and white always stays at None.
                            compression = pixel_type != PixelType.BlackWhite ? AdvancedCapabilityCompression.TWCP_JPEG : AdvancedCapabilityCompression.None;
                        }

                        // Check if we supoort lossless compression for tif or png
                        if (scan_context.UseLosslessCompression && compression == AdvancedCapabilityCompression.TWCP_JPEG)
                        {
                            // A job that asks for lossless compression overrides the JPEG choice.
                            // For example, a greyscale job with JPEG transfer and lossless enabled
                            // ends up at None.
                            _logger.LogWarning("Job has lossless compression enabled. Disabling scanner compression");
                            compression = AdvancedCapabilityCompression.None;
                        }

                        // Even None is checked against the enumerated values. A driver that does
                        // not list the chosen value keeps whatever compression it already had.
                        if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_COMPRESSION, (float)compression))
                        {
                            SetScannerCapabilityValue(CapabilityIds.ICAP_COMPRESSION, true, (float)compression, "ICAP_COMPRESSION");

                            // Apply jpeg quality factor
                            if (compression == AdvancedCapabilityCompression.TWCP_JPEG)
                            {
                                // The quality factor is written only when JPEG was actually chosen
                                // and the device supports ICAP_JPEGQUALITY.
                                if (IsCapabilitySupported(CapabilityIds.ICAP_JPEGQUALITY))
                                    SetCapabilityRangeValue(CapabilityIds.ICAP_JPEGQUALITY, jpeg_quality, 100, 0, 100, "ICAP_JPEGQUALITY");
                            }
                        }
                    }
                }

                // Velneto I Series Scanners
                if (_scannerOverrides.IsVelnetoISeries)
                {
                    // Velneto colour brightness applies to greyscale and colour images; colour
                    // balance applies only to RGB.
                    if (pixel_type != PixelType.BlackWhite)
                        SetVelnetoColourBrightnessMode(scan_profile);

                    // Colour balance is set only for RGB, while colour brightness also covers
                    // greyscale.
                    if (pixel_type == PixelType.Rgb)
                        SetVelnetoColourBalanceMode(scan_profile);
                }

                // Brightness
                if (scan_profile.Brightness != 0 && scan_profile.ScannerHasBrightness)
                {
                    // Auto brightness is switched off only when the device supports it. The manual
                    // value is written in either case. A brightness of 0 skips both steps.
                    if (IsCapabilitySupported(CapabilityIds.ICAP_AUTOBRIGHT))
                        SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOBRIGHT, false, 0, "ICAP_AUTOBRIGHT");  // Disable auto brightness
                    SetCapabilityRangeValue(CapabilityIds.ICAP_BRIGHTNESS, scan_profile.Brightness, 255, -1000, 1000, "ICAP_BRIGHTNESS");
                }

                // Contrast
                if (scan_profile.Contrast != 0 && scan_profile.ScannerHasContrast)
                    SetCapabilityRangeValue(CapabilityIds.ICAP_CONTRAST, scan_profile.Contrast, 255, -1000, 1000, "ICAP_CONTRAST");

                // Apply the dropout colour
                if (!string.Equals(scan_profile.Dropout, "(None)", StringComparison.CurrentCultureIgnoreCase))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_FILTER, true, 3, "ICAP_FILTER");   // Always do this first to ensure the first call does not fail
                    SetScannerCapabilityValue(CapabilityIds.ICAP_FILTER, true, (float)GetDropOutColour(scan_profile.Dropout), "ICAP_FILTER");
                }
                else
                {
                    // When dropout is "(None)", Fujitsu fi-series devices get a different
                    // ICAP_FILTER value from every other scanner.
                    if (_scannerOverrides.IsFujitsuFiSeries)
                        SetScannerCapabilityValue(CapabilityIds.ICAP_FILTER, true, 4, "ICAP_FILTER");
                    else
                        SetScannerCapabilityValue(CapabilityIds.ICAP_FILTER, true, 3, "ICAP_FILTER");
                }

                // Noise Filter
                if (IsCapabilitySupported(CapabilityIds.ICAP_NOISEFILTER))
                {
                    // The profile's noise filter value is cast straight to float and checked
                    // against the device's enumerated values. An unsupported value only produces a
                    // warning, and the device keeps its current filter.
                    var filter_type = scan_profile.NoiseFilter;
                    if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_NOISEFILTER, (float)filter_type))
                    {
                        _logger.LogInformation("Setting capability ICAP_NOISEFILTER = " + GetNoiseFilterName(filter_type));
                        SetScannerCapabilityValue(CapabilityIds.ICAP_NOISEFILTER, false, (float)filter_type, "ICAP_NOISEFILTER");
                    }
                    else
                        _logger.LogWarning("Capability ICAP_NOISEFILTER does not support value: " + GetNoiseFilterName(filter_type));
                }
                else
                    _logger.LogInformation("Capability ICAP_NOISEFILTER is not supported");

                // Canon DR-X10C/7080C/9080C dynamic thresholding
                if (pixel_type == PixelType.BlackWhite && _scannerOverrides.IsCanonDrSeries)
                    SetCanonScannerDynamicThresholding(scan_profile.UseScannerDynamicThreshold);

                // True means only that no exception escaped. Capability writes that failed or were
                // skipped above were only logged.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged here and turned into false; it is
                // not rethrown.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        // Set the scanner to double feed or overlap detection or disable feature
        private void SetScannerDoubleFeedDetection(ScanProfileConfiguration scan_profile)
        {
            try
            {
                // This list holds only the detection methods that the profile's flag bits request
                // and the device also lists as supported. Its contents decide both the write form
                // below and whether the length value is set.
                var double_feed_detection_types = new List<DoubleFeedDetectionTypes>();
                if (IsCapabilitySupported(CapabilityIds.CAP_DOUBLEFEEDDETECTION))
                {
                    // Ultrasonic
                    if (((int)scan_profile.DoubleFeedDetectionType & (int)DoubleFeedDetectionTypes.Ultrasonic) == (int)DoubleFeedDetectionTypes.Ultrasonic)
                    {
                        // The support check uses the literal value 1, while the value stored in
                        // the list is the DoubleFeedDetectionTypes member cast later.
                        if (IsCapabilityEnumValueSupported(CapabilityIds.CAP_DOUBLEFEEDDETECTION, 1))
                        {
                            _logger.LogInformation("Adding item TWDF_ULTRASONIC to capability CAP_DOUBLEFEEDDETECTION");
                            double_feed_detection_types.Add(DoubleFeedDetectionTypes.Ultrasonic);
                        }
                        else
                            _logger.LogWarning("Scanner capability CAP_DOUBLEFEEDDETECTION does not support TWDF_ULTRASONIC");
                    }

                    // Length
                    if (((int)scan_profile.DoubleFeedDetectionType & (int)DoubleFeedDetectionTypes.PaperLength) == (int)DoubleFeedDetectionTypes.PaperLength)
                    {
                        if (IsCapabilityEnumValueSupported(CapabilityIds.CAP_DOUBLEFEEDDETECTION, 2))
                        {
                            _logger.LogInformation("Adding item TWDF_BYLENGTH to capability CAP_DOUBLEFEEDDETECTION");
                            double_feed_detection_types.Add(DoubleFeedDetectionTypes.PaperLength);
                        }
                        else
                            _logger.LogWarning("Scanner capability CAP_DOUBLEFEEDDETECTION does not support TWDF_BYLENGTH");
                    }

                    // Try to enable or disable only  if first item
                    if (double_feed_detection_types.Count == 1)
                    {
                        // Exactly one entry is written as a single value. Zero entries or two
                        // entries take the array branch, so an empty list sends an array with no
                        // values. For example, a profile requesting both methods, both supported,
                        // sends a two-item array.
                        SetScannerCapabilityValue(CapabilityIds.CAP_DOUBLEFEEDDETECTION, false, (float)double_feed_detection_types.First(), "CAP_DOUBLEFEEDDETECTION");
                    }
                    else
                    {
                        // Create an array of capability
                        var capArray = new CapabilityContainerArray(CapabilityIds.CAP_DOUBLEFEEDDETECTION);
                        foreach (var item in double_feed_detection_types)
                        {
                            // Each method is wrapped in its own one-value float container before
                            // being added to the array, and the whole array is set in one call.
                            var containerOneValueInt = new CapabilityContainerOneValueFloat(CapabilityIds.CAP_DOUBLEFEEDDETECTION);
                            containerOneValueInt.Value = (float)item;
                            capArray.Values.Add(containerOneValueInt);
                        }
                        // Apply the list of capabilities
                        _twainDevice.SetCapability(capArray);
                    }

                    // Sensitivity
                    if (IsCapabilitySupported(CapabilityIds.CAP_DOUBLEFEEDDETECTIONSENSITIVITY))
                    {
                        // A sensitivity outside Low, Medium and High matches no case, so nothing
                        // is written and the device keeps its current sensitivity.
                        switch (scan_profile.DoubleFeedDetectionSensitivity)
                        {
                            case DoubleFeedDetectionSensitivities.Low:
                                SetScannerCapabilityValue(CapabilityIds.CAP_DOUBLEFEEDDETECTIONSENSITIVITY, true, (float)TwainDoubleFeedDetectionSensitivity.TWDS_LOW, "CAP_DOUBLEFEEDDETECTIONSENSITIVITY");
                                break;

                            case DoubleFeedDetectionSensitivities.Medium:
                                SetScannerCapabilityValue(CapabilityIds.CAP_DOUBLEFEEDDETECTIONSENSITIVITY, true, (float)TwainDoubleFeedDetectionSensitivity.TWDS_MEDIUM, "CAP_DOUBLEFEEDDETECTIONSENSITIVITY");
                                break;

                            case DoubleFeedDetectionSensitivities.High:
                                SetScannerCapabilityValue(CapabilityIds.CAP_DOUBLEFEEDDETECTIONSENSITIVITY, true, (float)TwainDoubleFeedDetectionSensitivity.TWDS_HIGH, "CAP_DOUBLEFEEDDETECTIONSENSITIVITY");
                                break;
                        }
                    }
                    else
                        _logger.LogInformation("Scanner does not suppport capability CAP_DOUBLEFEEDDETECTIONSENSITIVITY");

                    // Length double feed value
                    if (double_feed_detection_types.Contains(DoubleFeedDetectionTypes.PaperLength))
                    {
                        // The length is written only when paper-length detection made it into the
                        // list, meaning it was both requested and supported. The profile's length
                        // is converted to float unchanged.
                        if (IsCapabilitySupported(CapabilityIds.CAP_DOUBLEFEEDDETECTIONLENGTH))
                            SetScannerCapabilityValue(CapabilityIds.CAP_DOUBLEFEEDDETECTIONLENGTH, true, Convert.ToSingle(scan_profile.DoubleFeedDetectionLength), "CAP_DOUBLEFEEDDETECTIONLENGTH");
                        else
                            _logger.LogInformation("Scanner does not suppport capability CAP_DOUBLEFEEDDETECTIONLENGTH");
                    }
                }
                else
                    _logger.LogInformation("Scanner does not suppport capability CAP_DOUBLEFEEDDETECTION");
            }
            catch (TwainException ex)
            {
                // TWAIN exceptions go to the exception logger and everything else goes to the
                // general logger. Nothing is rethrown and the method returns void, so the caller
                // gets no signal that detection setup failed.
                _exceptionLogger.Log(ex);
            }
            catch (TwainProException ex)
            {
                _exceptionLogger.Log(ex);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        // Get name of default twain scanner or an empty string if there is an error or no scanners
        public string GetDefaultScannerName()
        {
            try
            {
                // Open DSM
                SetDsmVersion(null, new TwainScannerOverrides(_logger));
                // The data source manager must be open before the sources can be listed. This
                // method opens it itself, after setting the DSM version with fresh default
                // overrides.
                _twainDevice.OpenDataSourceManager();
                // The collection is disposed as soon as the first name has been read.
                using (var dataSources = new DataSourceCollection(_twainDevice))
                {
                    if (dataSources.Count > 0)
                    {
                        // "Default" here means the first entry in the enumeration order, not a
                        // system-selected default source.
                        return dataSources[0];
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            // This is reached both when no sources exist and after any exception, so an empty
            // string cannot tell those two cases apart.
            return string.Empty;
        }
    }
}
