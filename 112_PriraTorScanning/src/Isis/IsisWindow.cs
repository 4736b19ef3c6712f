using System;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PageOrientations = PriraTor.Drawing.PaperOrientation;

namespace PriraTor.Scanning.Isis
{
    /// <summary>
    /// Translates a scan profile into ISIS tag writes on the shared tag settings. Every setter
    /// writes straight through, so the order in which callers invoke these methods is the order the
    /// driver receives the tags.
    /// </summary>
    internal class IsisWindow
    {
        private const string SCANNERS_MAXIMUM = "Scanner's Maximum";

        private readonly ILogger _logger;
        private readonly IsisTagSettings _settings;
        private readonly IsisScannerOverrides _scannerOverrides;

        /// <summary>
        /// Without a logger, all diagnostics, including the paper-size matching trail, are
        /// discarded.
        /// </summary>
        public IsisWindow(IsisTagSettings settings, IsisScannerOverrides scanner_overrides) : this(settings, scanner_overrides, NullLogger.Instance)
        {
        }

        public IsisWindow(IsisTagSettings settings, IsisScannerOverrides scanner_overrides, ILogger logger)
        {
            _settings = settings;
            _scannerOverrides = scanner_overrides;
            _logger = logger;
        }
        
        internal void SetScanType(ScanTypes scan_type)
        {
            // The enum value is passed to the driver as its raw integer, so ScanTypes members must
            // keep values the driver understands.
            _settings.SetLong(TagIds.TAG_SCANTYPE, nameof(TagIds.TAG_SCANTYPE), (int)scan_type);
        }

        internal void SetFeederOffset(int feeder_offset)
        {
            _settings.SetLong(TagIds.TAG_FEEDEROFFSET, nameof(TagIds.TAG_FEEDEROFFSET), feeder_offset);
        }

        internal void SetScanAhead(bool enable_scan_ahead)
        {
            // Boolean options are sent as 1 or 0 because the tag is written as a long.
            _settings.SetLong(TagIds.TAG_SCANAHEAD, nameof(TagIds.TAG_SCANAHEAD), enable_scan_ahead ? 1 : 0);
        }

        internal void SetScanAheadPages(int scan_ahead_pages)
        {
           _settings.SetLong(TagIds.TAG_SCANAHEAD_PAGES, nameof(TagIds.TAG_SCANAHEAD_PAGES), scan_ahead_pages);
        }

        internal void SetResolution(int x_resolution, int y_resolution)
        {
            _settings.SetLong(TagIds.TAG_XRESOLUTION, nameof(TagIds.TAG_XRESOLUTION), x_resolution);
            _settings.SetLong(TagIds.TAG_YRESOLUTION, nameof(TagIds.TAG_YRESOLUTION), y_resolution);
        }

        internal void SetAdaptiveThreshold(bool enable_adaptive_threshold)
        {
            _settings.SetLong(TagIds.TAG_ADAPTIVETHRESHOLD, nameof(TagIds.TAG_ADAPTIVETHRESHOLD), enable_adaptive_threshold ? 1 : 0);
        }

        internal void SetAutoDeskew(bool enable_auto_deskew)
        {
            _settings.SetLong(TagIds.TAG_AUTODESKEW, nameof(TagIds.TAG_AUTODESKEW), enable_auto_deskew ? 1 : 0);
        }

        internal void SetPixelType(ColourTypes pixel_type)
        {
            switch (pixel_type)
            {
                case ColourTypes.Bitonal:
                    // Samples per pixel and bits per sample are always written. The photometric
                    // tag is written only when the driver reports it, so drivers without it still
                    // get a valid depth.
                    _settings.SetLong(TagIds.TAG_SAMPLESPERPIXEL, nameof(TagIds.TAG_SAMPLESPERPIXEL), 1);
                    _settings.SetLong(TagIds.TAG_BITSPERSAMPLE, nameof(TagIds.TAG_BITSPERSAMPLE), 1);
                    if (_settings.IsSupported(TagIds.TAG_PHOTOMETRICINTERPRETATION))
                    {
                        _settings.SetLong(TagIds.TAG_PHOTOMETRICINTERPRETATION, nameof(TagIds.TAG_PHOTOMETRICINTERPRETATION), (int)PhotometricInterpretation.PHOTOMETRIC_BILEVEL);
                    }

                    break;
                case ColourTypes.Grayscale:
                    _settings.SetLong(TagIds.TAG_SAMPLESPERPIXEL, nameof(TagIds.TAG_SAMPLESPERPIXEL), 1);
                    _settings.SetLong(TagIds.TAG_BITSPERSAMPLE, nameof(TagIds.TAG_BITSPERSAMPLE), 8);
                    if (_settings.IsSupported(TagIds.TAG_PHOTOMETRICINTERPRETATION))
                    {
                        _settings.SetLong(TagIds.TAG_PHOTOMETRICINTERPRETATION, nameof(TagIds.TAG_PHOTOMETRICINTERPRETATION), (int)PhotometricInterpretation.PHOTOMETRIC_GRAYSCALE);
                    }

                    break;
                case ColourTypes.Colour:
                    _settings.SetLong(TagIds.TAG_SAMPLESPERPIXEL, nameof(TagIds.TAG_SAMPLESPERPIXEL), 3);
                    _settings.SetLong(TagIds.TAG_BITSPERSAMPLE, nameof(TagIds.TAG_BITSPERSAMPLE), 8);
                    if (_settings.IsSupported(TagIds.TAG_PHOTOMETRICINTERPRETATION))
                    {
                        _settings.SetLong(TagIds.TAG_PHOTOMETRICINTERPRETATION, nameof(TagIds.TAG_PHOTOMETRICINTERPRETATION), (int)PhotometricInterpretation.PHOTOMETRIC_RGB);
                    }

                    break;
            }
        }

        /// <summary>
        /// Zero goes to the plain setter unchanged. Any other value goes through the range setter
        /// with bounds of 1 to 255.
        /// </summary>
        internal void SetBrightness(int brightness_value)
        {
            if (brightness_value == 0)//Setting the Brightness to anything but zero can lead to unstable behaviour on Canon DR-6010C and possibly other scanners
            {
                _settings.SetLong(TagIds.TAG_BRIGHTNESS, nameof(TagIds.TAG_BRIGHTNESS), brightness_value);
            }
            else
            {
                _settings.SetRangeLong(TagIds.TAG_BRIGHTNESS, nameof(TagIds.TAG_BRIGHTNESS), brightness_value, 1, 255, 1, 255);
            }
        }
        
        internal void SetContrast(int contrast_value)
        {
            // Same split as brightness: zero is written directly, and non-zero values take the
            // ranged setter.
            if (contrast_value == 0)//Setting the Contrast to anything but zero can lead to unstable behaviour on Canon DR-6010C  and possibly other scanners
            {
                _settings.SetLong(TagIds.TAG_CONTRAST, nameof(TagIds.TAG_CONTRAST), contrast_value);
            }
            else
            {
                _settings.SetRangeLong(TagIds.TAG_CONTRAST, nameof(TagIds.TAG_CONTRAST), contrast_value, 1, 255, 0, 0);
            }
        }

        internal void SetColourDropout(DropoutColours dropout_colour)
        {
            // The dropout enum is cast directly, so its numeric values must match the driver's.
            _settings.SetLong(TagIds.TAG_DROPOUT, nameof(TagIds.TAG_DROPOUT), (int)dropout_colour);
        }

        internal void SetInvertColours(bool enable_invert_colours)
        {
            _settings.SetLong(TagIds.TAG_INVERT, nameof(TagIds.TAG_INVERT), enable_invert_colours ? 1 : 0);
        }

        /// <summary>
        /// Returns the largest page-size name the driver offers. It never returns null or empty: a
        /// null list, no candidates or an exception all yield the "Scanner's Maximum" constant.
        /// </summary>
        private string GetMaximumPaperSize(string[] paper_size_names)
        {
            //First look for Maximum Paper Size  e.g. A3 - 297 by 420 mm 
            //Fujitsu and Velneto Drivers: Automatic Feed Largest A(n)
            try
            {
                if (paper_size_names != null)
                {
                    // The first name containing "maximum" wins, compared case-insensitively in the
                    // current culture, before any A-series name is considered.
                    var maximum = paper_size_names.Where(name => name.Contains("maximum", StringComparison.CurrentCultureIgnoreCase));
                    if (maximum.Any())
                    {
                        _logger.LogDebug($"Found maximum paper size: {maximum.First()}");
                        return maximum.First();
                    }

                    // Names starting A0 to A7 are sorted by name, so the lowest number, which is
                    // the largest sheet, comes first. For example, "A3 - 297 x 420 mm" sorts
                    // before "A4 - 210 x 297 mm".
                    var ansi_a = paper_size_names.Where(name => Regex.IsMatch(name, "^A[0-7]", RegexOptions.IgnoreCase)).OrderBy(name => name);
                    if (ansi_a.Any())
                    {
                        _logger.LogDebug($"Found maximum ANSI A paper size: {ansi_a.First()}");
                        return ansi_a.First();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return SCANNERS_MAXIMUM;
        }

        /// <summary>
        /// Picks the driver page-size name whose short name equals the requested name. An entry in
        /// the requested orientation ends the search. Otherwise the last entry in the other
        /// orientation is kept as a fallback. With no match at all, the largest size is used. Any
        /// exception also yields "Scanner's Maximum", so the result is never empty.
        /// </summary>
        private string MatchPaperSize(string prirator_paper_name, bool use_landscape, string[] isis_paper_sizes, out bool requires_landscape_mode_fix)
        {
            requires_landscape_mode_fix = false;
            var result = string.Empty;
            try
            {
                // Resolving the requested name up front lets auto-detect accept the first name
                // match without checking orientation.
                var prirator_paper_size_type = StandardPaperSizes.GetPaperSizeFromName(prirator_paper_name);
                var partial_match_paper_size = string.Empty;
                foreach (var isis_paper_name in isis_paper_sizes)
                {
                    var isis_paper_details = IsisPaperDetails.ParseName(isis_paper_name, _logger);
                    if (isis_paper_details.ShortName.Equals(prirator_paper_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (prirator_paper_size_type == PaperSizes.AutoDetect)
                        {
                            result = isis_paper_name;
                            break;//No need to continue looking for a match for auto detect as ISIS driver will handle the orientation
                        }
                        else if (use_landscape && isis_paper_details.Orientation == PageOrientations.Landscape)
                        {
                            result = isis_paper_name;
                            requires_landscape_mode_fix = false;
                            _logger.LogInformation($"Exact Match of PriraTor Paper Size to ISIS Paper Size {result}");
                            break;//Found an exact match with the correct orientation
                        }
                        else if (use_landscape)
                        {
                            // A later partial match overwrites an earlier one, so the fallback is
                            // the last matching entry in the list.
                            partial_match_paper_size = isis_paper_name;
                            requires_landscape_mode_fix = true;
                            _logger.LogInformation($"Partial Match PriraTor Paper Size to ISIS Paper Size {partial_match_paper_size}");
                            //Partial match with different orientation, may be a match over the alternative orientation if we can make TAG_SCANORIENTATION work
                        }
                        else if (!use_landscape && isis_paper_details.Orientation == PageOrientations.Portrait)
                        {
                            result = isis_paper_name;
                            requires_landscape_mode_fix = false;
                            _logger.LogInformation($"Exact Match of PriraTor Paper Size to ISIS Paper Size {result}");
                            break;//Found an exact match with the correct orientation
                        }
                        else
                        {
                            partial_match_paper_size = isis_paper_name;
                            // When portrait is wanted but only landscape entries match, the flag
                            // stays false, and the caller will request portrait orientation for
                            // that entry.
                            requires_landscape_mode_fix = false;
                            _logger.LogInformation($"Partial Match PriraTor Paper Size to ISIS Paper Size {partial_match_paper_size}");
                            //Partial match with different orientation, may be a match over the alternative orientation if we can make TAG_SCANORIENTATION work
                        }
                    }
                }

                //If we didn't get an exact match on the correct orientation use the partial match we found
                if (string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(partial_match_paper_size))
                {
                    // The partial result is used only when no orientation-correct match broke the
                    // loop.
                    result = partial_match_paper_size;
                }

                //If we didn't get an exact or partial match use the maximum size we can get
                if (string.IsNullOrEmpty(result))
                {
                    // This branch also covers an empty driver list, because the loop then never
                    // runs.
                    result = GetMaximumPaperSize(isis_paper_sizes);
                    _logger.LogWarning($"PriraTor Paper Size {prirator_paper_name} ({(use_landscape ? "Landscape" : "Portrait")}) could not be found in ISIS Paper size list. Using {result} instead");
                }
                else if (requires_landscape_mode_fix)
                {
                    // This message is logged only when the result came from a landscape request
                    // matched to a non-landscape entry.
                    _logger.LogInformation($"PriraTor Paper Size {prirator_paper_name} ({(use_landscape ? "Landscape" : "Portrait")}) equates to {result} with TAG_SCANORIENTATION being set to LANDSCAPE");
                }
                else
                {
                    _logger.LogInformation($"PriraTor Paper Size {prirator_paper_name} ({(use_landscape ? "Landscape" : "Portrait")}) equates to {result}");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                result = SCANNERS_MAXIMUM;
            }

            return result;
        }

        /// <summary>
        /// Dispatches on the resolved paper kind: auto-detect, custom dimensions, or a named size.
        /// Any exception is logged and swallowed, so tags written before the failure stay applied.
        /// </summary>
        internal void SetPageLayout(ScanProfileConfiguration current_scan_profile)
        {
            try
            {
                // PaperSize from User Interface is the name of the paper size e.g. A4 - 210 by 297 mm. It might differ slightly between scanner drivers e.g. 12 Inch by 18 Inch (12 by 18 IN) and 12 Inch by 18 Inch (305 by 457 mm)
                var supported_paper_sizes = _settings.GetStringList(TagIds.TAG_PAGESIZE) ?? [];
                _logger.LogInformation($"Supported Paper Sizes = {string.Join(", ", supported_paper_sizes)}");

                //Find out the details of the requested paper size from our standard StandardPaperSizeList
                var paper_size_details = new StandardPaperSizes(_logger).GetPaperDetailsFromNameAllowingCustom(current_scan_profile.PaperSize, (decimal)current_scan_profile.CustomWidth, (decimal)current_scan_profile.CustomHeight);

                switch (paper_size_details.PaperSize)
                {
                    case PaperSizes.AutoDetect:
                        SetPageLayoutAutoDetect();
                        break;
                    case PaperSizes.Custom:
                        SetPageLayoutByDimensions(current_scan_profile, paper_size_details, supported_paper_sizes);
                        break;
                    default: //Is a named Paper Size that we recognise
                        SetPageLayoutByPaperName(current_scan_profile, supported_paper_sizes);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        #pragma warning disable S100 //(method names should use a PascalCase)
        /// <summary>
        /// Custom sizes select the largest page first, then set position and extent in pixels at
        /// the profile density.
        /// </summary>
        private void SetPageLayoutByDimensions(ScanProfileConfiguration current_scan_profile, PaperDetails paper_details, string[] isis_paper_sizes)
        #pragma warning disable S100 //(method names should use a PascalCase)
        {
            // The page size is set before the image width and length are read back, so the
            // maximums that are read apply to this largest page.
            var paper_name = GetMaximumPaperSize(isis_paper_sizes);
            _logger.LogInformation($"Setting Papersize to {paper_name}");
            _settings.SetString(TagIds.TAG_PAGESIZE, nameof(TagIds.TAG_PAGESIZE), paper_name);

            //Read the maximum allowed scan area from the driver
            //These maximum dimensions are required to work around errors with an Ultra Sonic driver bug (where driver returns a square scan area maximum) if only one of X or Y co-ordinates are within range.
            var maximum_allowed_width = _settings.GetLong(TagIds.TAG_IMAGEWIDTH, nameof(TagIds.TAG_IMAGEWIDTH), 0);
            var maximum_allowed_height = _settings.GetLong(TagIds.TAG_IMAGELENGTH, nameof(TagIds.TAG_IMAGELENGTH), 0);

            // Inches times density gives pixels. For example, 8.5 inches at 300 dpi is 2550
            // pixels.
            var physical_width_pixels = paper_details.PaperWidthInches * (decimal)current_scan_profile.Density;
            var physical_height_pixels = paper_details.PaperLengthInches * (decimal)current_scan_profile.Density;

            //Avert driver error: Cut off to scanner maximum allowed area
            if (maximum_allowed_width > 0 && physical_width_pixels > maximum_allowed_width)
            {
                _logger.LogWarning("Limiting custom width to glass width, to avert ISIS driver problems");
                // Subtracting 0.01 keeps the value just under the limit. After the int cast it
                // lands one pixel below it: a maximum of 2550 becomes 2549.99, which is written as
                // 2549.
                physical_width_pixels = maximum_allowed_width - (decimal)0.01;
            }

            //Avert driver error: Cut off to scanner maximum allowed area
            if (maximum_allowed_height > 0 && physical_height_pixels > maximum_allowed_height)
            {
                _logger.LogWarning("Limiting custom height to glass length, to avert ISIS driver problems");
                physical_height_pixels = maximum_allowed_height - (decimal)0.01;
            }

            // Flatbed scans, and the two scanner names checked here, use the offset as given,
            // measured from the glass edge.
            if (!current_scan_profile.UseADF || current_scan_profile.Scanner.Equals("ISISCI", StringComparison.CurrentCultureIgnoreCase) || current_scan_profile.Scanner.Equals("ISISGX", StringComparison.CurrentCultureIgnoreCase))
            {
                var XPosition = (int)Math.Max(1, current_scan_profile.CustomX * current_scan_profile.Density);
                _settings.SetLong(TagIds.TAG_XPOSITION, nameof(TagIds.TAG_XPOSITION), XPosition);
            }
            else
            {
                // Document Feeder centres the document on the glass
                var XPosition = (int)Math.Max(1, ((maximum_allowed_width - physical_width_pixels) / 2) + (decimal)(current_scan_profile.CustomX * current_scan_profile.Density));
                _settings.SetLong(TagIds.TAG_XPOSITION, nameof(TagIds.TAG_XPOSITION), XPosition);
            }
            // The cast truncates any fractional pixel, so the width written never exceeds the
            // clamped value.
            _settings.SetLong(TagIds.TAG_IMAGEWIDTH, nameof(TagIds.TAG_IMAGEWIDTH), (int)physical_width_pixels);

            if (!current_scan_profile.UseADF)
            {
                // Vertical offset is the user offset times density, at least 1 pixel, in both the
                // feeder and flatbed cases.
                var YPosition = (int)Math.Max(1, current_scan_profile.CustomY * current_scan_profile.Density);
                _settings.SetLong(TagIds.TAG_YPOSITION, nameof(TagIds.TAG_YPOSITION), YPosition);
            }
            else
            {
                var YPosition = (int)Math.Max(1, current_scan_profile.CustomY * current_scan_profile.Density);
                _settings.SetLong(TagIds.TAG_YPOSITION, nameof(TagIds.TAG_YPOSITION), YPosition);
            }

            _settings.SetLong(TagIds.TAG_IMAGELENGTH, nameof(TagIds.TAG_IMAGELENGTH), (int)physical_height_pixels);
        }

        #pragma warning disable S100 //(method names should use a PascalCase)
        /// <summary>
        /// Named sizes are matched against the driver list. Orientation is then applied through
        /// TAG_SCANORIENTATION when the driver supports it, and automatic page-size detection is
        /// switched off.
        /// </summary>
        private void SetPageLayoutByPaperName(ScanProfileConfiguration current_scan_profile, string[] isis_paper_sizes)
        #pragma warning disable S100 //(method names should use a PascalCase)
        {
            var requires_landscape_mode_fix = false;
            var paper_name = MatchPaperSize(current_scan_profile.PaperSize, current_scan_profile.UseLandscape, isis_paper_sizes, out requires_landscape_mode_fix);

            // The comparison is exact and case-sensitive, so only this exact driver string
            // triggers the substitution.
            if (_scannerOverrides.IsHpScanJetSeries && paper_name.Equals("A3 - 297 x 420 mm")) //The HP ISIS driver doesn't recognize the A3 paper name and gets stuck on a particular scaling mode
            {
                _logger.LogWarning("Setting papersize to Scanner's Maximum to workaround a bug in the HP ISIS driver for A3 paper size");
                paper_name = SCANNERS_MAXIMUM;
            }

            _logger.LogInformation($"Setting Page Size to {paper_name}");
            _settings.SetString(TagIds.TAG_PAGESIZE, nameof(TagIds.TAG_PAGESIZE), paper_name);

            //If TAG_SCANORIENTATION is supported set it to landscape if we need to, if not report that it wasn't supported
            if (_settings.IsSupported(TagIds.TAG_SCANORIENTATION))
            {
                if (requires_landscape_mode_fix)
                {
                    _logger.LogInformation("Setting TAG_SCANORIENTATION to Landscape Mode");

                    if (_scannerOverrides.IsHpScanJetSeries)
                    {
                        //The HP N9120 driver does not have exact page size matches and doesn't appear to support Landscape or Rotated modes without this workaround
                        _logger.LogInformation("Using workaround fix for HP N9120 landscape problem");
                        // With the ScanJet override, rotated coordinates replace the plain
                        // landscape value.
                        _settings.SetLong(TagIds.TAG_SCANORIENTATION, nameof(TagIds.TAG_SCANORIENTATION), (int)ScanOrientations.SO_90DEGROTATEDCOORDINATES); //If we don't do this, HP N9120 will return sheets in portrait orientation under some circumstances
                    }
                    else
                    {
                        _settings.SetLong(TagIds.TAG_SCANORIENTATION, nameof(TagIds.TAG_SCANORIENTATION), (int)ScanOrientations.SO_LANDSCAPE);
                    }
                }
                else
                {
                    _logger.LogInformation("Setting TAG_SCANORIENTATION to Portrait Mode");
                    // Portrait is written whenever no landscape fix is needed, including for exact
                    // landscape matches whose entry already carries the orientation.
                    _settings.SetLong(TagIds.TAG_SCANORIENTATION, nameof(TagIds.TAG_SCANORIENTATION), (int)ScanOrientations.SO_PORTRAIT);
                }
            }
            else
            {
                _logger.LogInformation("ISIS driver does not appear to support TAG_SCANORIENTATION");
            }

            // Detection is turned off last, so a fixed size is not overridden by detection left on
            // from an earlier profile.
            _settings.SetLong(TagIds.TAG_DETECTPAGESIZE, nameof(TagIds.TAG_DETECTPAGESIZE), (int)AutoDetectPageSizeModes.AutoSize_Off);
        }

        private void SetPageLayoutAutoDetect()
        {
            // Mixed detection is enabled first. The page size is then widened to the maximum only
            // if the driver lists that name, to avoid writing a value it would reject.
            _settings.SetLong(TagIds.TAG_DETECTPAGESIZE, nameof(TagIds.TAG_DETECTPAGESIZE), (int)AutoDetectPageSizeModes.AutoSize_Mixed_AspectAndRatio);
            if (_settings.ListContains(TagIds.TAG_PAGESIZE, SCANNERS_MAXIMUM))
            {
                _settings.SetString(TagIds.TAG_PAGESIZE, nameof(TagIds.TAG_PAGESIZE), SCANNERS_MAXIMUM);
            }
        }

        internal void SetAutoColour(bool enable_auto_colour, ScanProfileConfiguration current_scan_profile)
        {
            // The override flag chooses graded sensitivity levels instead of the plain on/off
            // value.
            if (_scannerOverrides.IsVelnetoISeries)// Velneto Appears to use this tag for auto colour detection
            {
                SetVelnetoAutoColour(enable_auto_colour, current_scan_profile);
            }
            else
            {// Default behaviour: binary on/off
                var tag_setting_value = enable_auto_colour ? 1 : 0;
                // Any driver without the override gets 1 or 0 and no support check.
                _settings.SetLong(TagIds.TAG_AUTOCOLORCONTENT, nameof(TagIds.TAG_AUTOCOLORCONTENT), tag_setting_value);
            }
        }

        private void SetVelnetoAutoColour(bool enable_auto_colour, ScanProfileConfiguration current_scan_profile)
        {
            // If the tag is unsupported, nothing is written and only a warning is logged.
            if (_settings.IsSupported(TagIds.TAG_AUTOCOLORCONTENT))
            {
                var tag_setting_value = AutoColourContent.Off;
                if (enable_auto_colour)
                {
                    // An unrecognised sensitivity falls back to Off even when auto colour is
                    // requested.
                    tag_setting_value = current_scan_profile.VelnetoAutoColourContent switch
                    {
                        VelnetoAutoColourSensitivities.Low => AutoColourContent.Low,
                        VelnetoAutoColourSensitivities.Medium => AutoColourContent.Medium,
                        VelnetoAutoColourSensitivities.High => AutoColourContent.High,
                        VelnetoAutoColourSensitivities.Custom => AutoColourContent.Custom,
                        _ => AutoColourContent.Off
                    };
                }

                _settings.SetLong(TagIds.TAG_AUTOCOLORCONTENT, nameof(TagIds.TAG_AUTOCOLORCONTENT), (int)tag_setting_value);

                // Custom amount and threshold are applied identically to the front and back sides.
                // They are written only in Custom mode.
                if (tag_setting_value == AutoColourContent.Custom)
                {
                    _settings.SetLong(TagIds.TAG_AUTOCOLORAMOUNT_FRONT, nameof(TagIds.TAG_AUTOCOLORAMOUNT_FRONT), current_scan_profile.VelnetoAutoColourAmount);
                    _settings.SetLong(TagIds.TAG_AUTOCOLORTHRESHOLD_FRONT, nameof(TagIds.TAG_AUTOCOLORTHRESHOLD_FRONT), current_scan_profile.VelnetoAutoColourThreshold);

                    _settings.SetLong(TagIds.TAG_AUTOCOLORAMOUNT_BACK, nameof(TagIds.TAG_AUTOCOLORAMOUNT_BACK), current_scan_profile.VelnetoAutoColourAmount);
                    _settings.SetLong(TagIds.TAG_AUTOCOLORTHRESHOLD_BACK, nameof(TagIds.TAG_AUTOCOLORTHRESHOLD_BACK), current_scan_profile.VelnetoAutoColourThreshold);
                }
            }
            else
            {
                _logger.LogWarning("Velneto Alaris scanner does not support auto colour detection");
            }
        }

        /// <summary>
        /// The speed tag is written only when the override requires it. Otherwise the driver keeps
        /// its own speed.
        /// </summary>
        internal void SetScannerSpeed(int scanner_speed)
        {
            //Some scanners such as Fujitsu TAG_SCANNINGSPEED workaround to slow scanner down:
            if (_scannerOverrides.RequiresScanSpeedFix) // Fujitsu fi-8250 driver supports 1-8 but it is wired backwards with 1 being the fastest and 8 the slowest (and we don't want the slowest).
            {
                _settings.SetLong(TagIds.TAG_SCANNINGSPEED, nameof(TagIds.TAG_SCANNINGSPEED), scanner_speed);
            }
        }

        internal void SetDoubleFeedDetection(DoubleFeedDetectionTypes detection_type)
        {
            // Only the ultrasonic flag drives this generic tag. Page-length detection has no
            // effect here.
            _settings.SetLong(TagIds.TAG_FEEDER_DOUBLEDETECT, nameof(TagIds.TAG_FEEDER_DOUBLEDETECT), detection_type.HasFlag(DoubleFeedDetectionTypes.Ultrasonic) ? 1 : 0);
        }
        
        //INFO: Tag: TAG_ADFTIMEOUT and Tag TAG_FEEDER_TRANSPORT_TIMEOUT might be available for Brother Fujitsu or Neat, in isis.Net List is: 7190 or c6199 in hex, and also it may sometimes show as supported, when for others, like fi7160 it is not supported
        internal void SetVelnetoTransportTimeout(bool enable_transport_timeout, int timeout_seconds)
        {
            // Disabling the timeout writes 0, not the configured seconds.
            var timeout = enable_transport_timeout ? timeout_seconds : 0;
            // The label passed here differs from the tag constant's name, so log lines show
            // "TAG_TRANSPORTTIMEOUT".
            _settings.SetLong(TagIds.TAG_ADFTIMEOUT, "TAG_TRANSPORTTIMEOUT", timeout);
        }

        internal void SetVelnetoHolePunchRemoval(PunchHoleRemovalModes removal_mode)
        {
            // Every removal mode other than Off just enables hole filling. The specific mode is
            // not passed on.
            var enabled = removal_mode != PunchHoleRemovalModes.Off ? 1 : 0;
            _settings.SetLong(TagIds.TAG_HOLEFILLENABLED, nameof(TagIds.TAG_HOLEFILLENABLED), enabled);
        }

        internal void SetCanonDoubleFeedDetection(ScanProfileConfiguration current_scan_profile)
        {
            // Ultrasonic and length detection are independent flags, and each tag gets its own 1
            // or 0.
            var ultrasonic_value = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.Ultrasonic) ? 1 : 0;
            _settings.SetLong(CanonConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC, nameof(CanonConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC), ultrasonic_value);

            var length_detection_enabled = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.PageLength) ? 1 : 0;
            _settings.SetLong(CanonConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH, nameof(CanonConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH), length_detection_enabled);
        }

        internal void SetFujitsuDoubleFeedDetection(ScanProfileConfiguration current_scan_profile)
        {
            var ultrasonic_enabled = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.Ultrasonic);
            _settings.SetLong(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC, nameof(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC), ultrasonic_enabled ? 1 : 0);

            var length_detection_enabled = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.PageLength);
            _settings.SetLong(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH, nameof(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH), length_detection_enabled ? 1 : 0);

            //Olny allow response with an error if the ultrasonic response failed or length detection failed
            if (ultrasonic_enabled | length_detection_enabled)
            {
                //Set the detection sensitivity to it lowest since there is no need to flag a value supported on some scanners.
                _settings.SetLong(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_SENSITIVITY, nameof(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_SENSITIVITY), FujitsuConstants.LENGTH_SENSITIVITY_LOW);

                //Fujitsu had a flag to indicate support to return an error from the scan driver. This method is not supported on all Fujitsu scanners and thus we must check if available.
                if (_settings.IsValueSupported(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, (int)FujitsuConstants.DOUBLEDETECT_RESPONSE_STOP))
                {
                    _settings.SetLong(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, nameof(FujitsuConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE), FujitsuConstants.DOUBLEDETECT_RESPONSE_STOP);
                }
            }
        }

        internal void SetVelnetoDoubleFeedDetection(ScanProfileConfiguration current_scan_profile)
        {
            var ultrasonic_enabled = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.Ultrasonic);
            // Ultrasonic sensitivity stays Disabled unless the flag is set. An unknown sensitivity
            // value also maps to Disabled.
            var ultrasonic_sensitivity = DoubleDetectUltrasonicSensitivity.Disabled;
            if (ultrasonic_enabled)
            {
                ultrasonic_sensitivity = current_scan_profile.DoubleFeedDetectionSensitivity switch
                {
                    DoubleFeedDetectionSensitivities.Low => DoubleDetectUltrasonicSensitivity.Low,
                    DoubleFeedDetectionSensitivities.Medium => DoubleDetectUltrasonicSensitivity.Medium,
                    DoubleFeedDetectionSensitivities.High => DoubleDetectUltrasonicSensitivity.High,
                    _ => DoubleDetectUltrasonicSensitivity.Disabled
                };
            }

            // Front and back sensors always receive the same sensitivity.
            _settings.SetLong(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_FRONT, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_FRONT), (int)ultrasonic_sensitivity);
            _settings.SetLong(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_BACK, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_BACK), (int)ultrasonic_sensitivity);

            var length_detection_enabled = current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.PageLength);
            _settings.SetLong(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_LENGTH), length_detection_enabled ? 1 : 0);

            if (length_detection_enabled)
            {
                //Convert from Inches to multiples of 0.2mm (1/5th) of a Milimetre (required by this Velneto Tag)
                var threshold_value = (int)Math.Round(UnitConverter.InchesToMillimetres((decimal)current_scan_profile.DoubleFeedDetectionLength) * 5);
                _settings.SetRational(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_PAGESIZELIMIT, threshold_value, 5, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_PAGESIZELIMIT));
            }

            //Only allow response with an error if any of the detectors are working
            if (ultrasonic_enabled | length_detection_enabled)
            {
                // The leave-paper stop is preferred, with plain stop as the fallback. If the
                // driver supports neither, the response tag is left unchanged.
                if (_settings.IsValueSupported(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, VelnetoConstants.DOUBLEDETECT_RESPONSE_STOP_LEAVEPAPER))
                {
                    _settings.SetLong(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE), VelnetoConstants.DOUBLEDETECT_RESPONSE_STOP_LEAVEPAPER);
                }
                else if (_settings.IsValueSupported(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, VelnetoConstants.DOUBLEDETECT_RESPONSE_STOP))
                {
                    _settings.SetLong(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE, nameof(VelnetoConstants.TAG_FEEDER_DOUBLEDETECT_RESPONSE), VelnetoConstants.DOUBLEDETECT_RESPONSE_STOP);
                }
            }
        }

        internal void SetVelnetoBackgroundSmoothing(VelnetoBkgdSmoothingModes background_smoothing, int smoothing_aggressiveness)
        {
            // Off writes mode 0, Auto writes mode 2, and Aggressiveness writes mode 1. The
            // aggressiveness value is sent only in mode 1, and any other enum value writes
            // nothing.
            switch (background_smoothing)
            {
                case VelnetoBkgdSmoothingModes.Off:
                    _settings.SetLong(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE, nameof(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE), 0);
                    break;
                case VelnetoBkgdSmoothingModes.Auto:
                    _settings.SetLong(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE, nameof(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE), 2);
                    break;
                case VelnetoBkgdSmoothingModes.Aggressiveness:
                    _settings.SetLong(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE, nameof(VelnetoConstants.TAG_BACKGROUNDADJUSTMODE), 1);
                    _settings.SetLong(VelnetoConstants.TAG_BACKGROUNDADJUSTAGGRESSIVENESS, nameof(VelnetoConstants.TAG_BACKGROUNDADJUSTAGGRESSIVENESS), smoothing_aggressiveness);
                    break;
            }
        }



        /// <summary>
        /// Vendor tag numbers that are not in the shared tag list. Some numbers are shared between
        /// vendors, so using a constant from the wrong vendor class writes another vendor's tag.
        /// </summary>
        private static class CanonConstants
        {
            public const int TAG_FEEDER_DOUBLEDETECT_LENGTH = 5319;
            public const int TAG_FEEDER_DOUBLEDETECT_ULTRASONIC = 1844;
        }
        private static class FujitsuConstants
        {
            public const int TAG_FEEDER_DOUBLEDETECT_ULTRASONIC = 5318;
            public const int TAG_FEEDER_DOUBLEDETECT_LENGTH = 5319;
            public const int TAG_FEEDER_DOUBLEDETECT_SENSITIVITY = 5368;
            public const int TAG_FEEDER_DOUBLEDETECT_RESPONSE = 5422;

            public const int DOUBLEDETECT_RESPONSE_CONTINUE = 0; //Allow scanning to continue but reports the error. Scanner ejects sheets Normally
            public const int DOUBLEDETECT_RESPONSE_STOP = 1; //Stop scanning and reports an error. Scanner ejects sheets Normally

            //Could depend on the scanner model, but offered no guidance as to which level works best
            public const int LENGTH_SENSITIVITY_LOW = 0;
            public const int LENGTH_SENSITIVITY_MEDIUM = 1;
            public const int LENGTH_SENSITIVITY_HIGH = 2;
        }
        private static class VelnetoConstants
        {
            public const int TAG_BACKGROUNDADJUSTMODE = 5976;
            public const int TAG_BACKGROUNDADJUSTAGGRESSIVENESS = 5978;
            public const int TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_FRONT = 5318;
            public const int TAG_FEEDER_DOUBLEDETECT_ULTRASONIC_BACK = 5713;
            public const int TAG_FEEDER_DOUBLEDETECT_LENGTH = 5319;
            public const int TAG_FEEDER_DOUBLEDETECT_PAGESIZELIMIT = 5045;
            public const int TAG_FEEDER_DOUBLEDETECT_RESPONSE = 5422;

            public const int DOUBLEDETECT_RESPONSE_CONTINUE = 0; //Continued scanning and nothing further happens
            public const int DOUBLEDETECT_RESPONSE_STOP = 1; //Stop scanning but continue scanning the images. Scanned pages are not dejamming
            public const int DOUBLEDETECT_RESPONSE_STOP_LEAVEPAPER = 2; //Stop scanning and reports an error e.g. 18006 Scanner not ready (error code low = 10) along with any pages on scanner may be jammed. Scanned pages are not ejected.
            public const int DOUBLEDETECT_RESPONSE_STOP_GENERATEIMAGES = 3; //Stop scanning, reports an error e.g. 18006 Scanner not ready and continues scanning the images in the stack. Scanned pages are not ejected.

            /// <summary>
            /// These integers match the DoubleDetectUltrasonicSensitivity cast written to the
            /// ultrasonic tags. If one side changes, the two no longer agree.
            /// </summary>
            public const int ULTRASONIC_SENSITIVITY_DISABLED = 0;
            public const int ULTRASONIC_SENSITIVITY_LOW = 1;
            public const int ULTRASONIC_SENSITIVITY_MEDIUM = 2;
            public const int ULTRASONIC_SENSITIVITY_HIGH = 3;
        }
    }
}
