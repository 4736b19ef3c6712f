/*
 * Collects the scan-profile settings that differ from their defaults into labelled entries, drives
 * a scan session of one or more batches, and opens TWAIN sessions on a separate thread for
 * queries. GetAdvancedSettingDetails walks the profile lazily, choosing which label/value pairs to
 * yield by scanner family (through ScannerNameResolver) and by driver type. StartScanning checks
 * that a scanner is chosen, then calls ScannerManager once per batch and collects the pages. After
 * each batch, ContinueScanning asks the operator, by countdown or by dialog, whether to run
 * another batch. ScanSourceMapper stamps the profile's settings into a ScanSource record, and
 * StartScanningResult carries the pages, that record and a success flag back to the caller.
 * TwainScannerQueryService runs a caller's callback against an open TWAIN session on its own STA
 * thread and hands back a Task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Integrations.TokenServices;
using PriraTor.Scanning;
using PriraTor.Scanning.Twain;
using PriraTor.Server.Web.Compatibility.Common;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Stateless helpers: every method takes what it needs as parameters, so calls from different
    /// jobs share nothing but the ScannerManager singleton.
    /// </summary>
    internal static class ScanningUtil
    {
        /// <summary>
        /// Sentinel scanner name. ScannerIsSelected compares against it ignoring case, so "none" or
        /// "None" also mean no scanner was chosen.
        /// </summary>
        internal const string NO_SCANNER_NAME = "NONE";
        internal const string DEFAULT_SCANNER_NAME = "<<DEFAULTSCANNER>>";

        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated, and each enumeration
        /// builds a new resolver and walks the profile again. Each entry pairs a label with a
        /// value; a null value means the label alone says the option is on. Most checks key off
        /// current_scan_profile.ScannerDriverType, but the final custom-capability block keys off
        /// the driver_type argument, so a caller passing a different driver type changes only those
        /// last entries.
        /// </summary>
        internal static IEnumerable<AdvancedScanOption> GetAdvancedSettingDetails(ScanProfileConfiguration current_scan_profile,
                                                                           ScannerDriverTypes driver_type,
                                                                           ILogger logger)
        {
            // One resolver serves every scanner-family check below. It is built from the profile's
            // driver type, not from the driver_type argument.
            var scanner_name_resolver = new ScannerNameResolver(current_scan_profile.ScannerDriverType, logger);

            // Application selected colour processing
            if (current_scan_profile.UseColour == ScanColourModes.AutoColour ||
                current_scan_profile.UseColour == ScanColourModes.AutoMonochrome)
            {
                // Canon DR automatic colour options
                if (scanner_name_resolver.IsCanonDrSeries(current_scan_profile.Scanner) && 
                    current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    // Values come from ToString on the profile fields, so the text follows their
                    // types' default formatting.
                    yield return new AdvancedScanOption("Auto Colour Saturation", current_scan_profile.CanonAutoColourSaturationLevel.ToString());
                    yield return new AdvancedScanOption("Auto Colour Proportion", current_scan_profile.CanonAutoColourProportion.ToString());
                }

                // Velneto I or S series automatic colour options
                if (scanner_name_resolver.IsVelnetoIorSSeries(current_scan_profile.Scanner))
                {
                    // Under either auto-colour mode the sensitivity entry is always emitted for
                    // this family, whatever the driver type.
                    yield return new AdvancedScanOption("Auto Colour Sensitivity", Velneto.AutoColourSensitivityToName(current_scan_profile.VelnetoAutoColourContent));

                    // Amount and threshold only matter when sensitivity is Auto, so they are
                    // yielded only then. Any other sensitivity yields just the one entry above.
                    if (current_scan_profile.VelnetoAutoColourContent == VelnetoAutoColourSensitivities.Auto)
                    {
                        yield return new AdvancedScanOption("Auto Colour Amount", current_scan_profile.VelnetoAutoColourAmount.ToString());
                        yield return new AdvancedScanOption("Auto Colour Threshold", current_scan_profile.VelnetoAutoColourThreshold.ToString());
                    }
                }
            }

            // Detectors
            if (current_scan_profile.DoubleFeedDetectionType != DoubleFeedDetectionTypes.None)
            {
                if (current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.Ultrasonic))
                {
                    // A null value means the option has no setting to show. The label alone shows
                    // that ultrasonic detection is on.
                    yield return new AdvancedScanOption("Double Feed Detection Ultrasonic", null);

                    if (scanner_name_resolver.IsVelnetoIorSSeries(current_scan_profile.Scanner))
                    {
                        // Only the I/S family adds a sensitivity level. Other scanners get just
                        // the on/off entry above.
                        yield return new AdvancedScanOption("Ultrasonic Sensitivity", DoubleFeedDetectionSensitivtyNames.FromEnum(current_scan_profile.DoubleFeedDetectionSensitivity));
                    }
                }

                if (current_scan_profile.DoubleFeedDetectionType.HasFlag(DoubleFeedDetectionTypes.Length))
                {
                    // Formatted with two decimals, for example 3.5 becomes "3.50"; the decimal
                    // separator follows the current culture.
                    yield return new AdvancedScanOption("Double Feed Detection By Length", current_scan_profile.DoubleFeedDetectionLength.ToString("0.00"));
                }

                // Emitted whenever any detection type is set, whichever flag it is, but only for
                // the I/S family under TWAIN.
                if (scanner_name_resolver.IsVelnetoIorSSeries(current_scan_profile.Scanner) && current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    yield return new AdvancedScanOption("Action When Multifeed", VelnetoMultifeedResponseNames.FromEnum(current_scan_profile.VelnetoMultifeedResponse));
                }
            }

            if (current_scan_profile.UseScannerDeskew)
            {
                yield return new AdvancedScanOption("Deskew", null);
            }

            if (current_scan_profile.UseScannerNegateImage)
            {
                yield return new AdvancedScanOption("Negate", null);
            }

            // These generic options are listed only for TWAIN profiles. Under ISIS the same
            // profile flags are ignored here.
            if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
            {
                if (current_scan_profile.AutomaticRotate)
                {
                    yield return new AdvancedScanOption("Auto Rotate", null);
                }
                if (current_scan_profile.AutoSenseMedium)
                {
                    yield return new AdvancedScanOption("Auto Sense Medium", null);
                }
                if (current_scan_profile.NoiseFilter != NoiseFilterModes.None)
                {
                    yield return new AdvancedScanOption("Noise Filter", NoiseFilterNames.FromEnum(current_scan_profile.NoiseFilter));
                }
                // NoDots is the "off" value for punch-hole removal, so any other mode is shown by
                // its name.
                if (current_scan_profile.PunchHoleRemovalMode != PunchHoleRemovalModes.NoDots)
                {
                    yield return new AdvancedScanOption("Punch Hole Removal", PunchHoleRemovalModeNames.FromEnum(current_scan_profile.PunchHoleRemovalMode));
                }
                if (current_scan_profile.EnableMicr)
                {
                    yield return new AdvancedScanOption("MICR", null);
                }
                if (current_scan_profile.UseImprinter)
                {
                    yield return new AdvancedScanOption("Imprinter", null);
                }
            }

            // This family's background-smoothing flag is shown only when the profile's driver is
            // TWAIN.
            if (scanner_name_resolver.IsCanonDrSeries(current_scan_profile.Scanner))
            {
                if (current_scan_profile.CanonBackgroundSmoothing && current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    yield return new AdvancedScanOption("Background Smoothing", null);
                }
            }

            // I/S-family block. Some entries depend on the driver type and some on the colour
            // mode, so one profile can yield quite different lists under ISIS and under TWAIN.
            if (scanner_name_resolver.IsVelnetoIorSSeries(current_scan_profile.Scanner))
            {
                // Velneto specific TWAIN options
                if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    if (!String.IsNullOrEmpty(current_scan_profile.VendorProfileId))
                    {
                        // The vendor profile id is shown with a leading "#". An empty or null id
                        // adds no entry.
                        yield return new AdvancedScanOption("Vendor Profile", "#" + current_scan_profile.VendorProfileId);
                    }
                    // Paper source is always listed for this family under TWAIN, even at its
                    // default, unlike most entries, which appear only when set away from their off
                    // value.
                    yield return new AdvancedScanOption("Paper Source", Velneto.PaperSourceToName(current_scan_profile.VelnetoPaperSource));

                    if (current_scan_profile.VelnetoDocumentType != VelnetoDocumentTypes.None)
                    {
                        yield return new AdvancedScanOption("Document Type", Velneto.DocumentTypeToName(current_scan_profile.VelnetoDocumentType));
                    }
                    if (current_scan_profile.VelnetoFeederMode != VelnetoFeederModes.NormalMode)
                    {
                        yield return new AdvancedScanOption("Transport Handling", VelnetoFeederModeNames.FromEnum(current_scan_profile.VelnetoFeederMode));
                    }
                }

                // Velneto Transport Timeout settings
                if (current_scan_profile.UseScannerTransportTimeout)
                {
                    // ISIS shows only the timeout, while TWAIN also shows the timeout action.
                    // Other driver types yield nothing, even with the timeout enabled.
                    if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.ISIS)
                    {
                        // For example, a timeout of 30 gives "30 sec".
                        yield return new AdvancedScanOption("Roller Timeout", $"{current_scan_profile.ScannerTransportTimeoutSeconds} sec");
                    }
                    else if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                    {
                        yield return new AdvancedScanOption("Roller Timeout", $"{current_scan_profile.ScannerTransportTimeoutSeconds} sec");
                        yield return new AdvancedScanOption("Action When Timeout", VelnetoTransportTimeoutResponseNames.FromEnum(current_scan_profile.VelnetoTransportTimeoutResponse));
                    }
                }

                // Foreground boldness needs three things at once: a mode other than NoDetail, a
                // colour mode other than Monochrome, and TWAIN.
                if (current_scan_profile.VelnetoForegroundBoldnessMode != VelnetoForegroundBoldnessModes.NoDetail &&
                    current_scan_profile.UseColour != ScanColourModes.Monochrome &&
                    current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    yield return new AdvancedScanOption("Foreground Boldness", Velneto.ForegroundBoldnessModeToName(current_scan_profile.VelnetoForegroundBoldnessMode));
                    yield return new AdvancedScanOption("Boldness Aggressiveness", current_scan_profile.VelnetoForegroundBoldnessAggressiveness.ToString());
                }
                // Background smoothing is skipped in Monochrome. The aggressiveness entry is added
                // only under TWAIN and only for the Smart mode.
                if (current_scan_profile.VelnetoBkgdSmoothingMode != VelnetoBkgdSmoothingModes.None &&
                    current_scan_profile.UseColour != ScanColourModes.Monochrome)
                {
                    if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.ISIS)
                    {
                        yield return new AdvancedScanOption("Background Smoothing", Velneto.BackgroundSmoothingModeToName(current_scan_profile.VelnetoBkgdSmoothingMode));
                    }
                    else if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                    {
                        yield return new AdvancedScanOption("Background Smoothing", Velneto.BackgroundSmoothingModeToName(current_scan_profile.VelnetoBkgdSmoothingMode));
                        if (current_scan_profile.VelnetoBkgdSmoothingMode == VelnetoBkgdSmoothingModes.Smart)
                        {
                            yield return new AdvancedScanOption("Smoothing Aggressiveness", current_scan_profile.VelnetoBkgdSmoothingAggressiveness.ToString());
                        }
                    }
                }
                // The remaining image-processing options for this family are read only under
                // TWAIN.
                if (current_scan_profile.ScannerDriverType == ScannerDriverTypes.TWAIN)
                {
                    // Brightness and contrast is shown only when the mode is not Normal and the
                    // scan is not Monochrome.
                    if (current_scan_profile.VelnetoColourBrightnessMode != VelnetoColourBrightnessModes.Normal &&
                        current_scan_profile.UseColour != ScanColourModes.Monochrome)
                    {
                        yield return new AdvancedScanOption("Brightness and Contrast", VelnetoColourBrightnessModeNames.FromEnum(current_scan_profile.VelnetoColourBrightnessMode));
                    }
                    if (current_scan_profile.VelnetoColourBalanceMode != VelnetoColourBalanceModes.NoColourBalance)
                    {
                        yield return new AdvancedScanOption("Colour Balance", VelnetoColourBalanceModeNames.FromEnum(current_scan_profile.VelnetoColourBalanceMode));
                        // The aggressiveness value only goes with Automatic colour balance. Other
                        // balance modes list just their name.
                        if (current_scan_profile.VelnetoColourBalanceMode == VelnetoColourBalanceModes.Automatic)
                        {
                            yield return new AdvancedScanOption("Colour Balance Aggressiveness", current_scan_profile.VelnetoColourBalanceAutomaticAggressiveness.ToString());
                        }
                    }
                    // Blank page removal
                    switch (current_scan_profile.VelnetoBlankPageMode)
                    {
                        case VelnetoBlankPageModes.SizeBased:
                            yield return new AdvancedScanOption("Blank Page Removal By Size", $"{current_scan_profile.VelnetoBlankPageCompressedSize} KB");
                            break;
                        case VelnetoBlankPageModes.ContentBased:
                            yield return new AdvancedScanOption("Blank Page Removal By Content", $"{current_scan_profile.VelnetoBlankPageContentPercent}%");
                            break;
                    }

                    // Intelligent protection and paper jam response
                    if (current_scan_profile.VelnetoIntelligentDocumentProtectionLevel != VelnetoIntelligentDocumentProtectionLevels.None)
                    {
                        yield return new AdvancedScanOption("Intelligent Protection", Velneto.IntelligentDocumentProtectionLevelToName(current_scan_profile.VelnetoIntelligentDocumentProtectionLevel));
                        yield return new AdvancedScanOption("Action When Paper Jam", VelnetoPaperJamResponseNames.FromEnum(current_scan_profile.VelnetoPaperJamResponse));
                    }

                    // Streak removal
                    if (current_scan_profile.VelnetoStreakRemoval)
                    {
                        yield return new AdvancedScanOption("Streak Removal", null);
                        yield return new AdvancedScanOption("Streak Removal Aggressiveness", current_scan_profile.VelnetoStreakRemovalAggressiveness.ToString());
                    }

                    if (current_scan_profile.VelnetoSharpen != VelnetoSharpenModes.None)
                    {
                        yield return new AdvancedScanOption("Sharpen", VelnetoSharpenModeNames.FromEnum(current_scan_profile.VelnetoSharpen));
                    }

                    if (current_scan_profile.VelnetoOrthogonalRotation != VelnetoOrthogonalRotation.None)
                    {
                        yield return new AdvancedScanOption("Post Scan Rotation", VelnetoOrthogonalRotationNames.FromEnum(current_scan_profile.VelnetoOrthogonalRotation));
                    }
                }
            }

            // Keyed off the driver_type argument, not the profile's driver type.
            if (driver_type == ScannerDriverTypes.TWAIN)
            {
                // The null-conditional Any() == true treats a null collection the same as an empty
                // one, so neither adds an entry.
                if (current_scan_profile.TwainCustomCapabilities?.Any() == true)
                {
                    yield return new AdvancedScanOption("Custom Caps", null);
                }
                // A custom INI entry needs both non-empty settings and a non-empty path. Either
                // one alone adds nothing.
                if (current_scan_profile.TwainIniSettings?.Any() == true && !string.IsNullOrEmpty(current_scan_profile.TwainIniPath))
                {
                    yield return new AdvancedScanOption("Custom INI", null);
                }
                if (current_scan_profile.TwainCustomDataSettings?.Any() == true)
                {
                    yield return new AdvancedScanOption("Custom Data", null);
                }
                if (current_scan_profile.UseTWAINMemoryTransferMode)
                {
                    yield return new AdvancedScanOption("Memory Transfer", null);
                }
                // sRGB output is reported only when auto brightness is on, the resolver matches
                // its fi-series check, and the scan is not Monochrome.
                if (current_scan_profile.AutoBrightness && scanner_name_resolver.IsFujitsuFiSeries(current_scan_profile.Scanner) &&
                    current_scan_profile.UseColour != ScanColourModes.Monochrome)
                {
                    yield return new AdvancedScanOption("sRGB Output", null);
                }
            }
            else if (driver_type == ScannerDriverTypes.ISIS)
            {
                // ISIS-only entries. The custom INI check mirrors the TWAIN one above but reads
                // the ISIS settings and path.
                if (current_scan_profile.UseISISNetworkServer)
                {
                    yield return new AdvancedScanOption("Use ISIS Network Server", null);
                }
                if (current_scan_profile.IsisCustomTags?.Any() == true)
                {
                    yield return new AdvancedScanOption("Custom Tags", null);
                }

                if (current_scan_profile.IsisIniSettings?.Any() == true && !string.IsNullOrEmpty(current_scan_profile.IsisIniPath))
                {
                    yield return new AdvancedScanOption("Custom INI", null);
                }
            }
        }

        /// <summary>
        /// Decides whether StartScanning's do-while loop runs another batch. It returns true only
        /// when multiple scans are allowed, the profile keeps the TWAIN source open
        /// (CloseTwainAfterScan is false), the batch result is AdfAFed, AdfBFed or None, and the
        /// operator does not cancel. Every other result falls through to "Not continuing".
        /// </summary>
        private static bool ContinueScanning(ScanProfileConfiguration scan_profile,
                                             ScannerResult scan_result,
                                             bool allow_multiple_scans,
                                             Core.Common.AppContext app_context,
                                             IItemProgressFactory item_progress_factory,
                                             System.Windows.Forms.IWin32Window owner,
                                             ILogger logger)
        {
            try
            {
                if (allow_multiple_scans && !scan_profile.CloseTwainAfterScan)
                {
                    switch (scan_result)
                    {
                        case ScannerResult.AdfAFed:
                        case ScannerResult.AdfBFed:
                        case ScannerResult.None:
                            {
                                // ScanDelaySeconds selects the prompt. A value of 0 or more gives
                                // a timed countdown, -1 gives a modal Scan/Cancel dialog, and
                                // anything else (for example -2) is logged as invalid and stops
                                // scanning.
                                if (scan_profile.ScanDelaySeconds >= 0)
                                {
                                    // Raised to at least one second so a zero delay still gives a
                                    // one-second cancel window. For example, a delay of 0 gives 1
                                    // second, and a delay of 4 gives 4 seconds and progress steps
                                    // 1 to 4.
                                    var max_scan_seconds = Math.Max(scan_profile.ScanDelaySeconds, 1);

                                    logger.LogInformation($"Prompting operator to continue scanning in {scan_profile.ScanDelaySeconds} seconds");

                                    // The progress item's range is the number of countdown
                                    // seconds, starting at 0. It is disposed by the using block on
                                    // every exit path, including the early return.
                                    using (var progress = item_progress_factory.CreateItemProgress("Appending Pages", "Place the next page on the scanner now...", max_scan_seconds, 0))
                                    {
                                        for (int i = 0; i < max_scan_seconds; i++)
                                        {
                                            // Each second is split into five 200 ms waits, so
                                            // cancellation is seen within about a fifth of a
                                            // second. Wait() blocks the calling thread for the
                                            // whole countdown.
                                            for (int j = 0; j < 5; j++)
                                            {
                                                // This break leaves only the inner loop. The check
                                                // after it sees the same flag and returns false.
                                                if (progress.UserCancelled)
                                                {
                                                    break;
                                                }
                                                Task.Delay(200).Wait();
                                            }
                                            if (progress.UserCancelled)
                                            {
                                                logger.LogInformation("User cancelled - Scanning completed");
                                                progress.Complete("User cancelled");
                                                return false;
                                            }
                                            else
                                            {
                                                // Reports i + 1, so after the last second the bar
                                                // reaches max_scan_seconds.
                                                progress.Update("Place the next page on the scanner now...", (i + 1));
                                            }
                                        }
                                        logger.LogInformation("Scanning next page");
                                        progress.Complete("Scanning next page ...");
                                        // Reaching the end of the countdown without a cancel
                                        // counts as "continue". The operator does not have to
                                        // confirm.
                                        return true;
                                    }
                                }
                                else if (scan_profile.ScanDelaySeconds == -1)
                                {
                                    logger.LogInformation("Prompting operator to continue scanning");

                                    using (var custom_message_box = new CustomMessageBox_Dialog(app_context, logger))
                                    {
                                        // The button values double as return codes: 0 means scan
                                        // the next page and 1 means cancel.
                                        const int SCAN_NEXT_PAGE_RESPONSE = 0;
                                        const int CANCEL_SCANNING_RESPONSE = 1;
                                        var button_group = new List<CustomMessageBox_Dialog.CustomMessageBoxButton<int>>();
                                        button_group.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Scan", SCAN_NEXT_PAGE_RESPONSE, ""));
                                        button_group.Add(new CustomMessageBox_Dialog.CustomMessageBoxButton<int>("&Cancel", CANCEL_SCANNING_RESPONSE, ""));

                                        const int SCAN_NEXT_PAGE_DEFAULT_RESPONSE = SCAN_NEXT_PAGE_RESPONSE;
                                        // The dialog is modal on owner. Any response other than
                                        // the Scan value ends the loop.
                                        int response = custom_message_box.ShowCustomMessageBoxDialog<int>(owner, "Place the next page on the scanner now...",
                                            button_group, CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, SCAN_NEXT_PAGE_RESPONSE, CANCEL_SCANNING_RESPONSE, string.Empty);
                                        if (response == SCAN_NEXT_PAGE_DEFAULT_RESPONSE)
                                        {
                                            logger.LogInformation("Scanning next page");
                                            return true;
                                        }
                                        else
                                        {
                                            logger.LogInformation("User cancelled - Scanning completed");
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // An unsupported delay setting stops scanning rather than
                                    // guessing a behaviour. The batch already scanned is kept by
                                    // the caller.
                                    logger.LogWarning($"Invalid scan delay '{scan_profile.ScanDelaySeconds}' specified");
                                    return false;
                                }
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while prompting is logged and then falls through to return false,
                // so a failing prompt ends scanning instead of propagating into StartScanning.
                logger.LogError("{ex}", ex);
            }
            logger.LogInformation("Not continuing scanning");
            return false;
        }

        /// <summary>
        /// Case-insensitive comparison under the current culture. Null or empty names are not equal
        /// to the sentinel, so they count as selected.
        /// </summary>
        internal static bool ScannerIsSelected(string scanner_name)
        {
            return !string.Equals(scanner_name, NO_SCANNER_NAME, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Runs one scan session: checks that a scanner is available, then loops batch by batch
        /// through ScannerManager, adding each batch's pages, until ContinueScanning returns false.
        /// Failures are turned into a result with Succeeded false rather than thrown.
        /// </summary>
        internal static async Task<StartScanningResult> StartScanning(string target_folder,
                                                               ScanProfileConfiguration scan_profile,
                                                               int pages_to_scan,
                                                               bool allow_multiple_scans,
                                                               PriraTor.Configuration.Models.JobConfiguration job,
                                                               Core.Common.ReplacePlaceholdersDelegate replace_placeholders,
                                                               Core.Common.AppContext app_context,
                                                               IScannerSelectionViewManager scanner_selection_view_manager,
                                                               IScanViewManager scan_view_manager,
                                                               IItemProgressFactory item_progress_factory,
                                                               System.Windows.Forms.IWin32Window owner,
                                                               ILogger logger)
        {
            // Collects pages across every batch, so a later cancelled batch still returns the
            // pages from the earlier ones.
            List<ScannedPage> scannedPages = new List<ScannedPage>();

            try
            {
                var scan_count = 0;
                // With the workstation default enabled, scanning goes ahead even when no default
                // scanner is set; only a warning is logged. The profile's own Scanner is not
                // checked in this branch.
                if (app_context.AppConfig.UseDefaultScanner)
                {
                    if (!string.IsNullOrEmpty(app_context.AppConfig.DefaultScanner))
                    {
                        logger.LogDebug($"Using workstation default scanner selection {app_context.AppConfig.DefaultScanner} for this job.");
                    }
                    else
                    {
                        logger.LogWarning("'Use workstation default scanner' is enabled, but no scanner is selected.");
                    }
                }
                else if (ScannerIsSelected(scan_profile.Scanner))
                {
                    logger.LogDebug($"Using job scanner selection {scan_profile.Scanner} for this job.");
                }
                else
                {
                    // The one path that refuses to scan without an exception. The finally block
                    // below still runs for it.
                    LoggingNotification.LogWarningAndShowUser($"Unable to start scanning, Job has no scanner configured.", new AppWindowTitle().Value);
                    return new StartScanningResult() { Succeeded = false };
                }
                logger.LogInformation($"Scan job '{job.Name}' using scan profile '{scan_profile.Name}'");

                // Starts as None, a value ContinueScanning accepts for continuing. After the loop
                // it holds the result of the last batch only.
                var scanner_result = ScannerResult.None;
                ScanBatchResult scan_batch_result = null;

                do
                {
                    // The counter only numbers batches in the log.
                    scan_count++;
                    logger.LogInformation("Starting scan #{Count}", scan_count);

                    // The enhancement profile is looked up again on every pass. When none is
                    // selected, a no-enhancement profile is used, so ScannerManager never receives
                    // null.
                    var selected_enhanced_profile_cfg = JobUtil.GetSelectedEnhancementProfile(job, DocumentSources.Scanner, logger);
                    if (selected_enhanced_profile_cfg == null)
                    {
                        selected_enhanced_profile_cfg = NoEnhanceProfileConfiguration.Create();
                    }

                    // Every batch asks for the same pages_to_scan. The UI and owner are passed
                    // through so ScannerManager can show scanner selection and scan views.
                    scan_batch_result = await ScannerManager.Instance.StartScanning(target_folder,
                                                                                    job,
                                                                                    scan_profile,
                                                                                    selected_enhanced_profile_cfg,
                                                                                    replace_placeholders,
                                                                                    pages_to_scan,
                                                                                    app_context,
                                                                                    scan_view_manager,
                                                                                    scanner_selection_view_manager,
                                                                                    owner);

                    scanner_result = scan_batch_result.Result;
                    // Batches with no pages add nothing to the list but still set scanner_result,
                    // which drives ContinueScanning and Succeeded.
                    if (scan_batch_result.PageCount > 0)
                    {
                        scannedPages.AddRange(scan_batch_result.Pages);
                        // Throughput is skipped for single-page batches and zero elapsed time; the
                        // zero check avoids dividing by zero. The estimate counts the gaps between
                        // pages: 11 pages in 20 seconds gives 60 × 10 / 20 = 30 images per minute.
                        if (scan_batch_result.PageCount != 1 && scan_batch_result.TimeElapsed != Duration.Zero)
                        {
                            var time_elapsed_seconds = scan_batch_result.TimeElapsed.TotalSeconds;

                            logger.LogInformation($"{scan_batch_result.PageCount} pages scanned in {time_elapsed_seconds.ToString("0.00")} seconds");
                            var scanner_throughput_images_per_minute = 60d * (Convert.ToDouble(scan_batch_result.PageCount - 1) / Convert.ToDouble(time_elapsed_seconds));
                            logger.LogInformation($"Scanner throughput estimated at {scanner_throughput_images_per_minute:0.00} images per minute");
                        }
                    }
                } while (ContinueScanning(scan_profile, scanner_result, allow_multiple_scans, app_context, item_progress_factory, owner, logger));

                // Built once after the loop, from the profile rather than from any batch.
                // Succeeded below depends only on the last batch not being Cancelled, even when
                // earlier batches returned pages.
                var scanSource = ScanSourceMapper.Map(scan_profile);

                // Only the last batch's scanner info supplies the serial number. Without it,
                // SerialNumber keeps whatever Map left there.
                if (scan_batch_result?.ScannerInfo != null)
                {
                    scanSource.SerialNumber = scan_batch_result.ScannerInfo.SerialNumber;
                }

                // Set output variables
                return new StartScanningResult
                {
                    Succeeded = (scanner_result != ScannerResult.Cancelled),
                    ScanSource = scanSource,
                    Pages = scannedPages
                };
            }
            catch (Exception ex)
            {
                // An exception discards pages scanned so far. The returned result keeps the
                // default empty Pages and a null ScanSource.
                logger.LogError("{ex}", ex);
                return new StartScanningResult() { Succeeded = false };
            }
            finally
            {
                // Runs on every exit, including the early no-scanner return and the exception
                // path, so with an ISIS network server all scanner interfaces are unloaded after
                // each session.
                if (scan_profile.UseISISNetworkServer)
                {
                    ScannerManager.Instance.UnloadAllScannerInterfaces();
                }
            }
        }
    }

    /// <summary>
    /// Copies the profile's scan settings into a ScanSource record stamped with the current
    /// system-clock instant. It reads the profile only and changes nothing.
    /// </summary>
    internal static class ScanSourceMapper
    {
        public static ScanSource Map(ScanProfileConfiguration scan_profile)
        {
            // Halftone and dropout count as in use whenever their text is not "(None)", compared
            // without case under the invariant culture. A null value therefore also counts as in
            // use.
            return new ScanSource
            {
                // record metadata
                CreatedInstant = NodaTime.SystemClock.Instance.GetCurrentInstant(),

                // scan profile
                ProfileName = scan_profile.Name,
                ScannerName = scan_profile.Scanner,
                Resolution = scan_profile.Density,
                AutomaticDocumentFeeder = scan_profile.UseADF,
                Duplex = scan_profile.UseDuplex,
                Landscape = scan_profile.UseLandscape,
                ScanAhead = scan_profile.UseScannerScanAhead,
                MemoryTransfer = scan_profile.UseTWAINMemoryTransferMode,
                ColourType = scan_profile.UseColour,

                // paper properties
                PaperSize = scan_profile.PaperSize,
                CustomHeight = (decimal)scan_profile.CustomHeight,
                CustomWidth = (decimal)scan_profile.CustomWidth,

                // image edit properties
                Negate = scan_profile.UseScannerNegateImage,
                Deskew = scan_profile.UseScannerDeskew,
                UseHalftone = !string.Equals(scan_profile.HalfTones, "(None)", StringComparison.InvariantCultureIgnoreCase),
                Halftone = scan_profile.HalfTones,
                UseDropout = !string.Equals(scan_profile.Dropout, "(None)", StringComparison.InvariantCultureIgnoreCase),
                Dropout = scan_profile.Dropout,

                // image appearance properties
                HasBrightness = scan_profile.ScannerHasBrightness,
                Brightness = (decimal)scan_profile.Brightness,
                HasContrast = scan_profile.ScannerHasContrast,
                Contrast = (decimal)scan_profile.Contrast,
                HasThreshold = scan_profile.ScannerHasThreshold,
                Threshold = (decimal)scan_profile.Threshold
            };
        }
    }

    /// <summary>
    /// Return value of StartScanning. On failure only Succeeded is set.
    /// </summary>
    internal class StartScanningResult
    {
        public bool Succeeded { get; set; }

        public ScanSource ScanSource { get; set; }

        /// <summary>
        /// Defaults to an empty array, so results from failure paths never carry null Pages.
        /// </summary>
        public IReadOnlyList<ScannedPage> Pages { get; set; } = Array.Empty<ScannedPage>();
    }


    /// <summary>
    /// Provides a query interface for TWAIN scanner properties that runs on
    /// a dedicated STA thread without blocking the UI thread.
    /// </summary>
    internal sealed class TwainScannerQueryService
    {
        /// <summary>
        /// All four values are held from construction and reused by every session this instance
        /// opens.
        /// </summary>
        private readonly Core.Common.AppContext _appContext;
        private readonly string _scannerName;
        private readonly ScanProfileConfiguration _scanProfile;
        private readonly ILogger _logger;

        /// <summary>
        /// Only stores its arguments. No TWAIN work happens until QueryOnNewThread runs.
        /// </summary>
        public TwainScannerQueryService(
            Core.Common.AppContext app_context,
            string scanner_name,
            ScanProfileConfiguration scan_profile,
            ILogger logger)
        {
            _appContext = app_context;
            _scannerName = scanner_name;
            _scanProfile = scan_profile;
            _logger = logger;
        }

        /// <summary>
        /// Must only ever be called from the STA thread.
        /// </summary>
        private TwainScanner OpenSession()
        {
            // Each session gets its own notification adapter, which passes TwainScanner's warnings
            // to LoggingNotification.
            var notification_service = new UserNotificationService();
            var scanner = new TwainScanner(
                _appContext.LegacyTwain, notification_service, _logger);

            try
            {
                // Selection gets the DeepClone result rather than _scanProfile itself. Both out
                // values from selection are discarded.
                var scan_profile = _scanProfile.DeepClone();
                // A failed lookup or a failed session open both become a plain Exception with a
                // message for the user. The thread in QueryOnNewThread turns it into a faulted
                // Task.
                if (!scanner.SelectScannerByName(
                        _scannerName, scan_profile, out _, out _))
                {
                    throw new Exception("Scanner not found: " + _scannerName);
                }

                if (!scanner.OpenSession(out _))
                {
                    throw new Exception(
                        "Scanner not found. Is the scanner turned off or unplugged?");
                }

                // On success the caller owns the open scanner and must dispose it;
                // QueryOnNewThread does this with a using block.
                return scanner;
            }
            catch (Exception)
            {
                // On failure the caller never receives the scanner, so it is disposed here before
                // the exception is rethrown.
                scanner.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs <paramref name="callback"/> on a dedicated STA thread with an
        /// open TWAIN session, then closes the session. Returns a Task that
        /// completes when the callback is done, so the caller can await it
        /// without blocking the UI thread.
        /// </summary>
        public Task QueryOnNewThread(
            Action<TwainScanner> callback)
        {
            // The callback's outcome is passed back only through this source: SetResult on
            // success, SetException on any failure.
            var tcs = new TaskCompletionSource();

            // The thread runs OpenSession, then the callback, then disposal. An exception from
            // opening or from the callback faults the Task instead of ending the process.
            var thread = new Thread(() =>
            {
                try
                {
                    using (var scanner = OpenSession())
                    {
                        callback(scanner);
                        // Set inside the using block, so the Task completes when the callback
                        // returns; the session is disposed just after, still on this thread.
                        tcs.SetResult();
                    }
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            })
            {
                Name = "TWAIN Scanner Query",
            };

            // The apartment state is set before Start, since it cannot be changed once the thread
            // is running.
            thread.SetApartmentState(ApartmentState.STA);
            // A foreground thread, so the process stays alive until the query finishes, even if
            // the UI closes first.
            thread.IsBackground = false;
            thread.Start();

            return tcs.Task;
        }
    }

    /// <summary>
    /// Connects IUserNotificationService to the static LoggingNotification so scanner code can warn
    /// the user without referring to it directly.
    /// </summary>
    internal sealed class UserNotificationService : IUserNotificationService
    {
        public void LogWarningAndShowUser(string error_message, string caption_text)
        {
            LoggingNotification.LogWarningAndShowUser(error_message, caption_text);
        }

        /// <summary>
        /// The severe variant calls the same LogWarningAndShowUser as the plain one, so both look
        /// the same to the user.
        /// </summary>
        public void LogWarningSevereAndShowUser(string error_message, string caption_text)
        {
            LoggingNotification.LogWarningAndShowUser(error_message, caption_text);
        }
    }
}
