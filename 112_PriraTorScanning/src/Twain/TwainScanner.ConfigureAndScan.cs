using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using Drarivan.ISISXpressSdk;
using Drarivan.TwainProSdk;

using NodaTime;

using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using HolePunchRemovalMode = PriraTor.Configuration.Models.PunchHoleRemovalModes;

namespace PriraTor.Scanning.Twain;

public partial class TwainScanner : IScanner, IDisposable
{
    internal bool ConfigureBasicScanSettings(IScanContext scan_context, ScanProfileConfiguration scan_profile,
        bool scanned_side_one, out bool user_cancelled)
    {
        // The cancel flag is set false first, so it is only true when a prompt returned early
        // after Cancel.
        user_cancelled = false;

        try
        {
            _logger.LogInformation("Started ConfigureBasicScanSettings");

            // When the profile does not use TWAIN settings, the driver's own UI is shown and only
            // image size and border detection are set.
            if (scan_profile.UseTwainSettings)
            {
                _twainDevice.ShowUserInterface = false;
                ResetScannerAlarms();

                if (IsCapabilitySupported(CapabilityIds.CAP_INDICATORS))
                {
                    _logger.LogDebug("Scanner supports capability CAP_INDICATORS");

                    // Velneto i-series scanners other than the i200 have their indicators turned
                    // off, and the flag records that they were changed.
                    if (_scannerOverrides.IsVelnetoISeries && !_scannerOverrides.IsVelnetoI200Series)
                    {
                        // While Velneto Scanner is scanning behind the scenes we will suppress the Leds
                        SetScannerCapabilityValue(CapabilityIds.CAP_INDICATORS, false, 1F, "CAP_INDICATORS");
                        _capIndicatorsEnabled = true;
                    }
                }

                bool is_using_multistream;

                // Setup Scanning - Selecting either the Automatic Document Feeder or Using the Glass of the Scanner
                if (scan_profile.UseADF || scan_profile.AutoSenseMedium)
                {
                    _logger.LogInformation("Setting ADF on the scanner");

                    if (ScannerHasAutomaticDocumentFeeder())
                    {
                        SetScannerCapabilityValue(CapabilityIds.CAP_FEEDERENABLED, true, 1F, "CAP_FEEDERENABLED");

                        if (scan_profile.UseDuplex)
                        {
                            // Duplex is enabled with a value that depends on whether the scanner
                            // uses manual duplex. Without duplex in the profile, the same value as
                            // manual duplex is sent.
                            SetScannerCapabilityValue(CapabilityIds.CAP_DUPLEXENABLED, true,
                                scan_profile.ScannerHasManualDuplex ? 0F : 1F, "CAP_DUPLEXENABLED");
                        }
                        else
                        {
                            SetScannerCapabilityValue(CapabilityIds.CAP_DUPLEXENABLED, true, 0F, "CAP_DUPLEXENABLED");
                        }

                        if (!_scannerOverrides.IsVelnetoISeries)
                        {
                            //Handle Flat Bed Auto Feed
                            if (IsCapabilityEnumValueSupported(CapabilityIds.CAP_AUTOFEED, 1F))
                            {
                                SetScannerCapabilityValue(CapabilityIds.CAP_AUTOFEED, true, 1F, "CAP_AUTOFEED");
                            }
                        }

                        bool auto_feed_capability_set = false;

                        // If auto sense medium is set, the feeder-loaded check and the user
                        // prompts below are skipped.
                        if (scan_profile.AutoSenseMedium)
                        {
                            if (IsCapabilitySupported(CapabilityIds.CAP_AUTOMATICSENSEMEDIUM))
                            {
                                SetScannerCapabilityValue(CapabilityIds.CAP_AUTOMATICSENSEMEDIUM, true, 1F,
                                    "CAP_AUTOMATICSENSEMEDIUM");
                                auto_feed_capability_set = true;
                            }
                            else
                            {
                                _logger.LogWarning("CAP_AUTOMATICSENSEMEDIUM is not supported");
                                auto_feed_capability_set = false;
                            }
                        }

                        // Without auto sense, the feeder-loaded state decides whether the user is
                        // prompted to load pages.
                        if (!auto_feed_capability_set)
                        {
                            // If we are not using Auto to sense Auto Feed or not successful in using it, we need to know if the Feeder is loaded
                            float capability_auto_feeder_value;

                            if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERLOADED))
                            {
                                capability_auto_feeder_value =
                                    GetCapabilityValue(CapabilityIds.CAP_FEEDERLOADED, 0);
                                _logger.LogDebug($"CAP_FEEDERLOADED = {capability_auto_feeder_value}");

                                // This model is always treated as loaded, whatever the capability
                                // reports.
                                if (_scannerName.Contains("HP Scanjet 9000 TWAIN", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Always set to Loaded
                                    // The CAP_FEEDERLOADED reports 0 even when the Feeder is loaded - HP Scanjet 9000
                                    capability_auto_feeder_value = 1F;
                                }
                            }
                            else
                            {
                                _logger.LogDebug("CAP_FEEDERLOADED is not supported");
                                capability_auto_feeder_value = 0;
                            }

                            // A reported value of 0, or no support for the capability, sends the
                            // flow to the load prompts.
                            if (capability_auto_feeder_value == 0)
                            {
                                //Must be Flatbed - What do we do
                                const string hold_up_flat_bed_duplex_msg = "Load pages with {0} page first, then press OK to continue.";
                                string message;

                                // With manual duplex, the prompt asks for the back pages once side
                                // one has been scanned, and for the front pages otherwise.
                                if (scan_profile.ScannerHasManualDuplex && scan_profile.UseManualDuplex)
                                {
                                    message = string.Format(hold_up_flat_bed_duplex_msg, scanned_side_one ? "Back" : "Front");
                                    if (MessageBox.Show(message, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.None) == DialogResult.Cancel)
                                    {
                                        user_cancelled = true;
                                        // Returning false with the cancel flag set tells the
                                        // caller the user backed out, as opposed to a
                                        // configuration error.
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Single Sided
                                    const string single_sided_msg = "Please load your pages into the ADF, and then press OK to continue.";

                                    // The loaded state is read again, so the prompt below is
                                    // skipped if the user loaded the feeder in the meantime.
                                    if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERLOADED))
                                    {
                                        capability_auto_feeder_value = GetCapabilityValue(CapabilityIds.CAP_FEEDERLOADED, 0);
                                        _logger.LogDebug($"CAP_FEEDERLOADED = {capability_auto_feeder_value}");
                                    }
                                    else
                                    {
                                        _logger.LogDebug("CAP_FEEDERLOADED is not supported");
                                        capability_auto_feeder_value = 0;
                                    }

                                    // The prompt appears when the feeder is not reported loaded,
                                    // except for the scanner named in this comparison. The format
                                    // call leaves the message unchanged, because it has no
                                    // placeholder.
                                    if (capability_auto_feeder_value != 1F &&
                                        !string.Equals(_scannerName, " VRS ", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        message = string.Format(single_sided_msg, scanned_side_one ? "Back" : "Front");
                                        if (MessageBox.Show(message, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.None) == DialogResult.Cancel)
                                        {
                                            user_cancelled = true;
                                            return false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //Must be ADF
                                if (scan_profile.ScannerHasManualDuplex && scan_profile.UseManualDuplex)
                                {
                                    // Reload Message

                                    var message = $"{(scanned_side_one ? "Turn document over, reload" : "Load pages Front First")} into the ADF, then press OK to continue";

                                    if (MessageBox.Show(message, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.None) == DialogResult.Cancel)
                                    {
                                        user_cancelled = true;
                                        return false;
                                    }
                                }

                                // else no action required as document should already be loaded
                            }
                        }

                        // Multi-stream is in use only on the feeder path, and it changes the width
                        // offset worked out for the image frame.
                        is_using_multistream = true;

                        //Some scanners do not have this capability
                        if (!_scannerOverrides.IsCanonDrSeries && !_scannerOverrides.IsFujitsuFiSeries && !_scannerOverrides.IsVelnetoISeries)
                        {
                            SetScannerDoubleFeedDetection(scan_profile);
                        }
                    }
                    else
                    {
                        _logger.LogInformation("No ADF, Using the flatbed instead to acquire an image");

                        // When the feeder cannot be used, it is switched off so the scan comes
                        // from the glass.
                        if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERENABLED))
                        {
                            SetScannerCapabilityValue(CapabilityIds.CAP_FEEDERENABLED, true, 0F, "CAP_FEEDERENABLED");
                        }

                        is_using_multistream = false;
                    }
                }
                else
                {
                    _logger.LogInformation("Using the flatbed to acquire an image");

                    if (IsCapabilitySupported(CapabilityIds.CAP_FEEDERENABLED))
                    {
                        SetScannerCapabilityValue(CapabilityIds.CAP_FEEDERENABLED, true, 0F, "CAP_FEEDERENABLED");
                    }

                    is_using_multistream = false;
                }

                // -------------------------------------
                // Units of measurement that are used to report scanning parameters.
                if (_scannerName.Contains("KOFAX SOFTWARE VRS - TWAIN", StringComparison.CurrentCultureIgnoreCase))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNITS, true, 1F, "ICAP_UNITS");
                }
                else
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNITS, true, 0F, "ICAP_UNITS");
                }

                bool auto_colour_supported = CurrentScannerSupportsAutoColour();

                //Bit Trivial calculation but it is more readable than stuffing it into the next "if"
                bool auto_colour_used =
                    auto_colour_supported &&
                    scan_profile.UseColour is ScanColourModes.BwRgbAutoColour or ScanColourModes.BwGrayAutoColour;

                //Must apply the AutoColour before the PixelType is set
                if (_scannerOverrides.IsCanonDrSeries)
                {
                    SetCanonScannerAutoColour(auto_colour_used, scan_profile);
                }
                else if (auto_colour_supported)
                {
                    // Found this on the Avision AV340+ where it fails when fetching colour type twain value from scanner
                    // and it causes issues when streaming
                    // Skip applying for brother due to the Brother Auto setting causing issues with the smbpublisher
                    if (!_scannerOverrides.IsAvisionAvSeries &&
                        !_scannerOverrides.IsBrotherAdsSeries &&
                        !_scannerOverrides.IsBrotherPdsSeries &&
                        !_scannerOverrides.IsXeroxDocuMateSeries)
                    {
                        SetScannerAutoColour(auto_colour_used, scan_profile);
                    }
                }

                // needs to come after setting the scanner Autocolour and before all other pixeltype dependent scanner settings
                switch (scan_profile.UseColour)
                {
                    case ScanColourModes.BlackWhite:
                        SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_BW);
                        break;
                    case ScanColourModes.GrayScale:
                        SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_GRAY);
                        break;
                    case ScanColourModes.FullColour:
                        SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_RGB);
                        break;
                    case ScanColourModes.BwRgbAutoColour:
                        // With auto colour active, both the black and white and the colour
                        // settings are applied. Only the first image of a multi-stream is used, so
                        // each possible output type needs its own settings already in place.
                        if (auto_colour_used)
                        {
                            _logger.LogInformation("Applying pixel type dependent settings for BW & RGB options");

                            // Need the black & white config applied for first side
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_BW);

                            // Need the colour config applied too, as we only use the first image in multi-streams
                            // if the first is black and white, we never get to see the colour option.
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_RGB);
                        }
                        else
                        {
                            _logger.LogWarning(
                                "Scanner does not support auto colour detection, falling back to colour");
                            // Without auto colour support, the mixed mode falls back to a single
                            // colour pass.
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_RGB);
                        }
                        break;
                    case ScanColourModes.BwGrayAutoColour:
                        if (auto_colour_used)
                        {
                            _logger.LogInformation("Applying pixel type dependent settings for BW & GRAY options");

                            // Need the black & white config applied for first side
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_BW);

                            // Need the colour config applied too, as we only use the first image in multi-streams
                            // if the first is black and white, we never get to see the grayscale option.
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_GRAY);
                        }
                        else
                        {
                            _logger.LogWarning(
                                "Scanner does not support auto grayscale detection, falling back to grayscale");
                            // Without auto colour support, the mixed mode falls back to a single
                            // grayscale pass.
                            SetPixelTypeDependentCapabilities(scan_profile, scan_context, PixelType.TWPT_GRAY);
                        }
                        break;
                }

                // PERFORM PAPER SIZE SETTINGS

                //-------------------------------------
                //Handle paper Size...Cause Pandemonium!!!

                // If the Paper Size is set to A4 or what ever and we want to scan either Side 1 or Side 2 of the Document
                // Note: Using Flat bed scans regardless of scan_side

                // Or If Paper Size is Auto

                // Need to get Scanner Glass Size

                // Capability 4379 - ICAP_PHYSICALWIDTH
                // Capability 4380 - ICAP_PHYSICALHEIGHT

                var image_rectangle = new RectangleF(0, 0, 0, 0);
                // The glass size is read here because the feeder offset and SetImageLayout further
                // down both use it. Its values are logged as inches.
                image_rectangle.Width = GetCapabilityValue(CapabilityIds.ICAP_PHYSICALWIDTH, 0);
                image_rectangle.Height = GetCapabilityValue(CapabilityIds.ICAP_PHYSICALHEIGHT, 0);

                _logger.LogInformation(
                    $"Glass Area: Width={image_rectangle.Width.ToString("0.000")}in Height={image_rectangle.Height.ToString("0.000")}in");

                var standard_paper_sizes = new StandardPaperSizes(_logger);
                var paper_size = standard_paper_sizes.GetPaperDetailsFromNameAllowingCustom(scan_profile.PaperSize,
                    Convert.ToDecimal(scan_profile.CustomWidth), Convert.ToDecimal(scan_profile.CustomHeight));

                _logger.LogInformation(
                    $"Setting Image Layout to {scan_profile.PaperSize} {(scan_profile.UseLandscape ? "Landscape" : string.Empty)} on the scanner");

                SupportedSizes twain_pro_supported_size = PaperSizeToTwainProSupporedSize(paper_size.PaperSize);

                // Paper size is treated as fixed when it maps to a TwainPRO size or has positive
                // custom width and length. Anything else takes the Auto branch below.
                if (twain_pro_supported_size != SupportedSizes.kTWSSNone || (paper_size.PaperLengthInches > 0 && paper_size.PaperWidthInches > 0) )
                {
                    _logger.LogInformation("Papersize is NOT using Auto");

                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0F,
                        "ICAP_AUTOMATICBORDERDETECTION");


                    bool supported_max_paper_size_selected = false;

                    // The named size is tried first. If the scanner needs the bypass fix, or the
                    // set call fails, the frame is set by hand instead.
                    if (!DoesCurrentScannerRequireBypassPaperSizesFix(_scannerName) &&
                        twain_pro_supported_size != SupportedSizes.kTWSSNone &&
                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true,
                            (float)twain_pro_supported_size, "ICAP_SUPPORTEDSIZES")
                       )
                    {
                        supported_max_paper_size_selected = true;
                    }

                    // Manual dimensions are the fallback whenever the supported size could not be
                    // selected.
                    bool use_manual_paper_dimensions = !supported_max_paper_size_selected;

                    // A Custom paper size skips orientation handling, so its width and height are
                    // used exactly as entered.
                    if (!string.Equals(scan_profile.PaperSize, "Custom", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (scan_profile.UseLandscape)
                        {
                            if (supported_max_paper_size_selected)
                            {
                                // If orientation cannot be set, the width and length are swapped
                                // instead, and the landscape frame is set by hand.
                                if (!SetScannerCapabilityValue(CapabilityIds.ICAP_ORIENTATION, true, 3F,
                                        "ICAP_ORIENTATION"))
                                {
                                    use_manual_paper_dimensions = true;
                                    paper_size.SwapDimensions();
                                }
                            }
                            else
                            {
                                // No named size is in effect here, so landscape is produced only
                                // by swapping the frame dimensions.
                                paper_size.SwapDimensions();
                            }
                        }
                        else
                        {
                            if (supported_max_paper_size_selected &&
                                IsCapabilitySupported(CapabilityIds.ICAP_ORIENTATION)
                               )
                            {
                                // A failed portrait orientation also falls back to manual
                                // dimensions, but without swapping.
                                if (!SetScannerCapabilityValue(CapabilityIds.ICAP_ORIENTATION, true, 0F,
                                        "ICAP_ORIENTATION")
                                   )
                                {
                                    use_manual_paper_dimensions = true;
                                }
                            }
                        }
                    }

                    // The supported size is reset first and then an explicit frame is given. The
                    // frame's origin is the profile's custom X and Y, and its size comes from the
                    // paper size, swapped when landscape needed it.
                    if (use_manual_paper_dimensions)
                    {
                        // If we've failed a specific paper size lets choose UseMax (Will Auto size it to the max?)
                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 0F,
                            "ICAP_SUPPORTEDSIZES");

                        var frame = new RectangleF(Convert.ToSingle(scan_profile.CustomX), Convert.ToSingle(scan_profile.CustomY),
                            Convert.ToSingle(paper_size.PaperWidthInches), Convert.ToSingle(paper_size.PaperLengthInches));

                        // Fix for VELNETO S1210 Scanner, Custom Scancaps are ignored when using Multi-Stream
                        // .....then may not be required anything that present works in 4.x
                        // Possibly this is just not needed as the Image Layout is read only while using Multistream
                        if (scan_profile.UseADF)
                        {
                            // This Capability only supported by Velneto i1420
                            if (GetCapabilityValueSingle(4385) != 0)
                            {
                                SetScannerCapabilityValue(CapabilityIds.ICAP_ROTATION, true, 0F, "ICAP_ROTATION");
                            }

                            // For feeder scans the frame is moved sideways by an offset worked out
                            // from the glass width and the paper width, and that offset also
                            // depends on whether multi-stream is in use.
                            double adjust_width_mid_offset = GetScanWidthOffset(is_using_multistream,
                                image_rectangle.Width, Convert.ToDouble(paper_size.PaperWidthInches));
                            frame.Offset(Convert.ToSingle(adjust_width_mid_offset), 0);
                        }

                        _logger.LogInformation($"Image layout set to: {frame}");
                        // Not Handling setting Scan and Page width etc after the fact
                        SetImageLayout(frame, image_rectangle);
                    }
                }
                else
                {
                    // Paper Size is AUTO
                    _logger.LogInformation("Papersize is using Auto");

                    if (_scannerOverrides.IsCanonDrSeries)
                    {
                        SetCanonScannerAutoPaperSizing();
                    }
                    else if (_scannerOverrides.IsFujitsuFiSeries)
                    {
                        SetFujitsuScannerAutoPaperSizing(scan_profile);
                    }
                    else if (_scannerOverrides.IsEpsonSupportedSeries)
                    {
                        SetEpsonScannerAutoPaperSizing();
                    }
                    else
                    {
                        // The generic Auto path sets undefined image size and border detection
                        // explicitly in both directions, so values left from an earlier profile do
                        // not carry over.
                        if (DoesCurrentScannerRequireUndefinedImageSize(_scannerName, _scannerOverrides))
                        {
                            SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 1F,
                                "ICAP_UNDEFINEDIMAGESIZE");
                        }
                        else
                        {
                            SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 0F,
                                "ICAP_UNDEFINEDIMAGESIZE");
                        }

                        if (DoesCurrentScannerNeedAutoBorderDetection(_scannerName))
                        {
                            // Do we care that this may be a blank for some scanners
                            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 1F,
                                "ICAP_AUTOMATICBORDERDETECTION");
                        }
                        else
                        {
                            SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0F,
                                "ICAP_AUTOMATICBORDERDETECTION");
                        }

                        if (DoesCurrentScannerNeedAutoPaperSizeA3Fix(_scannerName))
                        {
                            // ICAP_SUPPORTEDSIZES 11 = KSS A3
                            // ICAP_SUPPORTEDSIZES 13 = KSS DUPLEX -> to fix 11 failing on kofax 1-2-1
                            SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 11F,
                                "ICAP_SUPPORTEDSIZES");
                        }
                        else if (!_scannerName.StartsWith("TYPE") || !_scannerName.EndsWith("SCANNER"))
                        {
                            if (!_scannerName.Contains("IMAGE SCANNER IS200E(USB)",
                                    StringComparison.CurrentCultureIgnoreCase) &&
                                !_scannerName.Contains("IMAGE SCANNER IS300E(USB)",
                                    StringComparison
                                        .CurrentCultureIgnoreCase) //"Fujitsu Image Scanner IS300E(USB)" does not support "KSSA4" as far as we know
                                && !_scannerName.StartsWith(
                                    "IS300E") // "Fujitsu Image Scanner IS300E" does not support "KSSA4" either
                                && !_scannerName.Contains("COLOR SCANNER IS760",
                                    StringComparison.CurrentCultureIgnoreCase) &&
                                !_scannerOverrides.IsHpScanJetSeries)
                            {
                                if (_scannerOverrides.IsAvisionAvSeries)
                                {
                                    // The Avision AV220D2/AV240 only works when it is SS-All if it is A3/A4/A5 it fails
                                    // Also the AV360 will fail with A3/A4/A6 but will Work if we choose A5?
                                    if (CurrentScannerSupportsPaperSize(SupportedSizes.kTWSSA3))
                                    {
                                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES,
                                            true, 11F, "ICAP_SUPPORTEDSIZES");

                                    }
                                    else if (CurrentScannerSupportsPaperSize(SupportedSizes.kTWSSA4))
                                    {
                                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES,
                                            true, 1F, "ICAP_SUPPORTEDSIZES");
                                    }
                                    else if (CurrentScannerSupportsPaperSize(SupportedSizes.kTWSSNone))
                                    {
                                        SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES,
                                            true, 0F, "ICAP_SUPPORTEDSIZES");
                                    }
                                }
                                else
                                {
                                    SetScannerCapabilityValue(CapabilityIds.ICAP_SUPPORTEDSIZES, true, 0,
                                        "ICAP_SUPPORTEDSIZES");
                                }
                            }
                        }
                    }
                }

                // End Page Size Settings

                // Now check to see if this scanner has MICR Support
                if (IsCapabilitySupported(CapabilityIds.CAP_MICRENABLED))
                {
                    // MICR is set only when the scanner accepts the requested value. Extended
                    // image info is switched on only after a successful set, and that is also when
                    // MICR is read from it.
                    int capability_enable_micr = scan_profile.EnableMicr ? 1 : 0;

                    if (IsCapabilityEnumValueSupported(CapabilityIds.CAP_MICRENABLED, capability_enable_micr))
                    {

                        if (SetScannerCapabilityValue(CapabilityIds.CAP_MICRENABLED, false, capability_enable_micr,
                                "CAP_MICRENABLED"))
                        {
                            _twainDevice.EnableExtendedCapabilities = true;
                            _twainDevice.EnableExtendedImageInfo = true;
                            _readMicrFromExtendedImageInfo = true;
                        }
                    }
                    else
                    {
                        _logger.LogInformation(
                            $"Capability CAP_MICRENABLED does not support value: {capability_enable_micr}");
                    }
                }
                else
                {
                    _logger.LogInformation("Capability CAP_MICRENABLED is not supported");
                }

                //Set the Imprinter capability
                SetScannerImprinter(scan_context, scan_profile);

                //Set the deskew capability
                if (scan_profile.UseScannerDeskew)
                {
                    // Fujitsu fi scanners with Auto paper size skip scanner deskew.
                    if (!(_scannerOverrides.IsFujitsuFiSeries && string.Equals(scan_profile.PaperSize, "Auto", StringComparison.CurrentCultureIgnoreCase)))
                    {
                        SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICDESKEW, true, scan_profile.UseScannerDeskew ? 1 : 0, "ICAP_AUTOMATICDESKEW");
                    }
                }

                // Velneto i-series scanners use their own rotation setting instead of the generic
                // automatic rotate.
                if (_scannerOverrides.IsVelnetoISeries)
                {
                    SetVelnetoScannerRotation(scan_profile);
                }
                //Set the page rotation capability
                else if (IsCapabilitySupported(CapabilityIds.ICAP_AUTOMATICROTATE))
                {
                    int capability_auto_rotate = scan_profile.AutomaticRotate ? 1 : 0;

                    if (IsCapabilityEnumValueSupported(CapabilityIds.ICAP_AUTOMATICROTATE, capability_auto_rotate))
                    {
                        SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICROTATE, false, capability_auto_rotate,
                            "ICAP_AUTOMATICROTATE");
                    }
                    else
                    {
                        _logger.LogInformation(
                            $"Capability ICAP_AUTOMATICROTATE does not support value: {capability_auto_rotate}");
                    }
                }
                else
                {
                    _logger.LogInformation("Capability ICAP_AUTOMATICROTATE is not supported");
                }
            }
            else
            {
                _twainDevice.ShowUserInterface = true;

                if (DoesCurrentScannerRequireUndefinedImageSize(_scannerName, _scannerOverrides))
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 1F,
                        "ICAP_UNDEFINEDIMAGESIZE");
                }
                else
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 0F,
                        "ICAP_UNDEFINEDIMAGESIZE");
                }

                if (DoesCurrentScannerNeedAutoBorderDetection(_scannerName))
                {
                    // Do we care that this may be a blank for some scanners
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 1F,
                        "ICAP_AUTOMATICBORDERDETECTION");
                }
                else
                {
                    SetScannerCapabilityValue(CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0F,
                        "ICAP_AUTOMATICBORDERDETECTION");
                }
            }

            _logger.LogInformation("Finished ConfigureBasicScanSettings");

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            // There are some settings here even though our twain settings might be turned off
            // - Canon scanner requested Fix for black and white requires this setting happen after UI Mode is set to Default
            // - While there is no data in saying it, we might actually gain optimisation by doing it before pixel type?

            //Fix for Canon image Removal
            SetScannerCanonImageRemoval(scan_profile);
        }
    }

    internal void ConfigureAdvancedScanSettings(ScanProfileConfiguration scan_profile, IScanContext scan_context,
        bool use_auto_colour, int pages_to_scan)
    {
        try
        {
            _logger.LogInformation("Started ConfigureAdvancedScanSettings");

            // The transfer count is set first, before the vendor-specific settings.
            SetScannerTransferCount(scan_profile, pages_to_scan);

            //Avision AV Series Scanners
            if (_scannerOverrides.IsAvisionAvSeries)
            {
                SetScannerAutoColour(use_auto_colour, scan_profile);
                SetAvisionScannerDynamicThresholding(scan_profile);
            }

            //Brother ADS/PDS Series Scanners
            if (_scannerOverrides.IsBrotherAdsSeries || _scannerOverrides.IsBrotherPdsSeries)
            {
                SetScannerAutoColour(use_auto_colour, scan_profile);
            }

            // Canon DR - Jpeg Compression cause it not to recognise the image removal caps of the scanner if set before?
            if (_scannerOverrides.IsCanonDrSeries)
            {
                SetCanonScannerJpegCompression(scan_profile);
                SetCanonScannerHolePunchRemoval(scan_profile.PunchHoleRemovalMode);
                SetCanonScannerBackgroundSmoothing(scan_profile);

                SetCanonScannerDoubleFeedDetection(scan_profile);
            }

            //Fujitsu Fi Series
            if (_scannerOverrides.IsFujitsuFiSeries)
            {
                SetFujitsuScannerAutoColourDetection(scan_profile);
                SetFujitsuScannerAutoBrightness(scan_profile);
                SetFujitsuScannerJpegCompression(scan_profile);
                SetFujitsuScannerHolePunchRemoval(scan_profile.PunchHoleRemovalMode);
                SetFujitsuScannerDoubleFeedDetection(scan_profile);
            }

            // Velneto 2.13 TWAIN Driver
            if (_scannerOverrides.IsVelnetoISeries)
            {
                SetVelnetoScannerBlankPageRemoval(scan_profile);
                SetVelnetoScannerDocumentType(scan_profile.VelnetoDocumentType);
                SetVelnetoScannerDoubleFeedDetection(scan_profile);
                SetVelnetoScannerHolePunchRemoval(scan_profile.PunchHoleRemovalMode != HolePunchRemovalMode.Disabled);
                SetVelnetoScannerStreakRemoval(scan_profile);
                SetVelnetoScannerAutoColour(use_auto_colour, scan_profile);

                SetVelnetoScannerTransportTimeout(scan_profile);
                SetVelnetoScannerFeederMode(scan_profile);
                SetVelnetoIntelligentDocumentProtection(scan_profile);
                SetVelnetoScannerPaperJamResponse(scan_profile);

                SetVelnetoScannerForegroundBoldness(scan_profile);
                SetVelnetoScannerBackgroundSmoothing(scan_profile);
                SetVelnetoColourSharpen(scan_profile);
                SetVelnetoScannerProfileId(scan_profile.VendorProfileId);

                // Has to be set after document type
                SetVelnetoScannerPaperSource(scan_profile);
            }

            // Epson Scanner colour significantly decreases scan speed - Althought it is the only way to support this mode
            if (_scannerOverrides.IsEpsonSupportedSeries)
            {
                SetEpsonScannerAutoColour(use_auto_colour);
            }

            if (_scannerOverrides.IsXeroxDocuMateSeries)
            {
                SetScannerAutoColour(use_auto_colour, scan_profile);
            }

            // Velneto i-series scanners handle blank pages through their own removal setting above.
            if (!_scannerOverrides.IsVelnetoISeries)
            {
                SetScannerAutoDiscardBlankPages(scan_profile);
            }

            // Apply any customisations provided by the user
            // Currently this is performed after the Options above have been applied
            // - so that we can override those capabilities as well if required
            if (scan_profile.UseCustomScannerSettings)
            {
                if ((scan_profile.TwainCustomCapabilities ?? new List<string>()).Any())
                {
                    SetSettingsViaCapabilities(scan_context, scan_profile);
                }
            }

            // Apply the Custom Data Extensions
            if (scan_profile.UseCustomScannerSettings)
            {
                if ((scan_profile.TwainCustomDataSettings ?? new List<string>()).Any())
                {
                    SetSettingsViaCustomDSData(scan_context, scan_profile);
                }
            }

            _logger.LogInformation("Finished ConfigureAdvancedScanSettings");
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Assumes 1:1 Mapping of Front and Back pages in the input lists
    /// </summary>
    private List<ScannedPage> MergeManualDuplexScans(IReadOnlyList<ScannedPage> front_pages, IReadOnlyList<ScannedPage> rear_pages)
    {
        _logger.LogInformation("Merging manual duplex scan pages");
        var result = new List<ScannedPage>();

        // Loops over the front count only. A shorter back list would throw when indexed and a
        // longer one would have its extra pages dropped, so callers must pass lists of equal
        // length.
        for (int i = 0; i < front_pages.Count; i++)
        {
            result.Add(front_pages[i]);
            result.Add(rear_pages[i]);
        }

        return result;
    }

    /// <summary>
    /// Scans one batch of a scanning session.
    /// With manual duplex the back pages are scanned too and merged with the front pages.
    /// </summary>
    public ScanBatchResult StartScanning(string target_folder, ScanProfileConfiguration scan_profile,
        IScanContext scan_context, int pages_to_scan, IWin32Window owner)
    {
        try
        {
            _logger.LogInformation("Commenced Scan Button Processing");

            // run the core scanning code first
            var scan_result = ScanBatchInternal(scan_profile, scan_context, target_folder, pages_to_scan, false, owner);

            // A successful scan that saved no pages is turned into a user cancel, so callers never
            // get Success with an empty page list.
            if (scan_result.Result == ScannerResult.Success && !(scan_result.Pages?.Any() ?? false))
            {
                _logger.LogInformation("No pages were saved, cancelling scan");
                scan_result.Result = ScannerResult.UserCancelled;
                return scan_result;
            }

            // if manual duplex run the core code again on the back pages
            if (scan_profile.ScannerHasManualDuplex && scan_profile.UseManualDuplex)
            {
                var scan_result_front = scan_result;
                // The second pass passes true for the side flag, so the prompt in
                // ConfigureBasicScanSettings asks the user to turn the document over and reload
                // it.
                var scan_result_back = ScanBatchInternal(scan_profile, scan_context, target_folder, pages_to_scan, true, owner);

                if (scan_result.Result == ScannerResult.Success && !(scan_result.Pages?.Any() ?? false))
                {
                    _logger.LogInformation("No pages were saved, cancelling scan");
                    scan_result.Result = ScannerResult.UserCancelled;
                    return scan_result;
                }

                // Unequal counts cannot be paired page by page, so the whole batch is reported as
                // cancelled rather than merged.
                if (scan_result_front.Pages.Count() != (scan_result_back.Pages ?? Array.Empty<ScannedPage>()).Count())
                {
                    _userNotificationService.LogWarningAndShowUser("Scan Front Count does not equal Scan Back Count, the pages will be deleted");
                    scan_result.Result = ScannerResult.UserCancelled;
                    return scan_result;
                }

                // merge the scans together in a way that closely matches doing them in 1 continuous session
                var input_pages = MergeManualDuplexScans(scan_result_front.Pages.ToList(), scan_result_back.Pages.ToList());

                // update the scan result appropriatley
                scan_result = new ScanBatchResult(scan_result_front.Result, input_pages, scan_result_front.ScannerInfo);
            }

            return scan_result;
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);

            // Every exception becomes a ScannerError result with an empty page list and no scanner
            // info, so callers get a result instead of an exception.
            return new ScanBatchResult(ScannerResult.ScannerError, Array.Empty<ScannedPage>(), null);
        }
    }
}
