/*
 * Loads a scan profile into ScanViewModel, writes the view model back into a profile, and manages
 * the job's set of named scan profiles and its scanner choice. The profiles live in _scanProfiles,
 * keyed by name, and _currentScanProfile is the one shown. Every add, copy, rename, delete and
 * scanner-select action first calls SaveScanProfileSettings, so edits on screen reach the current
 * profile before it changes, and the action stops if that validation fails.
 * _previousScannerAndMode caches the last scanner and colour-mode pair that was initialised, so
 * the device is not queried again when neither has changed. SaveScanTabSettings finally copies
 * deep clones of all profiles into the job.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Placeholders;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters;
internal partial class JobEditorTypePresenter : IJobEditorTypePresenter
{
    /// <summary>
    /// Makes scan_profile current and shows it. _currentScanProfile is assigned before the try, so
    /// it changes even if loading throws. _selectingScanProfile is cleared in finally, so it never
    /// stays true after an exception.
    /// </summary>
    private void SelectScanProfile(ScanProfileConfiguration scan_profile, bool refresh_scan_profiles_list = true)
    {
        _selectingScanProfile = true;
        _currentScanProfile = scan_profile;
        try
        {
            if (refresh_scan_profiles_list)
            {
                // Rebuilds the drop-down from the dictionary keys in case-insensitive natural
                // order, so "Profile 2" sorts before "Profile 10". Callers pass false when the set
                // of names has not changed.
                ScanViewModel.ScanningProfiles = _scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
            }

            _logger.LogInformation($"Selecting scan profile '{scan_profile.Name}'");
            // The list is refreshed first, so that a newly added or renamed name already exists in
            // the list when it is selected.
            ScanViewModel.SelectedScanningProfile = scan_profile.Name;

            LoadScanProfile(scan_profile);
        }
        finally
        {
            _selectingScanProfile = false;
        }
    }

    /// <summary>
    /// Works in a fixed order: resolve the scanner name, initialise the device if the scanner or
    /// mode changed, pick the driver interface, trim the colour options to what the device reports,
    /// fall back from unsupported auto modes, copy the plain settings, then rebuild the halftones.
    /// The colour-option and halftone steps read _currentScannerDetails, so they depend on the
    /// initialisation step that comes before them.
    /// </summary>
    private void LoadScanProfile(ScanProfileConfiguration scan_profile)
    {
        string scanner = scan_profile.Scanner ?? string.Empty;
        // The colour is kept in a local because it may be downgraded below before it is shown.
        ScanColourModes colour = scan_profile.UseColour;

        // When the workstation default is in use, the scanner named in the profile is ignored and
        // the app config's default takes its place.
        if (_usingDefaultScanner)
        {
            scanner = _appContext.AppConfig.DefaultScanner ?? string.Empty;
            if (scanner == "<<DEFAULTSCANNER>>")
            {
                // special case where the app config is telling us to always use the system default scanner
                scanner = ScannerManager.Instance.GetDefaultScanner(scan_profile, scan_profile.ScannerDriverType, _appContext);
            }
            _logger.LogInformation($"Using the workstation default scanner: '{scanner}'");
            // The tooltip is set only on this branch and is not reset on the other one.
            ScanViewModel.SelectedScannerTooltip = DEFAULT_SCANNER_TOOLTIP;
        }

        // set the scanner
        if (!string.IsNullOrEmpty(scanner))
        {
            // An empty or null name becomes the "NONE" sentinel, which the checks below and
            // ClearScanner compare against.
            ScanViewModel.SelectedScanner = scanner;
        }
        else
        {
            ScanViewModel.SelectedScanner = "NONE";
            _logger.LogDebug("LoadScanProfile: No scanner selected for this job");
        }

        // initialise scanner
        if (ScanViewModel.EnableScanningUsingThisProfile && ScanViewModel.SelectedScanner != "NONE")
        {
            // The device is initialised only when scanning is enabled and a real scanner is
            // chosen. Otherwise _currentScannerDetails keeps whatever it last held.
            _logger.LogDebug("LoadScanProfile: Initialising scanner");
            // The mode name comes from the colour stored in the profile being loaded, because the
            // colour option shown is only updated further down.
            string selectedModeName = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[colour].Name;
            // The key combines the scanner with the colour-mode name. Keeping the same scanner but
            // switching, say, from Colour to GrayScale gives a new key, so the device is queried
            // again for that mode.
            string currentScannerAndMode = ScannerAndMode(ScanViewModel.SelectedScanner, selectedModeName);
            // When the key matches the last one, the cached _currentScannerDetails are reused
            // without touching the device.
            if (_previousScannerAndMode != currentScannerAndMode)
            {
                PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacer();

                // Wraps the placeholder replacer so the scanner manager can expand placeholders in
                // the job and profile text.
                ReplacePlaceholdersDelegate replace_placeholders_delegate = (string text) =>
                {
                    return placeholder_replacer.Replace(text);
                };
                _currentScannerDetails = new ScannerDetails();
                // Because this is an out argument, the call always replaces
                // _currentScannerDetails, whether it succeeds or fails.
                if (ScannerManager.Instance.SetScannerFromCurrentJob(_job, scan_profile, _appContext, replace_placeholders_delegate, out _currentScannerDetails))
                {
                    _logger.LogDebug("LoadScanProfile: Scanner successfully initialised");
                }
                else
                {
                    _logger.LogDebug("LoadScanProfile: Scanner initialisation FAILED");
                }
            }
            else
            {
                _logger.LogDebug("LoadScanProfile: Scanner has not changed from " + _previousScannerAndMode);
            }

            // The key is stored even after a failed initialisation, so a failure is not retried
            // until the scanner or the mode changes.
            _previousScannerAndMode = currentScannerAndMode;
            _logger.LogDebug("LoadScanProfile: Previous scanner set to " + _previousScannerAndMode);
        }
        else
        {
            _logger.LogDebug("LoadScanProfile: Scanning is not enabled for this job");
            // Clearing the key makes the next load with scanning enabled initialise the device
            // again.
            _previousScannerAndMode = string.Empty;
        }

        // scanner interface
        if (scan_profile.ScannerDriverType == ScannerDriverTypes.Isis)
        {
            // ISIS is used only with a licence. Otherwise the view is switched to TWAIN, and the
            // profile's driver type becomes TWAIN on the next save.
            if (_appContext.License.LicensedForIsis)
            {
                // force the tooltip through the Interface
                ScanViewModel.ScannerInterface = ScannerInterfaces.Isis;
                // These flags are written into the profile being loaded, not into the view model,
                // so loading an ISIS profile changes it.
                scan_profile.ScannerHasBrightness = true;
                scan_profile.ScannerHasContrast = true;
            }
            else
            {
                _logger.LogWarning("Forcing this job to use TWAIN as ISIS is not licensed.");
                ScanViewModel.ScannerInterface = ScannerInterfaces.Twain;
                ScanViewModel.ScannerInterfaceTooltip = "Using TWAIN as ISIS is currently not licensed";
            }
        }
        else if (scan_profile.ScannerDriverType == ScannerDriverTypes.Wia)
        {
            ScanViewModel.ScannerInterface = ScannerInterfaces.Wia;
        }
        else
        {
            ScanViewModel.ScannerInterface = ScannerInterfaces.Twain;
        }

        // set the colour options
        ScanColourValue grayscaleAuto = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[ScanColourModes.AutoGrayScale];
        ScanColourValue colourAuto = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[ScanColourModes.AutoColour];
        // Auto colour and auto grayscale are offered when the device reports support for them, and
        // also when it is offline. They are removed when it is online without support, or when
        // scanning is disabled.
        if (ScanViewModel.EnableScanningUsingThisProfile)
        {
            // get modes from the device
            if (_currentScannerDetails.SupportsAutoColour || !_currentScannerDetails.IsOnline)
            {
                _logger.LogDebug("Scanner supports auto-colour mode.");
                // The Contains checks stop duplicates, because ColourOptions persists across
                // loads.
                if (!ScanViewModel.ColourOptions.Contains(colourAuto))
                {
                    ScanViewModel.ColourOptions.Add(colourAuto);
                }
                if (!ScanViewModel.ColourOptions.Contains(grayscaleAuto))
                {
                    ScanViewModel.ColourOptions.Add(grayscaleAuto);
                }
            }
            else
            {
                _logger.LogDebug("Scanner does not support auto-colour mode.");
                if (ScanViewModel.ColourOptions.Contains(colourAuto))
                {
                    ScanViewModel.ColourOptions.Remove(colourAuto);
                }
                if (ScanViewModel.ColourOptions.Contains(grayscaleAuto))
                {
                    ScanViewModel.ColourOptions.Remove(grayscaleAuto);
                }
            }
        }
        else
        {
            _logger.LogDebug("Scanner does not support auto-colour mode.");
            if (ScanViewModel.ColourOptions.Contains(colourAuto))
            {
                ScanViewModel.ColourOptions.Remove(colourAuto);
            }
            if (ScanViewModel.ColourOptions.Contains(grayscaleAuto))
            {
                ScanViewModel.ColourOptions.Remove(grayscaleAuto);
            }
        }
        // Example: the profile stores AutoColour, and an online scanner lacks auto support, so
        // colourAuto was removed above and the mode drops to Colour. With scanning disabled, no
        // fallback happens, even though the auto options were removed.
        if (ScanViewModel.EnableScanningUsingThisProfile && colour == ScanColourModes.AutoColour && !ScanViewModel.ColourOptions.Contains(colourAuto))
        {
            _logger.LogWarning("This scanner does not support auto-colour mode, falling back to colour mode.");
            colour = ScanColourModes.Colour;
        }

        if (ScanViewModel.EnableScanningUsingThisProfile && colour == ScanColourModes.AutoGrayScale && !ScanViewModel.ColourOptions.Contains(grayscaleAuto))
        {
            _logger.LogWarning("This scanner does not support auto-grayscale mode, falling back to grayscale mode.");
            colour = ScanColourModes.GrayScale;
        }
        // Any downgrade is written back to the profile only on the next save.
        ScanViewModel.SelectedColourOption = colour;

        // set the rest of the options
        ScanViewModel.SelectedEnhancementProfile = scan_profile.UseEnhancementProfile;
        // The remaining values are copied directly from the profile. Each has a matching line in
        // SaveScanProfileSettings.
        ScanViewModel.UseUiSettings = scan_profile.UseTwainSettings;
        ScanViewModel.AutoAppendWithDelay = scan_profile.AutoAppend;
        ScanViewModel.CloseAfterScanEnds = scan_profile.CloseTwainAfterScan;
        ScanViewModel.AutoAppendDelay = scan_profile.ScanDelaySeconds;
        ScanViewModel.DisplayScanFormIfUsingJobButtons = scan_profile.DisplayScanFormIfUsingJobButtons;
        ScanViewModel.DisplayScannedPageCount = scan_profile.DisplayScanCount;
        ScanViewModel.DisplayScannedImagesForQA = scan_profile.DisplayImagesForHighSpeedQA;
        ScanViewModel.EveryNthImage = scan_profile.QAEveryNthImage;
        ScanViewModel.FastRender = scan_profile.UseFastQARendering;
        ScanViewModel.UseAdf = scan_profile.UseADF;
        ScanViewModel.UseDuplex = scan_profile.UseDuplex;
        // Flip-rear-page is shown only together with duplex, the same rule the save applies.
        ScanViewModel.FlipRearPage = scan_profile.DuplexFlipRearPage && scan_profile.UseDuplex;
        ScanViewModel.UseLandscape = scan_profile.UseLandscape;
        ScanViewModel.ScanAhead = scan_profile.UseScannerScanAhead;
        ScanViewModel.SelectedIsisSpeed = scan_profile.IsisScannerSpeed;
        ScanViewModel.DynamicThreshold = scan_profile.UseScannerDynamicThreshold;
        ScanViewModel.JpegTransfer = scan_profile.EnableJpegTransferScanMode;
        ScanViewModel.JpegQuality = scan_profile.ScannerJpegQualityFactor;

        ScanViewModel.SelectedResolutionOption = scan_profile.Density;
        string scan_profile_paper_size = scan_profile.PaperSize ?? string.Empty;
        // A null paper size, or one not among the known options, is shown as A4.
        if (ApplicationConstants.PAPER_SIZE_OPTIONS.Contains(scan_profile_paper_size))
        {
            ScanViewModel.SelectedPaperSizeOption = scan_profile_paper_size;
        }
        else
        {
            ScanViewModel.SelectedPaperSizeOption = "A4";
        }
        ScanViewModel.CustomPaperHeight = scan_profile.CustomHeight;
        ScanViewModel.CustomPaperWidth = scan_profile.CustomWidth;
        ScanViewModel.CustomPaperXOffset = scan_profile.CustomX;
        ScanViewModel.CustomPaperYOffset = scan_profile.CustomY;

        // The halftone list is rebuilt on every load, always starting with "(None)".
        ScanViewModel.HalfToneOptions.Clear();
        ScanViewModel.HalfToneOptions.Add("(None)");
        string halfTone = scan_profile.HalfTones ?? "(None)";
        // When the device lists halftones, those names are offered, and the legacy value "Adaptive
        // Thresholding (ATP)" is mapped, ignoring case, to "Auto ATP". Without device support,
        // only the stored value is added, so it still shows as selected.
        if (_currentScannerDetails.SupportsHalftones)
        {
            var halfTones = _currentScannerDetails.Halftones ?? [];
            string[] dynamic_halftones_given_current_colour_setting = halfTones.Select(i => i.HalftoneName).ToArray();
            ScanViewModel.HalfToneOptions.AddRange(dynamic_halftones_given_current_colour_setting);
            if (string.Compare(halfTone, "Adaptive Thresholding (ATP)", ignoreCase: true) == 0)
            {
                halfTone = "Auto ATP";
            }
        }
        else if (!string.IsNullOrEmpty(halfTone) && halfTone != "(None)")
        {
            ScanViewModel.HalfToneOptions.Add(halfTone);
        }
        // A profile that stores an empty string ends up on "(None)", just like a null one.
        if (string.IsNullOrEmpty(halfTone))
        {
            halfTone = "(None)";
        }
        ScanViewModel.SelectedHalfToneOption = halfTone;

        string scan_profile_dropout = scan_profile.Dropout ?? string.Empty;
        // Unlike paper size, an unknown dropout value leaves the previous selection as it was,
        // instead of falling back to a default.
        if (ApplicationConstants.DROPOUT_OPTIONS.Contains(scan_profile_dropout))
        {
            ScanViewModel.SelectedDropoutOption = scan_profile_dropout;
        }

        ScanViewModel.Threshold = scan_profile.Threshold;
        ScanViewModel.Brightness = scan_profile.Brightness;
        ScanViewModel.Contrast = scan_profile.Contrast;

        // These updates run last because they read the values set above.
        UpdateProfileViewModelOptions();
        UpdatePaperSizeOptions();
        UpdateAdvancedScanSettingsSummary();
    }

    /// <summary>
    /// Returns false, with the job unchanged, when validation fails or anything throws. Exceptions
    /// are logged rather than passed on.
    /// </summary>
    private bool SaveScanTabSettings()
    {
        try
        {
            _logger.LogInformation("Saving scan tab settings");

            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return false;
            }

            _job.EnableScannerProcessing = ScanViewModel.EnableScanningUsingThisProfile;
            _job.CurrentScanProfileName = _currentScanProfile.Name;
            // Deep clones are stored, so later edits in the editor do not reach the job's list
            // until the next save.
            _job.ScanProfiles = _scanProfiles.Values.Select(p => p.DeepClone()).ToList();
            _job.PagesToScan = _pagesToScanAppend;
            _job.PagesToScanInsert = _pagesToScanInsert;
            _job.PagesToScanReplace = _pagesToScanReplace;
            // -1 means no ADF page count was recorded. Only a real count is stored, as a string.
            if (_previousADFPagesToScan > -1)
            {
                _job.PreviousADFPagesToScan = _previousADFPagesToScan.ToString();
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Returns false, and writes nothing to the profile, when a Custom paper size has a zero height
    /// or width. If both are zero, the error is raised on the height field only.
    /// </summary>
    private bool SaveScanProfileSettings(ScanProfileConfiguration scan_profile)
    {
        // we do some validation here for most tabs but especially the Scan tab due to the custom paper size input options
        if (ScanViewModel.SelectedPaperSizeOption == "Custom")
        {
            if (ScanViewModel.CustomPaperHeight == 0 || ScanViewModel.CustomPaperWidth == 0)
            {
                string message = "Custom paper size is missing a width or height value.";
                LoggingNotification.LogWarningAndShowUser(message, "Invalid Custom Paper Size");
                if (ScanViewModel.CustomPaperHeight == 0)
                {
                    ScanViewModel.ErrorRaise(nameof(ScanViewModel.CustomPaperHeight), message);
                }
                else
                {
                    ScanViewModel.ErrorRaise(nameof(ScanViewModel.CustomPaperWidth), message);
                }
                return false;
            }
        }

        // The scanner is stored as shown, including the "NONE" sentinel.
        scan_profile.Scanner = ScanViewModel.SelectedScanner;
        scan_profile.UseEnhancementProfile = ScanViewModel.SelectedEnhancementProfile;
        
        // Maps the interface shown back to a driver type. Any unknown value is stored as TWAIN.
        switch (ScanViewModel.ScannerInterface)
        {
            case ScannerInterfaces.Twain:
                scan_profile.ScannerDriverType = ScannerDriverTypes.Twain;
                break;
            case ScannerInterfaces.Isis:
                scan_profile.ScannerDriverType = ScannerDriverTypes.Isis;
                break;
            case ScannerInterfaces.Wia:
                scan_profile.ScannerDriverType = ScannerDriverTypes.Wia;
                break;
            default:
                scan_profile.ScannerDriverType = ScannerDriverTypes.Twain;
                break;
        }

        scan_profile.UseTwainSettings = ScanViewModel.UseUiSettings;
        scan_profile.AutoAppend = ScanViewModel.AutoAppendWithDelay;
        scan_profile.CloseTwainAfterScan = ScanViewModel.CloseAfterScanEnds;
        scan_profile.ScanDelaySeconds = (int)ScanViewModel.AutoAppendDelay;
        scan_profile.DisplayScanFormIfUsingJobButtons = ScanViewModel.DisplayScanFormIfUsingJobButtons;
        scan_profile.DisplayScanCount = ScanViewModel.DisplayScannedPageCount;
        scan_profile.DisplayImagesForHighSpeedQA = ScanViewModel.DisplayScannedImagesForQA;
        scan_profile.QAEveryNthImage = (int)ScanViewModel.EveryNthImage;
        scan_profile.UseFastQARendering = ScanViewModel.FastRender;
        scan_profile.UseADF = ScanViewModel.UseAdf;
        scan_profile.UseDuplex = ScanViewModel.UseDuplex;
        scan_profile.IsisScannerSpeed = ScanViewModel.SelectedIsisSpeed;
        // Flip-rear-page is saved only when duplex is on, the same rule the load applies.
        scan_profile.DuplexFlipRearPage = ScanViewModel.UseDuplex && ScanViewModel.FlipRearPage;
        scan_profile.UseLandscape = ScanViewModel.UseLandscape;
        scan_profile.UseScannerScanAhead = ScanViewModel.ScanAhead;
        scan_profile.UseScannerDynamicThreshold = ScanViewModel.DynamicThreshold;
        scan_profile.EnableJpegTransferScanMode = ScanViewModel.JpegTransfer;
        scan_profile.ScannerJpegQualityFactor = ScanViewModel.JpegQuality;
        scan_profile.UseColour = ScanViewModel.SelectedColourOption;
        scan_profile.Density = ScanViewModel.SelectedResolutionOption;
        // LastDensity always mirrors the density just saved.
        scan_profile.LastDensity = scan_profile.Density;
        scan_profile.PaperSize = ScanViewModel.SelectedPaperSizeOption;
        scan_profile.CustomHeight = ScanViewModel.CustomPaperHeight;
        scan_profile.CustomWidth = ScanViewModel.CustomPaperWidth;
        scan_profile.CustomX = ScanViewModel.CustomPaperXOffset;
        scan_profile.CustomY = ScanViewModel.CustomPaperYOffset;
        scan_profile.HalfTones = ScanViewModel.SelectedHalfToneOption;
        scan_profile.Dropout = ScanViewModel.SelectedDropoutOption;
        scan_profile.Brightness = (int)ScanViewModel.Brightness;
        scan_profile.Threshold = (int)ScanViewModel.Threshold;
        scan_profile.Contrast = (int)ScanViewModel.Contrast;

        return true;
    }

    /// <summary>
    /// Errors are cleared before validating, so a fixed custom-size error from an earlier attempt
    /// is no longer shown. The current profile is saved before the prompt, so switching to the new
    /// profile loses no edits.
    /// </summary>
    private void AddNewScanProfile()
    {
        try
        {
            ScanViewModel.ErrorsClear();

            // we do some validation here as this handles the scan custom paper input
            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return;
            }

            string current_name = _currentScanProfile.Name;
            string new_name = string.Empty;
            // The existing keys are passed so the prompt can refuse a name that is already used.
            // Cancelling the prompt leaves everything unchanged.
            if (SettingsItemNameUIUtil.PromptForNewName("Enter a name for the new scan profile", "Enter new profile name", "This job already has a scan profile named '{0}'. Please try another name.", current_name, ref new_name, _scanProfiles.Keys, false))
            {
                _logger.LogInformation($"Adding new scan profile '{new_name}' to job '{_job.Name}'");
                // The new profile gets only a name. All its other settings are the model's
                // defaults, not copies of the current profile.
                ScanProfileConfiguration newScanProfile = new()
                {
                    Name = new_name,
                };
                _scanProfiles.Add(new_name, newScanProfile);
                _logger.LogInformation($"Added new scan profile '{new_name}' to job '{_job.Name}'");
                SelectScanProfile(newScanProfile, refresh_scan_profiles_list: true);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Saving first means the clone includes the edits currently shown, not only what was last
    /// saved.
    /// </summary>
    private void CopyScanProfile()
    {
        try
        {
            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return;
            }

            string new_name = string.Empty;
            if (SettingsItemNameUIUtil.PromptForNewName("Enter a name for the scan profile to copy to", "Enter new profile name", "This job already has a scan profile named '{0}'. Please try another name.", _currentScanProfile.Name, ref new_name, _scanProfiles.Keys, false))
            {
                _logger.LogInformation($"Copying scan profile '{_currentScanProfile.Name}' to '{new_name}' in job '{_job.Name}'");
                // A deep clone is used, so later edits to the copy do not reach the source
                // profile.
                var clone = _currentScanProfile.DeepClone();
                clone.Name = new_name;

                _scanProfiles.Add(new_name, clone);
                _logger.LogInformation($"Added new scan profile '{new_name}' to job '{_job.Name}'");
                SelectScanProfile(clone, refresh_scan_profiles_list: true);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Renames in place. The same profile object is re-keyed, the job's current profile name is
    /// updated, and job buttons that point at the old name are moved to the new one.
    /// </summary>
    private void RenameScanProfile()
    {
        try
        {
            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return;
            }

            string currentName = _currentScanProfile.Name;
            string new_name = string.Empty;
            if (SettingsItemNameUIUtil.PromptForNewName("Enter the new name for this scan profile", "Enter new profile name", "This job already has a scan profile named '{0}'. Please try another name.", currentName, ref new_name, _scanProfiles.Keys, true))
            {
                _logger.LogInformation($"Renaming scan profile '{currentName}' to '{new_name}' in job '{_job.Name}'");

                _currentScanProfile.Name = new_name;
                _job.CurrentScanProfileName = new_name;
                // The profile is removed and re-added because dictionary keys cannot be renamed.
                // The object itself, and so its settings, is kept.
                _scanProfiles.Remove(currentName);
                _scanProfiles.Add(new_name, _currentScanProfile);

                JobButtonsConfiguration jobButtonsConfiguration = _appContext.AppConfig.JobButtons;
                int buttonNumber = -1;
                foreach (JobButtonConfiguration button in jobButtonsConfiguration.Buttons ?? [])
                {
                    // The counter is incremented before the filters, so the number logged is the
                    // button's zero-based position among all buttons.
                    buttonNumber++;
                    if (button.ButtonType != JobButtonTypes.Job)
                        continue;
                    if (button.JobAction != DocumentSources.Scanner)
                        continue;
                    // A button is updated only if it is a scanner job button for this job's name
                    // and the old profile name, both compared ignoring case.
                    if (!string.Equals(button.Name, _job.Name, StringComparison.CurrentCultureIgnoreCase))
                        continue;
                    if (!string.Equals(button.ScanProfileName, currentName, StringComparison.CurrentCultureIgnoreCase))
                        continue;

                    _logger.LogInformation(string.Format("Updating scan profile reference on Job Button {0} ({1})", buttonNumber, button.Name));
                    button.ScanProfileName = new_name;
                }

                // save the updated job buttons
                _ = SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                // The result of saving the app settings is discarded, so a failed save does not
                // stop the rename shown in the editor.
                _logger.LogInformation($"Renamed scan profile '{currentName}' to '{new_name}' in job '{_job.Name}'");
                SelectScanProfile(_currentScanProfile, refresh_scan_profiles_list: true);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void DeleteScanProfile()
    {
        try
        {
            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return;
            }

            string currentName = _currentScanProfile.Name;
            // At least one profile must remain, so deleting is refused when only one exists.
            if (_scanProfiles.Count > 1)
            {
                if (MessageBox.Show($"Are you sure you want to delete the scan profile named '{currentName}'?", "Really delete this scan profile?", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    _logger.LogInformation($"Deleting scan profile '{currentName}' from job '{_job.Name}'");
                    var scanProfileNames = _scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
                    int currentProfileIndex = scanProfileNames.IndexOf(currentName);
                    _scanProfiles.Remove(currentName);
                    scanProfileNames.Remove(currentName);

                    // Selects the profile before the deleted one in natural order, or the new
                    // first one. Example: with [A, B, C], deleting B (index 1) selects A; deleting
                    // A (index 0) gives Max(0, -1) = 0, which selects B.
                    int selectProfileIndex = Math.Max(0, currentProfileIndex - 1);
                    var previousName = scanProfileNames[selectProfileIndex];
                    var scanProfile = _scanProfiles[previousName];
                    SelectScanProfile(scanProfile, refresh_scan_profiles_list: true);
                }
            }
            else
            {
                MessageBox.Show("The last scan profile cannot be deleted", "The last scan profile cannot be deleted", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void SelectScanner()
    {
        try
        {
            // save the current settings as the ScannerManager needs the current scanner driver type to decide how to show the changes scanner dialog
            if (!SaveScanProfileSettings(_currentScanProfile))
            {
                return;
            }

            // The driver type is read after saving, so it reflects the interface currently chosen
            // in the view.
            ScannerDriverTypes scanner_driver = _currentScanProfile.ScannerDriverType;
            string scanner_name = string.Empty;

            PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacer();

            ReplacePlaceholdersDelegate replace_placeholders_delegate = (string text) =>
            {
                return placeholder_replacer.Replace(text);
            };

            var scannerDetails = new ScannerDetails();
            var scanner_manager = ScannerManager.Instance;
            // The dialog offers a "None" choice. A false result leaves the scanner and its details
            // unchanged.
            if (scanner_manager.ShowSelectScannerDialog(_job, _currentScanProfile, scanner_driver, includeNoneOption: true, _jobEditor.GetWindowHandle(), _appContext, replace_placeholders_delegate, out scanner_name, out scannerDetails))
            {
                ScanViewModel.SelectedScanner = scanner_name;
                _currentScannerDetails = scannerDetails;
                // requery the scanner to update the available scanning options for this scanner
                RequeryScanner();
            }
            else
            {
                _logger.LogDebug("SelectScanner: SelectScanner failed or scanner is NONE");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Resetting the key makes the next LoadScanProfile with a real scanner initialise the device
    /// again.
    /// </summary>
    private void ClearScanner()
    {
        ScanViewModel.SelectedScanner = "NONE";
        _previousScannerAndMode = string.Empty;
    }

    /// <summary>
    /// Works on clones of the job and the profile, so neither failed validation nor a failed
    /// initialisation changes the real ones. Saving the view model into the cloned profile gives
    /// the manager the settings currently shown.
    /// </summary>
    private void RequeryScanner()
    {
        var job = _job.DeepClone(); // we need to pass a job that isn't completely empty here
        var updated_scan_profile = _currentScanProfile.DeepClone(); // use a clone as the method below may fail
        if (SaveScanProfileSettings(updated_scan_profile))
        {
            PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacer();

            ReplacePlaceholdersDelegate replace_placeholders_delegate = (string text) =>
            {
                return placeholder_replacer.Replace(text);
            };

            string selectedModeName = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[ScanViewModel.SelectedColourOption].Name;
            string initialScannerAndMode = ScannerAndMode(ScanViewModel.SelectedScanner, selectedModeName);
            // The success flag is discarded, and the details returned are used either way.
            _ = ScannerManager.Instance.SetScannerFromCurrentJob(job, updated_scan_profile, _appContext, replace_placeholders_delegate, out ScannerDetails scannerDetails);
            // Caching the key here stops LoadScanProfile from initialising the same scanner and
            // mode again.
            _previousScannerAndMode = ScannerAndMode(ScanViewModel.SelectedScanner, selectedModeName);
            _currentScannerDetails = scannerDetails;
        }
        // This runs even when validation failed and the scanner was not requeried.
        UpdateProfileViewModelOptions();
    }
}
