namespace PriraTor.Scanning.Twain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Drarivan.TwainProSdk;
    using PriraTor.Configuration.Models;
    // using PriraTor.Environment.Computer; -- that namespace stands nowhere and nothing here uses it
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Logging.Abstractions;

    public partial class TwainScanner
    {
        /// <summary>
        /// Runs one scan batch end to end: writes driver settings, reopens the TWAIN session,
        /// checks the device is online, sets capabilities, then transfers pages. Every failure path
        /// returns a ScannerError result instead of throwing, and the finally block always closes
        /// the session.
        /// </summary>
        private ScanBatchResult ScanBatchInternal(
            ScanProfileConfiguration scan_profile,
            IScanContext scan_context,
            string target_folder,
            int pages_to_scan,
            bool scanned_side_one,
            System.Windows.Forms.IWin32Window owner)
        {
            try
            {
                // These fields are per-batch state that later steps and page handlers read, so
                // they are reset before anything else runs to stop values leaking from a previous
                // batch.
                _capIndicatorsEnabled = false;
                _scanContext = scan_context;
                _targetFolder = target_folder;
                _readMicrFromExtendedImageInfo = false;

                //=================================================================
                // Step 0 - destroy any running scanner session
                //=================================================================

                var auto_detect_colour = false;

                // Driver ini files are only written when the profile drives the scanner; otherwise
                // the driver keeps whatever the user last set in its own UI.
                if (scan_profile.UseTwainSettings)
                {
                    // Both automatic modes count as auto detection, so AutomaticBlackWhite also
                    // reaches the Fujitsu ini writer and the advanced settings as true.
                    auto_detect_colour = scan_profile.UseColour == ScanColourModes.Automatic ||
                        scan_profile.UseColour == ScanColourModes.AutomaticBlackWhite;

                    _logger.LogDebug(
                        $"Using TWAIN Auto Colour Detection = {auto_detect_colour}");

                    // Only the first matching vendor branch runs. A Fujitsu scanner using the
                    // PaperStream IP driver gets no vendor ini here and relies on the custom
                    // settings below.
                    if (_scannerOverrides.IsCanonDrSeries)
                    {
                        SetCanonScannerSettingsViaIniFile(scan_profile, _scannerName);
                    }
                    else if (_scannerOverrides.IsFujitsuFiSeries &&
                        !_scannerOverrides.IsFujitsuPaperStreamIpDriver)
                    {
                        SetFujitsuScannerSettingsViaIniFile(scan_profile, _scannerName, auto_detect_colour);
                    }
                    else if (_scannerOverrides.IsPanasonicKvSeries)
                    {
                        SetPanasonicScannerSettingsViaIniFile(scan_profile, _scannerName);
                    }
                    else if (_scannerOverrides.IsEpsonSupportedSeries)
                    {
                        SetEpsonScannerSettingsViaIniFile(
                            scan_context, scan_profile, _scannerName, _scannerOverrides);
                    }

                    // Custom ini settings are written after the vendor ones, so when both target
                    // the same file and keys the custom values are the ones left in place.
                    if (scan_profile.UseCustomScannerSettings)
                    {
                        // write scanner settings to where the TWAIN driver will find them
                        if ((scan_profile.TwainIniSettings ?? new List<string>()).Any() &&
                            !string.IsNullOrEmpty(scan_profile.TwainIniPath))
                        {
                            SetSettingsViaIniFile(scan_profile, scan_context);
                        }
                    }
                }

                // ensure nothing is open in case of a previous fault on local scanner
                CloseSession();

                // The DSM version and transfer mode are chosen after CloseSession and before
                // OpenSession, so they apply to the session that is about to open.
                SetDsmVersion(scan_profile, _scannerOverrides);

                SetTransferMode(scan_profile);

                // Defaults to showing the driver UI; only profiles that use TWAIN settings can
                // turn it off below.
                var show_user_interface = true;

                // if we're using Twain settings and the scanner is a Colortrac
                // then we won't support anything other than showing the UI
                //
                // based on the scanner's super user manual:
                // http://www.colortrac.com/support/technical-documentations/userguides/smartlf-scr-super-user-manual.pdf
                //
                // "ADF Mode" and "Built-in UI" is iffy
                // "Built-in UI" can be prepopulated with values but it shows the scanner's UI
                // "Silent UI" always hides the scanner's UI but *cannot* be prepopulated
                // "Driver GUI" always shows the scanner's UI
                //
                // we can pre-populate the scanner configuration UI and hide
                // the driver GUI when "Built-in UI" is enabled
                // BUT pre-populating the combo boxes and text boxes is in
                // the English version of the Colortrac TWAIN driver
                //
                // we would need to write our own Colortrac ADF TWAIN wrapper
                // based on the manual to have this supported so for the moment
                // we simply force the UI to be displayed with auto detection
                // unless we use our own scanner drivers ie the thind party UI
                // was disabled

                if (scan_profile.UseTwainSettings)
                {
                    // for the moment a hard-coded grep will have to do
                    // this could change to a value in scanners.json but
                    // then we lose auto detection of enum values

                    if (Regex.IsMatch(_scannerName, "^Colortrac SmartLF TWAIN",
                        RegexOptions.IgnoreCase))
                    {
                        // Colortrac SmartLF scanners always keep the driver UI even when the
                        // profile supplies its own settings.
                        _logger.LogInformation(
                            "Scanner does not support non-UI mode, forcing show UI");
                        show_user_interface = true;
                    }
                    else
                    {
                        // we're using settings from script so USE THEM!
                        show_user_interface = false;
                    }
                }

                //=================================================================
                // Step 1: Open a TWAIN session
                //=================================================================
                if (!OpenSession(out var failure_reason))
                {
                    // if open session failed, we display a message
                    if (!string.IsNullOrEmpty(failure_reason))
                    {
                        // An empty failure reason means the failure is not shown to the user, but
                        // the batch still ends as a ScannerError.
                        _userNotificationService.LogWarningAndShowUser(failure_reason, string.Empty);
                    }

                    // The finally block still calls CloseSession, so a half-opened session is torn
                    // down.
                    return new ScanBatchResult(ScannerResult.ScannerError);
                }

                // Pumps the message loop so the window stays responsive while the driver works on
                // the UI thread.
                System.Windows.Forms.Application.DoEvents();

                //==================================================================
                // Compare device BUSY. Hp reports busy the whole scanning process
                //==================================================================
                if (!IsDeviceOnline())
                {
                    // SCANNER_OFFLINE_TIPS is a format string whose {0} receives the scanner name.
                    _userNotificationService.LogWarningAndShowUser(string.Format(SCANNER_OFFLINE_TIPS, _scannerName), string.Empty);
                    return new ScanBatchResult(ScannerResult.ScannerError);
                }

                //=================================================================
                // Step 2 - configure scanner capabilities
                //=================================================================
                if (scan_profile.UseTwainSettings)
                {
                    // Negative page counts are clamped to 0 before they reach the advanced
                    // settings.
                    pages_to_scan = Math.Max(0, pages_to_scan);
                    var basic_settings_ok = ConfigureBasicScanSettings(
                        scan_context, scan_profile, scanned_side_one, out var cancelled);

                    // A cancellation reported while applying basic settings is returned as
                    // Cancelled rather than as an error.
                    if (!basic_settings_ok)
                    {
                        return new ScanBatchResult(
                            cancelled ? ScannerResult.Cancelled : ScannerResult.ScannerError);
                    }

                    // when using auto-colour detection self.ScannerColourType will be
                    // TWPT_RGB and self.ScannerBitDepth = 8 so the colour type & bit depth from
                    // the scan profile won't be applied and so any images detected as mono
                    // will actually have a bit depth of 8 bits instead of 1 bit
                    //
                    // for Ricoh scanners, if auto detect colour is enabled, pixel type = TWPT_RGB
                    // no matter what.  This causes problems when scanning mono documents
                    // because the resulting bitdepth is set to 8 instead of 1 per pixel
                    //
                    // we can reload auto detected colour after configuring the scanner
                    // but it means alot of clutter in ScanToImageFolderBatch and various others
                    // which makes calling ScanBatchInternal more error prone

                    ConfigureAdvancedScanSettings(scan_profile, scan_context, auto_detect_colour, pages_to_scan);
                }
                else
                {
                    // ensure the scanner feeds the page regardless of page size
                    if (DoesCurrentScannerRequireUndefinedImageSize(_scannerName, _scannerOverrides))
                    {
                        // The third argument is the value written: 1 turns ICAP_UNDEFINEDIMAGESIZE
                        // on and 0 turns it off. Both branches write it explicitly so a value left
                        // from an earlier session does not carry over.
                        SetScannerCapabilityValue(
                            CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 1, "ICAP_UNDEFINEDIMAGESIZE");
                    }
                    else
                    {
                        SetScannerCapabilityValue(
                            CapabilityIds.ICAP_UNDEFINEDIMAGESIZE, true, 0, "ICAP_UNDEFINEDIMAGESIZE");
                    }

                    // Auto border detection is written explicitly on or off, for the same reason
                    // as the image size setting above.
                    if (DoesCurrentScannerNeedAutoBorderDetection(_scannerName))
                    {
                        SetScannerCapabilityValue(
                            CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 1, "ICAP_AUTOMATICBORDERDETECTION");
                    }
                    else
                    {
                        SetScannerCapabilityValue(
                            CapabilityIds.ICAP_AUTOMATICBORDERDETECTION, true, 0, "ICAP_AUTOMATICBORDERDETECTION");
                    }
                }

                System.Windows.Forms.Application.DoEvents();
                // Scanner globals are read after the capabilities are set and before the transfer
                // starts.
                var scanner_info = ReadScannerGlobals();

                // NOTE: we must defer scanner port detection until most
                // capabilities have been set because of the Canon driver

                var (scan_result, new_images) = StartSession(scan_context, target_folder, show_user_interface, owner);

                // scanner_info is only returned on the success path; error results carry no
                // globals.
                return new ScanBatchResult(scan_result, new_images, scanner_info);
            }
            catch (Exception ex)
            {
                // Any unexpected exception turns into a ScannerError result, so callers never see
                // an exception from this method.
                _logger.LogError("{ex}", ex);
                return new ScanBatchResult(ScannerResult.ScannerError);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so no TWAIN session
                // outlives the batch.
                CloseSession();
            }
        }
    }
}
