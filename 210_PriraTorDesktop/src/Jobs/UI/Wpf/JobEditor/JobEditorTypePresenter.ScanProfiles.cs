/*
 * Scan-profile part of the job editor presenter. SaveScanProfileSettings validates the custom
 * paper size and copies the scan view model's fields into a ScanProfileConfiguration. The add,
 * copy, rename, delete and scanner actions call it on _currentScanProfile first, so pending form
 * edits are kept, and they stop if it returns false. Profiles live in _scanProfiles, keyed by
 * name. Scanner selection and requery get ScannerDetails from ScannerManager and cache them in
 * _currentScannerDetails. UpdateProfileViewModelOptions then turns those capabilities, the colour
 * mode and the scanner interface into the view model's Allows flags, while the paper-size and
 * advanced-summary helpers only update display fields.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Extensions.Impl;
using PriraTor.Connectors.Sdk.Connectors;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.Collections;
using PriraTor.Desktop.IO.Dialogs.Win32.Native.Dialogs.Interfaces;
using PriraTor.Desktop.Jobs.Uploads;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Placeholders;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Scanning.UI.WinForms;
using PriraTor.Desktop.Settings.BackingData;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Drawing;
using PriraTor.Environment.Folders.Impl;
using PriraTor.Environment.Win32.Impl;
using PriraTor.IO.Abstractions;
using PriraTor.Placeholders;
using PriraTor.Placeholders.Wildcards;
using PriraTor.Primitives;
using PriraTor.Scanning;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Common.Converters;
using PriraTor.UI.Wpf.Controls;
using PriraTor.UI.Wpf.Dialogs.Impl;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Xml.Extensions;
using Microsoft.Extensions.Logging;
using static PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.JobEditorScanViewModel;
using static PriraTor.Desktop.Settings.UI.SettingsItemNameUIUtil;

/// <summary>
/// A data structure to store the ticked checkboxes on the IF tab.
/// </summary>
internal class JobEditorValueWrapper<TValue>
    : ObservableObject
    where TValue : unmanaged
{
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    private string _name = string.Empty;
    /// <summary>
    /// Starts as default(TValue), for example 0 or false; the unmanaged constraint limits TValue to
    /// value types without references, and Value is raised through SetValueProperty while Name uses
    /// SetProperty.
    /// </summary>
    private TValue _value;

    public string Name { get => _name; set => SetProperty(ref _name, value); }

    public TValue Value { get => _value; set => SetValueProperty(ref _value, value); }
}

/// <summary>
/// Presenter for the WPF user control within the job editor dialog which in turn allows editting job types.
/// </summary>
/// <remarks>
/// The job editor implementation is more complicated than required for performance reasons.
/// When the job editor dialog opens, we need to load a small amount of application-wide data
/// and an even smaller amount of data for the selected job.
/// We need to avoid loading es_scan_connectors.db, because it is currently
/// very large, and it is more efficient to load the connector data from that file
/// by reading it sequentially when it is needed.
/// </remarks>
internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
{
    /// <summary>
    /// Two-entry list of output file types; its entries are the first two of FILE_TYPE_OPTIONS.
    /// </summary>
    private static readonly string[] FILE_TYPE_LITE_OPTIONS = new string[]
    {
            "TIF",
            "PDF"
    };

    /// <summary>
    /// Thirteen upper-case extensions, written without a leading dot.
    /// </summary>
    private static readonly string[] FILE_TYPE_OPTIONS = new string[]
    {
            "TIF",
            "PDF",
            "BMP",
            "GIF",
            "JPG",
            "JP2",
            "PNG",
            "DOC",
            "DOCX",
            "RTF",
            "TXT",
            "XLS",
            "XLSX"
    };

    /// <summary>
    /// Verifies and saves the settings in the scan profile.
    /// </summary>
    /// <returns>
    /// True when the settings are saved properly. False when validation fails and the save was aborted.
    /// </returns>
    private bool SaveScanProfileSettings(ScanProfileConfiguration scan_profile)
    {
        // Only the "Custom" option is validated, by exact case-sensitive comparison; any other
        // paper size goes straight to copying values.
        if (ScanViewModel.SelectedPaperSizeOption == "Custom")
        {
            // A zero height or width rejects the save. Height is tested first, so when both are
            // zero only CustomPaperHeight gets the inline error.
            if (ScanViewModel.CustomPaperHeight == 0 || ScanViewModel.CustomPaperWidth == 0)
            {
                string message = "Custom paper size is missing a width or height value.";
                // The warning is logged and shown to the user before the field error is raised, so
                // the user sees both the dialog and the marked field.
                LoggingNotification.LogWarningAndShowUser(message, "Invalid Custom Paper Size");
                if (ScanViewModel.CustomPaperHeight == 0)
                {
                    ScanViewModel.ErrorRaise(
                        nameof(ScanViewModel.CustomPaperHeight),
                        message);
                }
                else
                {
                    ScanViewModel.ErrorRaise(
                        nameof(ScanViewModel.CustomPaperWidth),
                        message);
                }
                // Returning before any assignment leaves scan_profile untouched, and every caller
                // in this file then abandons its action.
                return false;
            }
        }

        // Set the selected ScanProfileConfiguration properties.
        // This might not be required since these are already set in  scan_profile.

        scan_profile.Scanner = ScanViewModel.SelectedScanner;
        // Form values are copied over unconditionally, so the profile always reflects the editor
        // once validation passes.
        scan_profile.UseEnhancementProfile = ScanViewModel.SelectedEnhancementProfile;

        // Isis and Wia map directly; Twain and any other interface value fall back to TWAIN.
        scan_profile.ScannerDriverType = ScanViewModel.ScannerInterface switch
        {
            ScannerInterfaces.Twain => ScannerDriverTypes.TWAIN,
            ScannerInterfaces.Isis => ScannerDriverTypes.ISIS,
            ScannerInterfaces.Wia => ScannerDriverTypes.WIA,
            _ => ScannerDriverTypes.TWAIN
        };

        scan_profile.UseTwainSettings = ScanViewModel.UseUiSettings;
        scan_profile.AutoAppend = ScanViewModel.AutoAppendWithDelay;
        scan_profile.CloseTwainAfterScan = ScanViewModel.CloseAfterScanEnds;
        // The int cast truncates any fractional part, so a delay of 2.7 is stored as 2.
        scan_profile.ScanDelaySeconds = (int)ScanViewModel.AutoAppendDelay;
        scan_profile.DisplayScanFormIfUsingJobButtons = ScanViewModel.DisplayScanFormIfUsingJobButtons;
        scan_profile.DisplayScanCount = ScanViewModel.DisplayScannedPageCount;
        scan_profile.DisplayImagesForHighSpeedQA = ScanViewModel.DisplayScannedImagesForQA;
        // Truncated to int in the same way as the delay above.
        scan_profile.QAEveryNthImage = (int)ScanViewModel.EveryNthImage;
        scan_profile.UseFastQARendering = ScanViewModel.FastRender;

        // ISIS settings
        scan_profile.UseADF = ScanViewModel.UseAdf;
        scan_profile.UseDuplex = ScanViewModel.UseDuplex;
        scan_profile.IsisScannerSpeed = ScanViewModel.SelectedIsisSpeed;
        // Flip rear page is stored as true only when duplex is also on, so a ticked flip box with
        // duplex off saves false.
        scan_profile.DuplexFlipRearPage = ScanViewModel.UseDuplex && ScanViewModel.FlipRearPage;

        // Image settings
        scan_profile.UseLandscape = ScanViewModel.UseLandscape;
        scan_profile.UseScannerScanAhead = ScanViewModel.ScanAhead;
        scan_profile.UseScannerDynamicThreshold = ScanViewModel.DynamicThreshold;
        scan_profile.EnableJpegTransferScanMode = ScanViewModel.JpegTransfer;
        scan_profile.ScannerJpegQualityFactor = ScanViewModel.JpegQuality;
        scan_profile.UseColour = ScanViewModel.SelectedColourOption;
        scan_profile.Density = ScanViewModel.SelectedResolutionOption;
        // LastDensity is set to the same value as Density, so the two match after every save.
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
        // The option name is turned into the enum here; EditAdvancedScanSettings does the reverse
        // with FromEnum when it reads the profile back.
        scan_profile.VelnetoColourBrightnessMode = VelnetoColourBrightnessModeNames.ToEnum(ScanViewModel.SelectedVelnetoColourBrightnessOption);

        return true;
    }

    /// <summary>
    /// Add a new scan profile
    /// </summary>
    private void AddNewScanProfile()
    {
        try
        {
            // Clears earlier validation errors first, so only errors from this save attempt are
            // shown.
            ScanViewModel.ErrorsClear();
            // The current profile keeps its pending edits before the new profile becomes current.
            if (SaveScanProfileSettings(_currentScanProfile))
            {
                string current_name = _currentScanProfile.Name;
                string new_name = string.Empty;

                // The prompt gets the existing keys so it can reject a duplicate name. In the
                // interpolated string, {{0}} becomes a literal {0}, which is left as a placeholder
                // for the clashing name.
                if (PromptForNewName(
                    "Enter a name for the new scan profile",
                    "Enter new profile name",
                    $"This job already has a scan profile named '{{0}}'. Please try another name.",
                    current_name,
                    ref new_name,
                    _scanProfiles.Keys,
                    false))
                {
                    _logger.LogInformation($"Adding new scan profile '{new_name}' to job '{_job.Name}'");

                    // The new profile starts from ScanProfileConfiguration defaults, not from the
                    // current profile's settings.
                    var new_profile = new ScanProfileConfiguration();
                    new_profile.Name = new_name;
                    // Stored under the same text as its Name, which keeps the dictionary key and
                    // the profile name in step.
                    _scanProfiles.Add(new_name, new_profile);

                    _logger.LogInformation($"Added new scan profile '{new_name}' to job '{_job.Name}'");

                    // Makes the new profile the current one in the editor.
                    SelectScanProfile(new_profile, true);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and not rethrown, so a failed add leaves the collection as
            // far as it got.
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Copy an existing scan profile with a new name
    /// </summary>
    private void CopyScanProfile()
    {
        try
        {
            if (SaveScanProfileSettings(_currentScanProfile))
            {
                string new_name = string.Empty;
                if (PromptForNewName(
                    "Enter a name for the scan profile to copy to",
                    "Enter new profile name",
                    $"This job already has a scan profile named '{{0}}'. Please try another name.",
                    _currentScanProfile.Name,
                    ref new_name,
                    _scanProfiles.Keys,
                    false))
                {
                    _logger.LogInformation($"Copying scan profile '{_currentScanProfile.Name}' to '{new_name}' in job '{_job.Name}'");

                    // The copy starts from the current profile, which already holds the form
                    // values saved above; only its Name is then changed.
                    ScanProfileConfiguration new_profile = _currentScanProfile.DeepClone();
                    new_profile.Name = new_name;
                    _scanProfiles.Add(new_name, new_profile);

                    _logger.LogInformation($"Added new scan profile '{new_name}' to job '{_job.Name}'");

                    SelectScanProfile(new_profile, true);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Allows the current profile to be renamed
    /// </summary>
    private void RenameScanProfile()
    {
        try
        {
            if (SaveScanProfileSettings(_currentScanProfile))
            {
                // The old name is kept so its key can be removed and matching job buttons found.
                string original_profile_name = _currentScanProfile.Name;
                string new_profile_name = string.Empty;

                if (PromptForNewName(
                    "Enter the new name for this scan profile",
                    "Enter new profile name",
                    $"This job already has a scan profile named '{{0}}'. Please try another name.",
                    original_profile_name,
                    ref new_profile_name,
                    _scanProfiles.Keys,
                    true))
                {
                    _logger.LogInformation($"Renaming scan profile '{original_profile_name}' to '{new_profile_name}' in job '{_job.Name}'");

                    // Update the current job

                    _currentScanProfile.Name = new_profile_name;
                    // The job's current-profile reference follows the rename so the job still
                    // resolves to this profile.
                    _job.CurrentScanProfileName = new_profile_name;

                    // Store the scan profile under its new name

                    _scanProfiles.Remove(original_profile_name);
                    // Remove then Add re-keys the same profile object under the new name.
                    _scanProfiles.Add(new_profile_name, _currentScanProfile);

                    // Edit any 'scan' job buttons in app settings
                    // that point at the scan profile being renamed.

                    JobButtonsConfiguration app_job_buttons_config = _appContext.AppConfig.JobButtons;

                    // Starts at -1 and is incremented at the top of the loop, so the first button
                    // logs as index 0.
                    int button_index = -1;
                    // A null Buttons list is treated as empty, so no buttons are updated.
                    foreach (JobButtonConfiguration button in app_job_buttons_config.Buttons ?? new List<JobButtonConfiguration>())
                    {
                        button_index++;
                        // A button is retargeted only if it is a Document button with the Scanning
                        // action, its Name matches this job's name and its ScanProfileName matches
                        // the old profile name; both name checks ignore case under the current
                        // culture.
                        if (button.ButtonType == JobButtonTypes.Document &&
                            button.JobAction == DocumentSources.Scanning &&
                            string.Equals(button.Name, _job.Name, StringComparison.CurrentCultureIgnoreCase) &&
                            string.Equals(button.ScanProfileName, original_profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            _logger.LogInformation($"Updating scan profile reference on Job Button {button_index} ({button.Name})");
                            // Changes the app configuration's button in place; the save below
                            // writes it to disk.
                            button.ScanProfileName = new_profile_name;
                        }
                    }

                    // Save the app settings to disk
                    // This must occur before SelectScanProfile refreshes the UI

                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    _logger.LogInformation($"Renamed scan profile '{original_profile_name}' to '{new_profile_name}' in job '{_job.Name}'");

                    // Select the new scan profile

                    SelectScanProfile(_currentScanProfile, true);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Delete the current scan profile
    /// </summary>
    private void DeleteScanProfile()
    {
        try
        {
            if (SaveScanProfileSettings(_currentScanProfile))
            {
                // Read before removal, because it is needed both for the prompt and to find the
                // neighbouring profile.
                string profile_name = _currentScanProfile.Name;
                // Check if this is the last profile, if so deletion is not allowed
                if (_scanProfiles.Count > 1)
                {
                    // The default result is No, so accepting the default keeps the profile.
                    if (MessageBox.Show($"Are you sure you want to delete the scan profile named '{profile_name}'?", "Really delete this scan profile?", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        _logger.LogInformation($"Deleting scan profile '{profile_name}' from job '{_job.Name}'");

                        // The natural, case-insensitive sort is taken before removal so the
                        // deleted profile's position is known.
                        List<string> scan_profile_names = _scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
                        int index_of_profile_to_delete = scan_profile_names.IndexOf(profile_name);

                        _scanProfiles.Remove(profile_name);
                        scan_profile_names.Remove(profile_name);

                        // Loads the profile just before the deleted one, or the first if the
                        // deleted one was first. For [A, B, C], deleting B (index 1) leaves [A, C]
                        // and picks index 0, A; deleting A (index 0) leaves [B, C] and picks
                        // max(0, -1) = 0, B. The Count > 1 guard means at least one name remains.
                        int index_of_profile_to_load = Math.Max(0, index_of_profile_to_delete - 1);
                        string new_profile_name = scan_profile_names[index_of_profile_to_load];
                        ScanProfileConfiguration new_profile = _scanProfiles[new_profile_name];

                        SelectScanProfile(new_profile, true);
                    }
                }
                else
                {
                    // The guard keeps every job with at least one scan profile.
                    MessageBox.Show("The last scan profile cannot be deleted", "The last scan profile cannot be deleted", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Select the scanner to use for scanning
    /// </summary>
    private void SelectScanner()
    {
        try
        {
            // Ensure all current form details are captured and stored in scan_profile
            if (SaveScanProfileSettings(_currentScanProfile))
            {
                // Read after the save, so the driver type reflects the interface currently chosen
                // in the form.
                ScannerDriverTypes scanner_type = _currentScanProfile.ScannerDriverType;
                string scanner_name = string.Empty;

                // There may be a new scanner interface, so requery and update ScanProfile
                PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacer();
                // Wraps the replacer so the scanner dialog can expand placeholder text with this
                // job's values.
                ReplacePlaceholdersDelegate replace_placeholders_delegate =
                    (text) => placeholder_replacer.Replace(text);

                // Open the scanning window
                if (ScannerManager.Instance.ShowSelectScannerDialog(
                    _job,
                    _currentScanProfile,
                    scanner_type,
                    true,
                    _jobEditor.GetWindowHandle(),
                    _appContext,
                    replace_placeholders_delegate,
                    out scanner_name,
                    out ScannerDetails scanner_details
                    ))
                {
                    // On success the chosen name is stored and the returned details are cached,
                    // then RequeryScanner refreshes the capability-driven options.
                    ScanViewModel.SelectedScanner = scanner_name;
                    _currentScannerDetails = scanner_details;
                    RequeryScanner();
                }
                else
                {
                    // A false result leaves the selected scanner and cached details unchanged.
                    _logger.LogDebug("SelectScanner: SelectScanner failed or scanner is NONE");
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Allow a scanner to be cleared once selected
    /// </summary>
    private void ClearScanner()
    {
        // "NONE" is the text this editor uses for no scanner. _previousScannerAndMode is emptied,
        // but _currentScannerDetails is left as it was.
        ScanViewModel.SelectedScanner = "NONE";
        _previousScannerAndMode = string.Empty;
    }

    /// <summary>
    /// Get the capabilities of the selected scanner, set the appropriate UI fields
    /// </summary>
    private void RequeryScanner()
    {
        // Works on deep clones, so the form values written into scan_profile for the query do not
        // touch _job or _currentScanProfile.
        JobConfiguration job = _job.DeepClone();
        ScanProfileConfiguration scan_profile = _currentScanProfile.DeepClone();
        // If validation fails, no query is made, but the options below are still refreshed from
        // the previously cached details.
        if (SaveScanProfileSettings(scan_profile))
        {
            PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacer();
            ReplacePlaceholdersDelegate replace_placeholders_delegate =
                (text) => placeholder_replacer.Replace(text);

            // ALL_COLOUR_OPTIONS is indexed by the selected colour mode; its Name supplies the
            // mode text for the key.
            string colour_mode = ALL_COLOUR_OPTIONS[ScanViewModel.SelectedColourOption].Name;
            string scanner_and_mode = ScannerAndMode(ScanViewModel.SelectedScanner, colour_mode);
            ScannerManager.Instance.SetScannerFromCurrentJob(
                job,
                scan_profile,
                _appContext,
                replace_placeholders_delegate,
                out ScannerDetails scanner_details);
            // Recorded only after the query returns, together with the new details.
            _previousScannerAndMode = scanner_and_mode;

            _currentScannerDetails = scanner_details;
        }

        UpdateProfileViewModelOptions();
    }

    /// <summary>
    /// Update the properties of the profile based on the current scanner
    /// </summary>
    private void UpdateProfileViewModelOptions()
    {
        // The UI-settings group is enabled exactly when UseUiSettings is on.
        ScanViewModel.EnableUiSettingsGroup = ScanViewModel.UseUiSettings;

        // With no cached details, a fresh ScannerDetails supplies the capability flags, so
        // everything then depends on its defaults.
        ScannerDetails details = _currentScannerDetails ?? new ScannerDetails();
        string halftone_name = ScanViewModel.SelectedHalfToneOption;
        HalftoneDetails? halftone_details = null;

        // All flags start false, and each colour case turns on only what applies to it.
        bool allows_halftone = false;
        bool allows_dynamic_threshold = false;
        bool allows_brightness = false;
        bool allows_contrast = false;
        bool allows_threshold = false;
        bool allows_jpeg = false;

        if (details.SupportsHalftones)
        {
            // Looks up the selected halftone by name, ignoring case. This happens only when
            // halftones are supported; the result stays null when there is no match or Halftones
            // is null.
            halftone_details = details.Halftones?.FirstOrDefault(i => string.Equals(i.HalftoneName, halftone_name, StringComparison.CurrentCultureIgnoreCase));
        }

        switch (ScanViewModel.SelectedColourOption)
        {
            // Bitonal and any colour mode not listed below share this branch.
            case ScanColourModes.Bitonal:
            default:
                {
                    allows_halftone = details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    // A found halftone's own brightness, contrast and threshold support replaces
                    // the plain bitonal support.
                    if (halftone_details is null)
                    {
                        allows_brightness = details.BitonalDetails.SupportsBrightness;
                        allows_contrast = details.BitonalDetails.SupportsContrast;
                        allows_threshold = details.BitonalDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold;
                    }
                    break;
                }
            // Grayscale and colour allow JPEG but leave halftone and dynamic threshold off.
            case ScanColourModes.Grayscale:
                {
                    allows_jpeg = true;
                    allows_brightness = details.GrayscaleDetails.SupportsBrightness;
                    allows_contrast = details.GrayscaleDetails.SupportsContrast;
                    allows_threshold = details.GrayscaleDetails.SupportsThreshold;
                    break;
                }
            case ScanColourModes.Colour:
                {
                    allows_jpeg = true;
                    allows_brightness = details.ColourDetails.SupportsBrightness;
                    allows_contrast = details.ColourDetails.SupportsContrast;
                    allows_threshold = details.ColourDetails.SupportsThreshold;
                    break;
                }
            // Auto-detect can produce either kind of image, so a control is allowed if either side
            // supports it. For example, bitonal threshold support with no colour support still
            // allows threshold.
            case ScanColourModes.ColourAutoDetect:
                {
                    allows_jpeg = true;
                    allows_halftone = details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    if (halftone_details is null)
                    {
                        allows_brightness = details.BitonalDetails.SupportsBrightness || details.ColourDetails.SupportsBrightness;
                        allows_contrast = details.BitonalDetails.SupportsContrast || details.ColourDetails.SupportsContrast;
                        allows_threshold = details.BitonalDetails.SupportsThreshold || details.ColourDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness || details.ColourDetails.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast || details.ColourDetails.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold || details.ColourDetails.SupportsThreshold;
                    }
                    break;
                }
            // Same combination as colour auto-detect, with grayscale capabilities in place of
            // colour.
            case ScanColourModes.GrayscaleAutoDetect:
                {
                    allows_jpeg = true;
                    allows_halftone = details.SupportsHalftones;
                    allows_dynamic_threshold = true;
                    if (halftone_details is null)
                    {
                        allows_brightness = details.BitonalDetails.SupportsBrightness || details.GrayscaleDetails.SupportsBrightness;
                        allows_contrast = details.BitonalDetails.SupportsContrast || details.GrayscaleDetails.SupportsContrast;
                        allows_threshold = details.BitonalDetails.SupportsThreshold || details.GrayscaleDetails.SupportsThreshold;
                    }
                    else
                    {
                        allows_brightness = halftone_details.SupportsBrightness || details.GrayscaleDetails.SupportsBrightness;
                        allows_contrast = halftone_details.SupportsContrast || details.GrayscaleDetails.SupportsContrast;
                        allows_threshold = halftone_details.SupportsThreshold || details.GrayscaleDetails.SupportsThreshold;
                    }
                    break;
                }
        }

        // Uses the same interface-to-driver mapping as SaveScanProfileSettings: Isis and Wia
        // directly, anything else as TWAIN.
        var scanner_name_resolver = new ScannerNameResolver(
            ScanViewModel.ScannerInterface switch
            {
                ScannerInterfaces.Isis => ScannerDriverTypes.ISIS,
                ScannerInterfaces.Wia => ScannerDriverTypes.WIA,
                _ => ScannerDriverTypes.TWAIN,
            },
            _logger);

        // Velneto detection rests only on the selected scanner's name.
        bool is_velneto = scanner_name_resolver.IsVelnetoIorSSeries(ScanViewModel.SelectedScanner);

        // Velneto colour mode brightness has high priority and reduced the available brightness options.
        // Due to the way this is implemented, we only know if the device is a Velneto device if we check the device name.
        if (ScanViewModel.ScannerInterface == ScannerInterfaces.Twain &&
            is_velneto &&
            ScanViewModel.SelectedColourOption != ScanColourModes.Bitonal)
        {
            // Colour mode brightness is a Velneto-only scanner mode whereby colour scans are scanned with a predetermined brightness chosen by the user.
            // When active, brightness and contrast are disabled.
            ScanViewModel.AllowsVelnetoColourBrightness = true;

            // Any mode other than Disabled turns brightness and contrast off below.
            var brightness_mode = VelnetoColourBrightnessModeNames.ToEnum(ScanViewModel.SelectedVelnetoColourBrightnessOption);
            // An active Velneto colour brightness mode disables the brightness and contrast controls
            // even when the scanner supports them.
            allows_brightness = allows_brightness && brightness_mode == VelnetoColourBrightnessModes.Disabled;
            allows_contrast = allows_contrast && brightness_mode == VelnetoColourBrightnessModes.Disabled;
        }
        else
        {
            ScanViewModel.AllowsVelnetoColourBrightness = false;
        }

        ScanViewModel.AllowsBrightness = allows_brightness;
        ScanViewModel.AllowsContrast = allows_contrast;
        // Dropout is available on every interface except WIA.
        ScanViewModel.AllowsDropout = ScanViewModel.ScannerInterface != ScannerInterfaces.Wia;
        // Dynamic threshold needs both the colour mode's allowance and the TWAIN interface.
        ScanViewModel.AllowsDynamicThreshold = allows_dynamic_threshold && ScanViewModel.ScannerInterface == ScannerInterfaces.Twain;
        ScanViewModel.AllowsHalftone = allows_halftone;
        ScanViewModel.AllowsIsisSpeed = ScanViewModel.ScannerInterface == ScannerInterfaces.Isis;
        ScanViewModel.AllowsJpegTransfer = allows_jpeg && ScanViewModel.ScannerInterface != ScannerInterfaces.Wia;
        // JPEG quality is editable only when JPEG transfer is both allowed and switched on.
        ScanViewModel.AllowsJpegQuality = ScanViewModel.AllowsJpegTransfer && ScanViewModel.JpegTransfer;
        ScanViewModel.AllowsThreshold = allows_threshold;
        // JPEG options are hidden for a Velneto scanner on TWAIN in every colour mode, unlike the
        // colour-brightness option, which also needs a non-bitonal mode.
        ScanViewModel.ShowJpegOptions = !(ScanViewModel.ScannerInterface == ScannerInterfaces.Twain && is_velneto);
    }

    /// <summary>
    /// Sets paper-dimension visibility, the displayed size and its unit from the selected paper
    /// size name.
    /// </summary>
    private void UpdatePaperSizeOptions()
    {
        var selectedPaperSizeOption = ScanViewModel.SelectedPaperSizeOption;

        switch (selectedPaperSizeOption)
        {
            // Custom shows the editable fields in inches and leaves the displayed standard size as
            // it was.
            case "Custom":
                ScanViewModel.CustomPaperDimensionsVisible = true;
                ScanViewModel.PaperDimensionsVisible = false;
                ScanViewModel.PaperSizeUnit = "inches";
                break;
            // Auto hides both sets of fields and zeroes the displayed size.
            case "Auto":
                ScanViewModel.CustomPaperDimensionsVisible = false;
                ScanViewModel.PaperDimensionsVisible = false;
                ScanViewModel.PaperHeight = 0.0M;
                ScanViewModel.PaperWidth = 0.0M;
                break;
            default:
                ScanViewModel.CustomPaperDimensionsVisible = false;
                // Other names are looked up as standard sizes. If the lookup yields Auto, only the
                // custom fields are hidden, and PaperDimensionsVisible keeps its earlier value.
                PaperDetails paperDetails = StandardPaperSizes.GetPaperDetailsFromName(ScanViewModel.SelectedPaperSizeOption);

                if (paperDetails.PaperSize != PaperSizes.Auto)
                {
                    ScanViewModel.PaperDimensionsVisible = true;
                    ScanViewModel.PaperHeight = paperDetails.PaperLength;
                    ScanViewModel.PaperWidth = paperDetails.PaperWidth;

                    // Units other than inches or millimetres leave PaperSizeUnit as it was.
                    switch (paperDetails.SizeUnit)
                    {
                        case PaperSizeUnits.Inches:
                            ScanViewModel.PaperSizeUnit = "inches";
                            break;
                        case PaperSizeUnits.Millimetres:
                            ScanViewModel.PaperSizeUnit = "mm";
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Joins the two with "|", so scanner "S1" in mode "Colour" gives "S1|Colour".
    /// </summary>
    private static string ScannerAndMode(string scanner_name, string colour_mode)
    {
        return scanner_name + "|" + colour_mode;
    }

    /// <summary>
    /// Switch to the enhancement tab and display the selected enhancement profile
    /// </summary>
    private void GoToScanEnhancementProfile()
    {
        // Switches to the enhancement tab and shows the profile currently selected on the scan
        // tab.
        GoToEnhancementTabAndShowProfile(ScanViewModel.SelectedEnhancementProfile);
    }

    /// <summary>
    /// Checks if Enhancement profile name isn't the NONE value
    /// </summary>
    private bool CanGoToScanEnhancementProfile()
    {
        // "(none)" is the entry for no enhancement profile; the comparison is exact and
        // case-sensitive.
        return ScanViewModel.SelectedEnhancementProfile != "(none)";
    }

    /// <summary>
    /// Edit advanced scanner settings.
    /// This presents a window to the user.
    /// </summary>
    private void EditAdvancedScanSettings()
    {
        try
        {
            // Nothing is shown if validation fails, so the form always sees the current edits.
            if (!SaveScanProfileSettings(_currentScanProfile))
                return;

            // The ScannerCustomCapabilities_Form requires a placeholders replacer so it can test scanners.
            ScannerManager.Instance.UnloadAllScannerInterfaces();
            // The form gets _currentScanProfile itself, and the using block disposes of it after
            // the modal dialog closes.
            using (var form = new ScannerCustomCapabilities_Form(_appContext, MakePlaceholderReplacer(), _currentScanProfile, _memoryServices, _logger))
            {
                _logger.LogInformation("Showing ScannerCustomCapabilities_Form");
                form.ShowScannerCustomCapabilitiesDialog(_jobEditor.GetWindowHandle());

                // These three values are read back from the profile into the view model so changes
                // made in the form show in the editor.
                ScanViewModel.SelectedVelnetoColourBrightnessOption = VelnetoColourBrightnessModeNames.FromEnum(_currentScanProfile.VelnetoColourBrightnessMode);
                ScanViewModel.JpegTransfer = _currentScanProfile.EnableJpegTransferScanMode;
                ScanViewModel.JpegQuality = _currentScanProfile.ScannerJpegQualityFactor;
            }

            // Options are refreshed first because the Velneto mode and JPEG transfer feed the
            // Allows flags, then the summary is rebuilt.
            UpdateProfileViewModelOptions();
            UpdateAdvancedScanSettingsSummary();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// With scanning disabled for the profile, the summary is simply hidden. Otherwise the items
    /// come from the profile's driver type, and the summary shows when there is at least one item;
    /// errors are logged.
    /// </summary>
    private void UpdateAdvancedScanSettingsSummary()
    {
        try
        {
            if (!ScanViewModel.EnableScanningUsingThisProfile)
            {
                ScanViewModel.UsingAdvancedSettings = false;
            }
            else
            {
                AdvancedScanOption[] items = ScanningUtil.GetAdvancedSettingDetails(
                        _currentScanProfile,
                        _currentScanProfile.ScannerDriverType,
                        _logger)
                    .ToArray();
                ScanViewModel.AdvancedSettingsSummaryItems = items;
                ScanViewModel.UsingAdvancedSettings = items.Length != 0;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
