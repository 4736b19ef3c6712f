/*
 * Moves settings between the job being edited and the editor's view models for three areas:
 * enhancement profiles, batch and document identifiers, and import-tab command checks. Enhancement
 * profiles live in the _enhancementProfiles map. One of them is held as _currentEnhancementProfile
 * and shown in EnhancementViewModel, with resize and split settings kept outside the view model in
 * _currentResizeSettings, _rowSplits and _columnSplits. Every add, copy, rename, delete or
 * navigation first saves the view model back into the current profile object, then changes the
 * map, refreshes the name lists and selects a profile to load. The job itself is only written by
 * SaveEnhancementTabSettings and SaveIdentifiersTabSettings, which copy the map or the identifier
 * fields into _job. Errors are mostly caught and logged, so callers learn of failure only through
 * a false return or an unchanged screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

using WinFormsDialogResult = System.Windows.Forms.DialogResult;
using WpfUserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, WpfUserControl>,
    IJobEditorTypePresenter
{
    /// <summary>
    /// Copies every field of the profile into EnhancementViewModel and the presenter's resize and
    /// split fields. If an exception is thrown partway, it is logged and the fields already copied
    /// stay as they are, so the screen can show a mix of the old and new profile.
    /// </summary>
    private void LoadEnhancementProfile(EnhanceProfileConfiguration enhancement_profile)
    {
        _logger.LogInformation($"Loading enhancement profile '{enhancement_profile.Name}'");
        try
        {
            EnhancementViewModel.CropBorder = enhancement_profile.CropBorder;
            EnhancementViewModel.CropBorderPixels = enhancement_profile.CropBorderPixels;

            EnhancementViewModel.MinimumBorderFill = enhancement_profile.AutoCropBorderMinimumFillPercent;

            EnhancementViewModel.EraseBorder = enhancement_profile.EraseBorder;
            EnhancementViewModel.EraseBorderPixels = enhancement_profile.EraseBorderPixels;
            EnhancementViewModel.SelectedDeskewOption = enhancement_profile.DeskewType;
            EnhancementViewModel.Despeckle1x1 = enhancement_profile.Despeckle1;
            EnhancementViewModel.Despeckle3x3 = enhancement_profile.Despeckle3;
            EnhancementViewModel.DespeckleBwPagesOnly = enhancement_profile.DespeckleBitonalImagesOnly;
            EnhancementViewModel.NegateInvert = enhancement_profile.Negate;
            EnhancementViewModel.Mirror = enhancement_profile.Mirror;
            EnhancementViewModel.DeleteBlankPages = enhancement_profile.DeleteBlankPages;
            EnhancementViewModel.AlsoDeleteEmptyColouredPages = enhancement_profile.ImproveBlankColouredPageDeletion;
            EnhancementViewModel.WhitePercentage = enhancement_profile.BlankPageWhitePercent;
            EnhancementViewModel.HorizontalAreaPercentage = enhancement_profile.BlankPageHorizontalAreaPercent;
            EnhancementViewModel.VerticalAreaPercentage = enhancement_profile.BlankPageVerticalAreaPercent;
            EnhancementViewModel.BrightnessAdjustment = enhancement_profile.AdjustBrightness;

            // The rotation method shown can differ from the stored one. Tesseract rotation is
            // shown only when the licence allows advanced OCR or is Lite, and barcode rotation
            // only with a BCR licence. Otherwise None is shown. The profile object keeps its
            // stored method until the next save, which writes the view model's None back into it.
            RotationMethods rot_type = enhancement_profile.RotationMethod;
            // If not licensed, deselect and blank these options
            if (enhancement_profile.RotationMethod == RotationMethods.TesseractOcr &&
                !_appContext.License.LicensedForAdvancedOcr && !_appContext.License.IsLite)
            {
                rot_type = RotationMethods.None;
            }
            if (enhancement_profile.RotationMethod == RotationMethods.Barcode && !_appContext.License.LicensedForBcr)
            {
                rot_type = RotationMethods.None;
            }

            // The rotation method and sub-option must be set before
            // UpdateEnhancementProfileOptions runs at the end, because that method reads both to
            // decide which controls are enabled.
            EnhancementViewModel.SelectedRotationOption = rot_type;
            EnhancementViewModel.RotationSubOption = enhancement_profile.RotatePagesRange;
            EnhancementViewModel.RotateToFromPage = enhancement_profile.RotateFirstPageCount;
            EnhancementViewModel.UseEnhancedDetection = enhancement_profile.UseAutoRotateEnhanced;
            EnhancementViewModel.RemoveExtraSeparators = enhancement_profile.RemoveExtraSeparators;
            EnhancementViewModel.ResizeImages = enhancement_profile.Resize;
            // The resize settings are kept as an object and also formatted into ResizeStatus for
            // display. SaveEnhancementProfile and EditResizeSettings read this field later, so it
            // must be set whenever a profile loads.
            _currentResizeSettings = enhancement_profile.CurrentResizeSettings();
            EnhancementViewModel.ResizeStatus = new ResizeSettingsStringFormatter(_currentResizeSettings).Format();
            EnhancementViewModel.SelectedBinariseOption = enhancement_profile.BinariseImage;
            EnhancementViewModel.BinariseThreshold = enhancement_profile.AutoBinariseThreshold;
            EnhancementViewModel.SplitPages = enhancement_profile.SplitImage;
            // A null split list from the profile becomes an empty list, so the split dialog and
            // the save path always get a list.
            _rowSplits = enhancement_profile.RowSplits ?? new List<decimal>();
            _columnSplits = enhancement_profile.ColumnSplits ?? new List<decimal>();
            EnhancementViewModel.SelectedReorderingPageOption = enhancement_profile.PageOrder;
            UpdateEnhancementProfileOptions();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Sets the enabled state of the rotation sub-controls from the selected rotation method.
    /// Example: Osd with RotationSubOption All gives page options on, enhanced detection off and
    /// to/from page off. Any other sub-option turns to/from page on. Only TesseractOcr enables
    /// enhanced detection, and methods not listed disable all three.
    /// </summary>
    private void UpdateEnhancementProfileOptions()
    {
        switch (EnhancementViewModel.SelectedRotationOption)
        {
            case RotationMethods.Automatic:
            case RotationMethods.AutomaticOrientation:
            case RotationMethods.Osd:
                EnhancementViewModel.AllowsRotationPageOptions = true;
                EnhancementViewModel.AllowsUseEnhancedDetection = false;
                EnhancementViewModel.AllowsRotateToFromPage =
                    EnhancementViewModel.AllowsRotationPageOptions &&
                    EnhancementViewModel.RotationSubOption != RotateOptions.All;
                break;

            case RotationMethods.TesseractOcr:
                EnhancementViewModel.AllowsRotationPageOptions = true;
                EnhancementViewModel.AllowsUseEnhancedDetection = true;
                EnhancementViewModel.AllowsRotateToFromPage =
                    EnhancementViewModel.AllowsRotationPageOptions &&
                    EnhancementViewModel.RotationSubOption != RotateOptions.All;
                break;

            default:
                EnhancementViewModel.AllowsRotationPageOptions = false;
                EnhancementViewModel.AllowsUseEnhancedDetection = false;
                EnhancementViewModel.AllowsRotateToFromPage = false;
                break;
        }
    }

    /// <summary>
    /// Rebuilds the profile name lists in every view model that offers enhancement profiles. The
    /// flag is raised for the whole rebuild and cleared in finally, even if the rebuild throws, so
    /// code that checks it can tell the lists are being replaced.
    /// </summary>
    private void RefreshEnhancementProfileNamesLists()
    {
        _refreshingEnhancementProfileLists = true;
        try
        {
            List<string> enhancement_profiles = _enhancementProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
            EnhancementViewModel.EnhancementProfiles = enhancement_profiles;
            // The enhancement tab gets the plain sorted names. Scan, import and profiling get a
            // separate list with "(none)" first, and all three share that same list instance.
            List<string> enhancement_profiles_plus_none = enhancement_profiles.ToList();
            enhancement_profiles_plus_none.Insert(0, "(none)");
            ScanViewModel.EnhancementProfiles = enhancement_profiles_plus_none;
            ImportViewModel.EnhancementProfiles = enhancement_profiles_plus_none;
            ProfilingViewModel.ViewerEnhancementProfiles = enhancement_profiles_plus_none;
        }
        finally
        {
            _refreshingEnhancementProfileLists = false;
        }
    }

    /// <summary>
    /// Makes the profile current before anything else, so it stays current even if loading throws.
    /// The name is selected in the view model before the fields load, and the flag stays raised for
    /// both steps and is cleared in finally.
    /// </summary>
    private void SelectEnhancementProfile(EnhanceProfileConfiguration enhancement_profile)
    {
        _selectingEnhancementProfile = true;
        _currentEnhancementProfile = enhancement_profile;
        try
        {
            _logger.LogInformation($"Selecting scan profile '{enhancement_profile.Name}'");
            EnhancementViewModel.SelectedEnhancementProfile = enhancement_profile.Name;
            LoadEnhancementProfile(enhancement_profile);
        }
        finally
        {
            _selectingEnhancementProfile = false;
        }
    }

    /// <summary>
    /// Saves the view model into the current profile, then replaces the job's whole profile list
    /// with the DeepClone result of every entry in the map. If the save returns false or anything
    /// throws, the job keeps its previous list and false is returned.
    /// </summary>
    private bool SaveEnhancementTabSettings()
    {
        try
        {
            _logger.LogInformation("Saving enhancement tab settings");
            if (SaveEnhancementProfile(_currentEnhancementProfile))
            {
                _job.EnhancementProfiles =
                    _enhancementProfiles.Select(p => p.Value.DeepClone())
                        .ToList();
                return true;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Writes the view model, resize settings and split lists back into the given profile object in
    /// place, and returns true. If an exception occurs, it is logged and false is returned, but the
    /// fields assigned before the failure stay changed.
    /// </summary>
    private bool SaveEnhancementProfile(EnhanceProfileConfiguration enhancement_profile)
    {
        _logger.LogInformation($"Saving enhancement profile '{enhancement_profile.Name}'");
        try
        {
            enhancement_profile.CropBorder = EnhancementViewModel.CropBorder;
            enhancement_profile.CropBorderPixels = EnhancementViewModel.CropBorderPixels;
            enhancement_profile.AutoCropBorderMinimumFillPercent = EnhancementViewModel.MinimumBorderFill;
            enhancement_profile.EraseBorder = EnhancementViewModel.EraseBorder;
            enhancement_profile.EraseBorderPixels = EnhancementViewModel.EraseBorderPixels;
            enhancement_profile.DeskewType = EnhancementViewModel.SelectedDeskewOption;
            enhancement_profile.Despeckle1 = EnhancementViewModel.Despeckle1x1;
            enhancement_profile.Despeckle3 = EnhancementViewModel.Despeckle3x3;
            enhancement_profile.DespeckleBitonalImagesOnly = EnhancementViewModel.DespeckleBwPagesOnly;
            enhancement_profile.Negate = EnhancementViewModel.NegateInvert;
            enhancement_profile.Mirror = EnhancementViewModel.Mirror;
            enhancement_profile.DeleteBlankPages = EnhancementViewModel.DeleteBlankPages;
            enhancement_profile.ImproveBlankColouredPageDeletion = EnhancementViewModel.AlsoDeleteEmptyColouredPages;
            enhancement_profile.BlankPageWhitePercent = EnhancementViewModel.WhitePercentage;
            enhancement_profile.BlankPageHorizontalAreaPercent = EnhancementViewModel.HorizontalAreaPercentage;
            enhancement_profile.BlankPageVerticalAreaPercent = EnhancementViewModel.VerticalAreaPercentage;

            // An unlicensed Tesseract or barcode choice is only logged as a warning here and is
            // still saved as selected.
            RotationMethods rotation_method = EnhancementViewModel.SelectedRotationOption;
            if (rotation_method == RotationMethods.TesseractOcr && !_appContext.License.LicensedForAdvancedOcr && !_appContext.License.IsLite)
            {
                _logger.LogWarning("Attempted to save RotateUsingOCR true, not licensed for Advanced OCR.");
            }
            if (rotation_method == RotationMethods.Barcode && !_appContext.License.LicensedForBcr)
            {
                _logger.LogWarning("Attempted to save RotateUsingBCR true, not licensed for BCR.");
            }

            enhancement_profile.RotationMethod = rotation_method;
            enhancement_profile.UseAutoRotateEnhanced = EnhancementViewModel.UseEnhancedDetection;
            enhancement_profile.RotatePagesRange = EnhancementViewModel.RotationSubOption;
            enhancement_profile.RotateFirstPageCount = EnhancementViewModel.RotateToFromPage;
            enhancement_profile.RemoveExtraSeparators = EnhancementViewModel.RemoveExtraSeparators;
            enhancement_profile.Resize = EnhancementViewModel.ResizeImages;
            // _currentResizeSettings must be set by an earlier LoadEnhancementProfile. If it is
            // null, the exception that follows is caught below and the method returns false, with
            // the earlier fields already written.
            enhancement_profile.ResizeImageMode = _currentResizeSettings!.ResizeMode;
            enhancement_profile.ResizeImagePaperSize = _currentResizeSettings.PaperSize;
            enhancement_profile.ResizeImageLockRatio = _currentResizeSettings.ResizeLockRatio;
            enhancement_profile.ResizeImageWidth = _currentResizeSettings.ResizeWidth;
            enhancement_profile.ResizeImageHeight = _currentResizeSettings.ResizeHeight;
            enhancement_profile.RescaleDPI = _currentResizeSettings.RescaleDpi;
            enhancement_profile.RescaleDPIHorizontal = _currentResizeSettings.RescaleDpiHorizontal;
            enhancement_profile.RescaleDPIVertical = _currentResizeSettings.RescaleDpiVertical;
            enhancement_profile.BinariseImage = EnhancementViewModel.SelectedBinariseOption;
            enhancement_profile.AutoBinariseThreshold = EnhancementViewModel.BinariseThreshold;
            enhancement_profile.AdjustBrightness = EnhancementViewModel.BrightnessAdjustment;
            enhancement_profile.SplitImage = EnhancementViewModel.SplitPages;
            // The profile receives the presenter's current list objects directly, not copies of
            // them.
            enhancement_profile.RowSplits = _rowSplits;
            enhancement_profile.ColumnSplits = _columnSplits;
            enhancement_profile.PageOrder = EnhancementViewModel.SelectedReorderingPageOption;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Creates a profile with default values under a name the user enters. The current profile is
    /// saved first, and if that fails nothing happens. The prompt gets the existing keys and the
    /// duplicate-name message. The new profile is added to the map, the name lists are rebuilt, and
    /// the new profile is selected and loaded.
    /// </summary>
    private void AddNewEnhancementProfile()
    {
        try
        {
            if (SaveEnhancementProfile(_currentEnhancementProfile!))
            {
                string profile_name = _currentEnhancementProfile!.Name;
                string new_profile_name = string.Empty;
                if (SettingsItemNameUIUtil.PromptForNewName($"Enter a name for the new enhancement profile",
                        $"Enter new profile name",
                        $"This job already has an enhancement profile named '{{0}}'. Please try another name",
                        profile_name, ref new_profile_name, _enhancementProfiles.Keys))
                {
                    _logger.LogInformation($"Adding new enhancement profile '{new_profile_name}' to job '{_job.Name}'");

                    EnhanceProfileConfiguration new_profile = new() { Name = new_profile_name };

                    _enhancementProfiles.Add(new_profile_name, new_profile);

                    _logger.LogInformation($"Added new enhancement profile '{new_profile_name}' to job '{_job.Name}'");

                    RefreshEnhancementProfileNamesLists();
                    SelectEnhancementProfile(new_profile);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Same flow as adding a profile, but the new profile is the DeepClone result of the current
    /// profile under the new name. The current profile was just saved, so the copy includes edits
    /// not yet written to the job.
    /// </summary>
    private void CopyEnhancementProfile()
    {
        try
        {
            if (SaveEnhancementProfile(_currentEnhancementProfile!))
            {
                string profile_name = _currentEnhancementProfile!.Name;
                string new_profile_name = string.Empty;
                if (SettingsItemNameUIUtil.PromptForNewName($"Enter a name for the enhancement profile to copy to",
                        $"Enter new profile name",
                        $"This job already has an enhancement profile named '{{0}}'. Please try another name.",
                        profile_name, ref new_profile_name, _enhancementProfiles.Keys))
                {
                    _logger.LogInformation($"Copying enhancement profile '{profile_name}' to '{new_profile_name}' in job '{_job.Name}'");

                    EnhanceProfileConfiguration new_profile = _currentEnhancementProfile.DeepClone();

                    new_profile.Name = new_profile_name;

                    _enhancementProfiles.Add(new_profile_name, new_profile);

                    _logger.LogInformation($"Added new enhancement profile '{new_profile_name}' to job '{_job.Name}'");

                    RefreshEnhancementProfileNamesLists();
                    SelectEnhancementProfile(new_profile);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Renames the current profile. The prompt is called with rename: true. After it returns a
    /// name, the profile object moves from the old key to the new key. Every place that selected
    /// the old name is then pointed at the new one.
    /// </summary>
    private void RenameEnhancementProfile()
    {
        try
        {
            if (SaveEnhancementProfile(_currentEnhancementProfile!))
            {
                string profile_name = _currentEnhancementProfile!.Name;
                string new_profile_name = string.Empty;
                if (SettingsItemNameUIUtil.PromptForNewName($"Enter the new name for this enhancement profile",
                        $"Enter new profile name",
                        $"This job already has an enhancement profile named '{{0}}'. Please try another name.",
                        profile_name, ref new_profile_name, _enhancementProfiles.Keys, rename: true))
                {
                    _logger.LogInformation($"Renaming enhancement profile '{profile_name}' to '{new_profile_name}' in job '{_job.Name}'");

                    _currentEnhancementProfile!.Name = new_profile_name;

                    // The removal must come before the add, so the map holds the same object only
                    // under the new key.
                    _enhancementProfiles.Remove(profile_name);
                    _enhancementProfiles.Add(new_profile_name, _currentEnhancementProfile);

                    // update scan profiles to reference new name
                    if (string.Equals(ScanViewModel.SelectedEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ScanViewModel.SelectedEnhancementProfile = new_profile_name;
                    }

                    // Name matching here is case-insensitive. Example: a scan profile that uses
                    // "invoices" is updated when the profile "Invoices" is renamed.
                    foreach (var scan_profile in _scanProfiles!.Values)
                    {
                        if (string.Equals(scan_profile.UseEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            scan_profile.UseEnhancementProfile = new_profile_name;
                        }
                    }

                    if (string.Equals(ImportViewModel.ImportFileEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ImportViewModel.ImportFileEnhancementProfile = new_profile_name;
                    }

                    if (string.Equals(ImportViewModel.ImportFolderEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ImportViewModel.ImportFolderEnhancementProfile = new_profile_name;
                    }

                    if (string.Equals(ProfilingViewModel.SelectedViewerEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ProfilingViewModel.SelectedViewerEnhancementProfile = new_profile_name;
                    }

                    RefreshEnhancementProfileNamesLists();
                    // The same object is selected again so the view model shows the new name and
                    // the rebuilt lists contain it.
                    SelectEnhancementProfile(_currentEnhancementProfile);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Deletes the current profile after a Yes/No confirmation that defaults to No. At least one
    /// profile must always remain, so a warning is shown instead when only one exists. References
    /// to the deleted name in scan, import and profiling are set to "(none)", and a neighbouring
    /// profile is selected.
    /// </summary>
    private void DeleteEnhancementProfile()
    {
        try
        {
            if (SaveEnhancementProfile(_currentEnhancementProfile!))
            {
                string profile_name = _currentEnhancementProfile!.Name;

                if (_enhancementProfiles.Count > 1)
                {
                    MessageBoxResult messageBoxResult = MessageBox.Show($"Are you sure you want to delete the enhancement profile named '{profile_name}'?",
                        "Really delete this enhancement profile?", MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.No);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        _logger.LogInformation($"Deleting enhancement profile '{profile_name}' from job '{_job.Name}'");


                        // The sorted names are taken before removal so the deleted profile's
                        // position can be found and a neighbour chosen from that position.
                        List<string> sorted_names =
                            _enhancementProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();

                        int index = sorted_names.IndexOf(profile_name);

                        _enhancementProfiles.Remove(profile_name);


                        sorted_names.Remove(profile_name);

                        if (string.Equals(ScanViewModel.SelectedEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ScanViewModel.SelectedEnhancementProfile = "(none)";
                        }

                        foreach (var scan_profile in _scanProfiles!.Values)
                        {
                            if (string.Equals(scan_profile.UseEnhancementProfile, profile_name,
                                    StringComparison.CurrentCultureIgnoreCase))
                            {
                                scan_profile.UseEnhancementProfile = "(none)";
                            }
                        }

                        if (string.Equals(ImportViewModel.ImportFileEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ImportViewModel.ImportFileEnhancementProfile = "(none)";
                        }

                        if (string.Equals(ImportViewModel.ImportFolderEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ImportViewModel.ImportFolderEnhancementProfile = "(none)";
                        }

                        if (string.Equals(ProfilingViewModel.SelectedViewerEnhancementProfile, profile_name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ProfilingViewModel.SelectedViewerEnhancementProfile = "(none)";
                        }

                        // Selects the profile just before the deleted one in sorted order, or the
                        // first one if the first was deleted. Example: with A, B, C, deleting B
                        // (index 1) selects A, and deleting A (index 0) selects B, since
                        // sorted_names is now B, C. The Count > 1 check above means sorted_names
                        // is never empty here.
                        int new_index = Math.Max(index - 1, 0);
                        string new_profile_name = sorted_names[new_index];
                        EnhanceProfileConfiguration new_profile = _enhancementProfiles[new_profile_name];

                        RefreshEnhancementProfileNamesLists();
                        SelectEnhancementProfile(new_profile);

                    }
                }
                else
                {
                    MessageBox.Show("The last enhancement profile cannot be deleted",
                        "The last enhancement profile cannot be deleted", MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Opens the resize dialog with the editor window as owner, passing -1 for each page and
    /// maximum dimension. The dialog also gets the DeepClone result of the current settings. A
    /// non-null result replaces the settings and the status text, and a null result leaves both as
    /// they were.
    /// </summary>
    private void EditResizeSettings()
    {
        try
        {
            _logger.LogDebug("Called EnhancementProfileResizeImages");
            using ResizeImageSettings_Dialog resize_dlg = new ResizeImageSettings_Dialog(_appContext, _logger);
            const int page_width = -1;
            const int page_height = -1;
            const int max_width = -1;
            const int max_height = -1;
            ResizeSettings new_resize_settings = resize_dlg.ShowDialog(_jobEditor.GetWindowHandle(), page_width,
                page_height, max_width, max_height, _currentResizeSettings!.DeepClone());
            if (new_resize_settings != null)
            {
                _currentResizeSettings = new_resize_settings;
                EnhancementViewModel.ResizeStatus = new ResizeSettingsStringFormatter(new_resize_settings).Format();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// This method has no try/catch, so any exception from the dialog reaches the caller.
    /// </summary>
    private void EditSplitSettings()
    {
        _logger.LogDebug("Called EnhancementProfileSplitSettings");
        using Split_Dialog split_dlg = new Split_Dialog(_appContext, _logger);
        // The dialog edits new lists made by ToList through ref. The stored splits are replaced
        // only when the dialog returns OK, so a cancelled dialog leaves them unchanged.
        List<decimal> row_splits = (_rowSplits ?? new List<decimal>()).ToList();
        List<decimal> column_splits = (_columnSplits ?? new List<decimal>()).ToList();
        if (split_dlg.ShowSplitImageDialog(_jobEditor.GetWindowHandle(), ref row_splits, ref column_splits)
            == WinFormsDialogResult.OK)
        {
            _rowSplits = row_splits;
            _columnSplits = column_splits;
        }
    }

    /// <summary>
    /// Switches to a named profile and then to the Enhancement tab. Nothing happens if the name is
    /// not in the map or if saving the current profile fails, and either case is logged as a
    /// warning.
    /// </summary>
    private void GoToEnhancementTabAndShowProfile(string profile_name)
    {
        _logger.LogDebug("Navigating to Enhancement tab");

        if (_enhancementProfiles.ContainsKey(profile_name))
        {
            if (SaveEnhancementProfile(_currentEnhancementProfile!))
            {
                SelectEnhancementProfile(_enhancementProfiles[profile_name]);
                _jobEditor.GoToTab(JobEditorTabs.Enhancement);
            }
            else
            {
                _logger.LogWarning("Cancelling navigation, unable to save changes to current enhancement profile");
            }
        }
        else
        {
            _logger.LogWarning($"Cancelling navigation, enhancement profile '{profile_name}' does not exit");
        }
    }

    /// <summary>
    /// Copies the job's identifier settings into IdentifiersViewModel. Null document ID values
    /// become empty strings for the text fields.
    /// </summary>
    private void LoadIdentifiersTabSettings()
    {
        try
        {
            // The tab is hidden when the editor is set to show only the restricted scan tab.
            IdentifiersViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
            IdentifiersViewModel.DocumentIdentifierBehaviour = _job.BatchIdentifierSource;
            IdentifiersViewModel.BatchPrefix = _job.BatchPrefix;
            IdentifiersViewModel.IncrementingSuffix = _job.IncrementingBatchSuffix;
            IdentifiersViewModel.NextDocumentId = _job.BatchHeaderLastBatchDocId ?? string.Empty;
            IdentifiersViewModel.RestartDocumentIdAt = _job.BatchHeaderStartBatchDocIdAt ?? string.Empty;
            IdentifiersViewModel.DisplayIdentifiersAtBatchStart = _job.DisplayBatchIdentifiersAtScanBatchStart;
            // The counter list is built with the job's two configured counter names, so a counter
            // the server no longer reports still appears and can be selected. The same list
            // instance backs both the batch and document choices, and each selection is set after
            // its list.
            List<IdCounterOption> counterOptions =
                BuildServerIdCounterList(_job.ServerBatchIdCounterName, _job.ServerDocIdCounterName);
            IdentifiersViewModel.BatchIdCounters = counterOptions;
            IdentifiersViewModel.SelectedBatchIdCounter = _job.ServerBatchIdCounterName;
            IdentifiersViewModel.DocumentIdCounters = counterOptions;
            IdentifiersViewModel.SelectedDocumentIdCounter = _job.ServerDocIdCounterName;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Writes the identifier view model back into the job and returns true. Assignments that
    /// complete before an exception stay, and the method then returns false.
    /// </summary>
    private bool SaveIdentifiersTabSettings()
    {
        try
        {
            _job.BatchIdentifierSource = IdentifiersViewModel.DocumentIdentifierBehaviour;
            _job.BatchPrefix = IdentifiersViewModel.BatchPrefix;
            _job.IncrementingBatchSuffix = IdentifiersViewModel.IncrementingSuffix;
            _job.BatchHeaderStartBatchDocIdAt = IdentifiersViewModel.RestartDocumentIdAt;
            _job.BatchHeaderLastBatchDocId = IdentifiersViewModel.NextDocumentId;
            _job.DisplayBatchIdentifiersAtScanBatchStart =
                IdentifiersViewModel.DisplayIdentifiersAtBatchStart;
            _job.ServerBatchIdCounterName = IdentifiersViewModel.SelectedBatchIdCounter;
            _job.ServerDocIdCounterName = IdentifiersViewModel.SelectedDocumentIdCounter;

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Asks the ID counter service for a server update, called with false, and shows the message it
    /// reports. The message is cleared first so an older message is not shown while the call is
    /// pending. The lists are rebuilt only when the service reports that the counter list changed.
    /// </summary>
    public async Task RefreshServerIdCounters()
    {
        _logger.LogTrace("Refreshing server ID counters");
        try
        {
            IdentifiersViewModel.IdCounterUpdateMessage = string.Empty;
            bool counterListChanged = await _appContext.IdCounterService.UpdateIDCountersFromServerAsync(false);

            IdentifiersViewModel.IdCounterUpdateMessage = _appContext.IdCounterService.IDCounterUpdateMessage;

            if (counterListChanged)
            {
                // The rebuild uses the current on-screen selections, not the job's stored values,
                // so choices not yet saved are kept in the list even if the server dropped them.
                List<IdCounterOption> counterOptions =
                    BuildServerIdCounterList(IdentifiersViewModel.SelectedBatchIdCounter,
                        IdentifiersViewModel.SelectedDocumentIdCounter);

                // Each selection is captured before its list is replaced and written back after,
                // so it survives the replacement even if setting the list clears it.
                string? tempSelectedBatchIdCounter = IdentifiersViewModel.SelectedBatchIdCounter;
                IdentifiersViewModel.BatchIdCounters = counterOptions;
                IdentifiersViewModel.SelectedBatchIdCounter = tempSelectedBatchIdCounter;

                string? tempSelectedDocIdCounter = IdentifiersViewModel.SelectedDocumentIdCounter;
                IdentifiersViewModel.DocumentIdCounters = counterOptions;
                IdentifiersViewModel.SelectedDocumentIdCounter = tempSelectedDocIdCounter;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Builds the counter choices. "(none)" comes first with an empty value, then each name from
    /// the service, in the service's order. A null name list from the service yields only "(none)".
    /// </summary>
    private List<IdCounterOption> BuildServerIdCounterList(string batch_id_counter, string document_id_counter)
    {
        List<IdCounterOption> counterOptions = new()
        {
            new IdCounterOption { Name = "(none)", Value = string.Empty }
        };

        foreach (string counterName in _appContext.IdCounterService.IDCounterNames ?? Array.Empty<string>())
        {
            counterOptions.Add(new IdCounterOption { Name = counterName, Value = counterName });
        }

        // A configured counter the service does not report is appended and marked NotFound.
        // Matching is case-insensitive, so "batch" is not added again when the service reports
        // "Batch". Empty or null names are skipped.
        if (!string.IsNullOrEmpty(batch_id_counter) &&
            !counterOptions.Any(c => string.Equals(c.Value, batch_id_counter, StringComparison.CurrentCultureIgnoreCase)))
        {
            counterOptions.Add(new IdCounterOption
                { Name = batch_id_counter, Value = batch_id_counter, NotFound = true });
        }

        // The batch counter may have been appended just above, so when both arguments name the
        // same missing counter it is added only once.
        if (!string.IsNullOrEmpty(document_id_counter) &&
            !counterOptions.Any(c =>
                string.Equals(c.Value, document_id_counter, StringComparison.CurrentCultureIgnoreCase)))
        {
            counterOptions.Add(new IdCounterOption
                { Name = document_id_counter, Value = document_id_counter, NotFound = true });
        }

        return counterOptions;
    }

    private bool CanAddNewImportProfile()
    {
        return ImportViewModel.ImportFileSourcesSelected || ImportViewModel.ImportFolderSourcesSelected;
    }

    private bool CanDeleteImportProfile()
    {
        return ImportViewModel.ImportFileProfileSelected || ImportViewModel.ImportFolderProfileSelected;
    }

    /// <summary>
    /// Moving up needs a selected import file or folder profile that is not already first. A
    /// selection not found in its list gives -1, which also returns false. File profiles are
    /// checked before folder profiles.
    /// </summary>
    private bool CanMoveImportProfileUp()
    {
        if (ImportViewModel.ImportFileProfileSelected)
        {
            int idx = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile!);
            return idx > 0;
        }

        if (ImportViewModel.ImportFolderProfileSelected)
        {
            int idx = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile!);
            return idx > 0;
        }
        return false;
    }

    /// <summary>
    /// Moving down needs the selection to be found and not last. Example: with three profiles,
    /// index 2 returns false and index 1 returns true.
    /// </summary>
    private bool CanMoveImportProfileDown()
    {
        if (ImportViewModel.ImportFileProfileSelected)
        {
            int idx = ImportViewModel.ImportFileProfiles.IndexOf(ImportViewModel.SelectedImportFileProfile!);
            return idx > -1 && idx < ImportViewModel.ImportFileProfiles.Count - 1;
        }

        if (ImportViewModel.ImportFolderProfileSelected)
        {
            int idx = ImportViewModel.ImportFolderProfiles.IndexOf(ImportViewModel.SelectedImportFolderProfile!);
            return idx > -1 && idx < ImportViewModel.ImportFolderProfiles.Count - 1;
        }
        return false;
    }

    /// <summary>
    /// Copies the two import processing switches to the main view model, then recomputes profiling
    /// options, which run after the switches change.
    /// </summary>
    private void UpdateImportModes()
    {
        ViewModel.FileImportEnabled = ImportViewModel.ImportFileProcessingEnabled;
        ViewModel.FolderImportEnabled = ImportViewModel.ImportFolderProcessingEnabled;
        UpdateProfilingOptions();
    }

    /// <summary>
    /// A text delimiter can be set only for TextFile2 and Ntf index files. Import zone exceptions
    /// are allowed for every index type except Csv.
    /// </summary>
    private void UpdateIndexFileOptions()
    {
        ImportViewModel.AllowsTextDelimiter = ImportViewModel.IndexFileType == SourceType.TextFile2 ||
                                              ImportViewModel.IndexFileType == SourceType.Ntf;
        ImportViewModel.AllowsImportZoneExceptions = ImportViewModel.IndexFileType != SourceType.Csv;
    }
}
