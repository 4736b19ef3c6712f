/*
 * Moves enhancement-profile and identifier settings between a job configuration and the job
 * editor's view models, and implements the commands for managing enhancement profiles. Loading
 * deep-clones the job's profiles into a dictionary keyed by name, makes sure at least one profile
 * exists, and selects one. Selecting a profile copies its fields into EnhancementViewModel, and
 * saving copies them back into the current profile object. Add, copy, rename, delete and
 * navigation each save the current profile first, so edits still pending in the view model are
 * kept when the selection changes. Saving the tab clones the dictionary back into the job, so the
 * job gets copies rather than the editor's working objects.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Settings.UI;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DialogResult = System.Windows.Forms.DialogResult;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters {
    partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter {
        /// <summary>
        /// Sets up the Enhancement tab from the job: working copies of the profiles, the initial
        /// selection, the commands and the property-change handler. Everything sits in one try, so
        /// any exception is logged and the remaining steps are skipped.
        /// </summary>
        private void LoadEnhancementTabSettings() {
            try {
                // The tab is hidden when the editor was opened for the restricted scan tab only.
                EnhancementViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                EnhancementViewModel.UpdateViewerDuringEnhancements = _job.UpdateImageViewerDuringImageEnhancement;

                // Each profile is deep-cloned, so editing in the tab leaves the job untouched
                // until SaveEnhancementTabSettings runs. A null list is treated as empty.
                // ToDictionary uses the default ordinal string comparer, and two profiles with the
                // same name make it throw; the catch below then logs the error and skips the
                // remaining setup.
                _enhancementProfiles = ( _job.EnhancementProfiles ?? new List<EnhanceProfileConfiguration>() ).Select(p => p.DeepClone()).ToDictionary(p => p.Name);
                // Ensures the dictionary is never empty. Later code relies on this: First() below,
                // and the delete logic, which keeps at least one profile.
                if(!_enhancementProfiles.Any()) {
                    var def_profile = new EnhanceProfileConfiguration() {
                        Name = ApplicationConstants.DEFAULT_PROFILE_NAME
                    };
                    _enhancementProfiles.Add(def_profile.Name, def_profile);
                }

                // The default-named profile is preferred. Otherwise the selection falls back to
                // whichever entry the dictionary enumerates first.
                EnhanceProfileConfiguration first_profile;
                if(!_enhancementProfiles.TryGetValue(ApplicationConstants.DEFAULT_PROFILE_NAME, out first_profile)) {
                    first_profile = _enhancementProfiles.First().Value;
                }
                // The name lists are filled before selecting, so the selected name is already
                // present in the list the view binds to.
                RefreshEnhancementProfileNamesLists();
                SelectEnhancementProfile(first_profile);

                EnhancementViewModel.NewCommand = new DelegateCommand(AddNewEnhancementProfile);
                EnhancementViewModel.CopyCommand = new DelegateCommand(CopyEnhancementProfile);
                EnhancementViewModel.RenameCommand = new DelegateCommand(RenameEnhancementProfile);
                // Delete, resize and split each pass a second delegate as their can-execute check,
                // so the view can disable these commands. New, copy and rename are always enabled.
                EnhancementViewModel.DeleteCommand = new DelegateCommand(DeleteEnhancementProfile, CanDeleteEnhancementProfile);

                EnhancementViewModel.ResizeImagesCommand = new DelegateCommand(EditResizeSettings, CanEditResizeSettings);
                EnhancementViewModel.SplitSettingsCommand = new DelegateCommand(EditSplitSettings, CanEditSplitSettings);

                // The handler is attached only after the initial selection and load, so the
                // property changes made during setup do not reach it.
                EnhancementViewModel.PropertyChanged += EnhancementViewModel_PropertyChanged;
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }
        /// <summary>
        /// Copies every field of the given profile into EnhancementViewModel and refreshes the
        /// enabled state of the rotation controls. SaveEnhancementProfile is its counterpart and
        /// writes the same fields back.
        /// </summary>
        private void LoadEnhancementProfile(EnhanceProfileConfiguration enhancement_profile) {
            _logger.LogInformation($"Loading enhancement profile '{enhancement_profile.Name}'");
            try {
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
                // The stored rotation method can be shown as NoRotation when the license lacks the
                // matching feature. OCR rotation survives only with the advanced OCR license or
                // the Lite license, and BCR rotation needs the BCR license. The profile object
                // itself keeps its stored value.
                var rotation_method = enhancement_profile.RotationMethod;
                if(enhancement_profile.RotationMethod == RotationMethods.AutomaticallyUsingOcr && !_appContext.License.LicensedForAdvancedOcr && !_appContext.License.IsLite) {
                    rotation_method = RotationMethods.NoRotation;
                }
                if(enhancement_profile.RotationMethod == RotationMethods.AutomaticallyUsingBcr && !_appContext.License.LicensedForBcr) {
                    rotation_method = RotationMethods.NoRotation;
                }
                EnhancementViewModel.SelectedRotationOption = rotation_method;
                EnhancementViewModel.RotationSubOption = enhancement_profile.RotatePagesRange;
                EnhancementViewModel.RotateToFromPage = enhancement_profile.RotateFirstPageCount;
                EnhancementViewModel.UseEnhancedDetection = enhancement_profile.UseAutoRotateEnhanced;
                EnhancementViewModel.RemoveExtraSeparators = enhancement_profile.RemoveExtraSeparators;
                EnhancementViewModel.ResizeImages = enhancement_profile.Resize;
                // Resize settings are kept in a presenter field rather than in view-model
                // properties, because the resize dialog edits them as one object. The status text
                // is rebuilt from that object so the tab can show a summary.
                _currentResizeSettings = enhancement_profile.CurrentResizeSettings();
                EnhancementViewModel.ResizeStatus = new ResizeSettingsStringFormatter(_currentResizeSettings).Format();
                EnhancementViewModel.SelectedBinariseOption = enhancement_profile.BinariseImage;
                EnhancementViewModel.BinariseThreshold = enhancement_profile.AutoBinariseThreshold;
                EnhancementViewModel.SplitPages = enhancement_profile.SplitImage;
                // A null split list becomes a new empty list. Otherwise the profile's own list
                // instance is held, not a copy, and SaveEnhancementProfile assigns these same
                // references back.
                _rowSplits = enhancement_profile.RowSplits ?? new List<decimal>();
                _columnSplits = enhancement_profile.ColumnSplits ?? new List<decimal>();
                EnhancementViewModel.SelectedReorderingPageOption = enhancement_profile.PageOrder;
                // Runs last, so the Allows flags reflect the rotation option and sub-option just
                // loaded.
                UpdateEnhancementProfileOptions();
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }
        /// <summary>
        /// Derives which rotation sub-controls are enabled from the selected rotation method.
        /// Transform-state, EXIF and scanner rotation allow the page-range options but not enhanced
        /// detection. OCR rotation allows both. Every other method, including BCR and no rotation,
        /// disables all three.
        /// </summary>
        private void UpdateEnhancementProfileOptions() {
            switch(EnhancementViewModel.SelectedRotationOption) {
                case RotationMethods.AutomaticallyUsingTransformState:
                case RotationMethods.AutomaticallyUsingExif:
                case RotationMethods.AutomaticallyUsingScanner:
                    EnhancementViewModel.AllowsRotationPageOptions = true;
                    EnhancementViewModel.AllowsUseEnhancedDetection = false;
                    // The page-count box is enabled only when a page range other than all document
                    // pages is chosen. For example, EXIF with AllDocumentPages gives false, and
                    // EXIF with any other sub-option gives true.
                    EnhancementViewModel.AllowsRotateToFromPage = EnhancementViewModel.AllowsRotationPageOptions && EnhancementViewModel.RotationSubOption != RotationSubOption.AllDocumentPages;
                    break;
                case RotationMethods.AutomaticallyUsingOcr:
                    EnhancementViewModel.AllowsRotationPageOptions = true;
                    EnhancementViewModel.AllowsUseEnhancedDetection = true;
                    EnhancementViewModel.AllowsRotateToFromPage = EnhancementViewModel.AllowsRotationPageOptions && EnhancementViewModel.RotationSubOption != RotationSubOption.AllDocumentPages;
                    break;
                default:
                    EnhancementViewModel.AllowsRotationPageOptions = false;
                    EnhancementViewModel.AllowsUseEnhancedDetection = false;
                    EnhancementViewModel.AllowsRotateToFromPage = false;
                    break;
            }
        }

        /// <summary>
        /// Pushes the current profile names to the Enhancement tab's list and to the scan, import
        /// and profiling tabs. The flag marks the window while the lists are being replaced, and
        /// the finally clears it even if a setter throws.
        /// </summary>
        private void RefreshEnhancementProfileNamesLists() {
            _refreshingEnhamcentProfileLists = true;
            try {
                // Names are sorted naturally, ignoring case. For example, "Profile 2" sorts before
                // "Profile 10".
                var names = _enhancementProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
                EnhancementViewModel.EnhancementProfiles = names;
                // The other tabs get a separate copy with "(none)" at index 0. This is the value
                // that delete assigns to references of a removed profile.
                var names_plus_none = names.ToList();
                names_plus_none.Insert(0, "(none)");
                ScanViewModel.EnhancementProfiles = names_plus_none;
                ImportViewModel.EnhancementProfiles = names_plus_none;
                ProfilingViewModel.ViewerEnhancementProfiles = names_plus_none;
            } finally {
                _refreshingEnhamcentProfileLists = false;
            }
        }

        /// <summary>
        /// Makes the given profile current and loads it into the view model. The selection flag
        /// stays true for the whole load, and the finally resets it even on failure.
        /// </summary>
        private void SelectEnhancementProfile(EnhanceProfileConfiguration enhancement_profile) {
            _selectingEnhancementProfile = true;
            // The current profile is set before the try, so it already points at the new profile
            // even if loading throws. The next save then writes the view model into this profile.
            _currentEnhancementProfile = enhancement_profile;
            try {
                _logger.LogInformation($"Selecting scan profile '{enhancement_profile.Name}'");
                EnhancementViewModel.SelectedEnhancementProfile = enhancement_profile.Name;
                LoadEnhancementProfile(enhancement_profile);
            } finally {
                _selectingEnhancementProfile = false;
            }
        }

        /// <summary>
        /// Returns false without touching the job if the current profile cannot be saved, or if an
        /// exception is thrown. On success the job receives deep clones of every profile, so later
        /// edits in the editor do not change what was saved.
        /// </summary>
        private bool SaveEnhancementTabSettings() {
            try {
                _logger.LogInformation($"Saving enhancement tab settings");

                // The view model holds edits to the current profile that are not yet in its
                // object. They must be written back before the dictionary is copied, or those
                // edits would be lost.
                if(!SaveEnhancementProfile(_currentEnhancementProfile)) {
                    return false;
                }

                _job.EnhancementProfiles = _enhancementProfiles.Select(p => p.Value.DeepClone()).ToList();
                _job.UpdateImageViewerDuringImageEnhancement = EnhancementViewModel.UpdateViewerDuringEnhancements;
                return true;
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Writes every view-model field back into the given profile object, which is the same
        /// instance stored in the dictionary. Returns false only if an exception is thrown.
        /// </summary>
        private bool SaveEnhancementProfile(EnhanceProfileConfiguration enhancement_profile) {
            _logger.LogInformation($"Saving enhancement profile '{enhancement_profile.Name}'");
            try {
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
                // Unlike loading, saving does not downgrade an unlicensed rotation method. It logs
                // a warning and stores the selected value as it is.
                var rotation_method = EnhancementViewModel.SelectedRotationOption;
                if(rotation_method == RotationMethods.AutomaticallyUsingOcr && !_appContext.License.LicensedForAdvancedOcr && !_appContext.License.IsLite) {
                    _logger.LogWarning("Attempted to save RotateUsingOCR true, not licensed for Advanced OCR.");
                }
                if(rotation_method == RotationMethods.AutomaticallyUsingBcr && !_appContext.License.LicensedForBcr) {
                    _logger.LogWarning("Attempted to save RotateUsingBCR true, not licensed for BCR.");
                }
                enhancement_profile.RotationMethod = rotation_method;
                enhancement_profile.UseAutoRotateEnhanced = EnhancementViewModel.UseEnhancedDetection;
                enhancement_profile.RotatePagesRange = EnhancementViewModel.RotationSubOption;
                enhancement_profile.RotateFirstPageCount = EnhancementViewModel.RotateToFromPage;
                enhancement_profile.RemoveExtraSeparators = EnhancementViewModel.RemoveExtraSeparators;
                enhancement_profile.Resize = EnhancementViewModel.ResizeImages;
                // The resize dialog's settings object is flattened back into the profile's
                // individual resize and rescale properties. Loading reassembles them through
                // CurrentResizeSettings.
                enhancement_profile.ResizeImageMode = _currentResizeSettings.ResizeMode;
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
                // Stores the presenter's split lists by reference. These are either the lists
                // taken from the profile at load time or the copies the split dialog returned.
                enhancement_profile.RowSplits = _rowSplits;
                enhancement_profile.ColumnSplits = _columnSplits;
                enhancement_profile.PageOrder = EnhancementViewModel.SelectedReorderingPageOption;
                return true;
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Saves the current profile, asks for a unique name, then adds an empty profile with
        /// default settings and selects it. If the save fails or the prompt is cancelled, nothing
        /// changes.
        /// </summary>
        private void AddNewEnhancementProfile() {
            try {
                if(SaveEnhancementProfile(_currentEnhancementProfile)) {

                    var default_text = _currentEnhancementProfile.Name;
                    var new_text = string.Empty;
                    // The existing keys are passed so the prompt can reject a name already in use.
                    // Because allowUnchanged is false, the current profile's name, offered as the
                    // default text, must be changed.
                    if(SettingsItemNameUIUtil.PromptForNewName("Enter a name for the new enhancement profile", "Enter new profile name", "This _job already has an enhancement profile named '{0}'. Please try another name", default_text, ref new_text, _enhancementProfiles.Keys, allowUnchanged: false)) {
                        _logger.LogInformation($"Adding new enhancement profile '{new_text}' to job '{_job.Name}'");
                        var new_profile = new EnhanceProfileConfiguration();
                        new_profile.Name = new_text;
                        _enhancementProfiles.Add(new_text, new_profile);
                        _logger.LogInformation($"Added new enhancement profile '{new_text}' to job '{_job.Name}'");

                        // The names are refreshed before selecting, so the new name is in the list
                        // when the view selects it.
                        RefreshEnhancementProfileNamesLists();

                        SelectEnhancementProfile(new_profile);
                    }
                }
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Works like AddNewEnhancementProfile, except that the new profile is a deep clone of the
        /// current one. The clone carries the settings that the save before it has just written.
        /// </summary>
        private void CopyEnhancementProfile() {
            try {
                if(SaveEnhancementProfile(_currentEnhancementProfile)) {

                    var profile_to_clone = _currentEnhancementProfile.Name;
                    var default_text = profile_to_clone;
                    var new_text = string.Empty;
                    if(SettingsItemNameUIUtil.PromptForNewName("Enter a name for the enhancement profile to copy to", "Enter new profile name", "This _job already has an enhancement profile named '{0}'. Please try another name.", default_text, ref new_text, _enhancementProfiles.Keys, allowUnchanged: false)) {
                        _logger.LogInformation($"Copying enhancement profile '{profile_to_clone}' to '{new_text}' in _job '{_job.Name}'");
                        // A deep clone, so editing the copy later does not change the source
                        // profile.
                        var new_profile = _currentEnhancementProfile.DeepClone();
                        new_profile.Name = new_text;
                        _enhancementProfiles.Add(new_text, new_profile);
                        _logger.LogInformation($"Added new enhancement profile '{new_text}' to job '{_job.Name}'");

                        RefreshEnhancementProfileNamesLists();

                        SelectEnhancementProfile(new_profile);
                    }
                }
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Renames the current profile in place and updates every other tab's reference to the old
        /// name. The profile object stays the same, so settings are not affected.
        /// </summary>
        private void RenameEnhancementProfile() {
            try {
                if(SaveEnhancementProfile(_currentEnhancementProfile)) {

                    var profile_to_rename = _currentEnhancementProfile.Name;
                    var default_text = profile_to_rename;
                    var new_text = string.Empty;
                    // allowUnchanged is true here, so the user can confirm the same name. The
                    // remove and add below then re-insert it under the same key.
                    if(SettingsItemNameUIUtil.PromptForNewName("Enter the new name for this enhancement profile", "Enter new profile name", "This _job already has an enhancement profile named '{0}'. Please try another name.", default_text, ref new_text, _enhancementProfiles.Keys, allowUnchanged: true)) {
                        _logger.LogInformation($"Renaming enhancement profile '{profile_to_rename}' to '{new_text}' in _job '{_job.Name}'");
                        _currentEnhancementProfile.Name = new_text;
                        // Dictionary keys cannot change, so the entry is removed under the old
                        // name and added again under the new one.
                        _enhancementProfiles.Remove(profile_to_rename);
                        _enhancementProfiles.Add(new_text, _currentEnhancementProfile);

                        // References are matched ignoring case. A scan, import or profiling
                        // selection that differs from the old name only by case is renamed too.
                        if(string.Equals(ScanViewModel.SelectedEnhancementProfile, profile_to_rename, StringComparison.CurrentCultureIgnoreCase)) {
                            ScanViewModel.SelectedEnhancementProfile = new_text;
                        }
                        // Scan profiles that are not selected in the scan tab also refer to
                        // enhancement profiles by name, so each one is checked.
                        foreach(var sp in _scanProfiles.Values) {
                            if(string.Equals(sp.UseEnhancementProfile, profile_to_rename, StringComparison.CurrentCultureIgnoreCase)) {
                                sp.UseEnhancementProfile = new_text;
                            }
                        }
                        if(string.Equals(ImportViewModel.ImportFileEnhancementProfile, profile_to_rename, StringComparison.CurrentCultureIgnoreCase)) {
                            ImportViewModel.ImportFileEnhancementProfile = new_text;
                        }
                        if(string.Equals(ImportViewModel.ImportFolderEnhancementProfile, profile_to_rename, StringComparison.CurrentCultureIgnoreCase)) {
                            ImportViewModel.ImportFolderEnhancementProfile = new_text;
                        }
                        if(string.Equals(ProfilingViewModel.SelectedViewerEnhancementProfile, profile_to_rename, StringComparison.CurrentCultureIgnoreCase)) {
                            ProfilingViewModel.SelectedViewerEnhancementProfile = new_text;
                        }

                        RefreshEnhancementProfileNamesLists();

                        // Reselecting reloads the same profile, so the view's selection matches
                        // the new name in the refreshed list.
                        SelectEnhancementProfile(_currentEnhancementProfile);
                    }
                }
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Deletes the current profile after confirmation and selects a neighbour in sorted order.
        /// A reference to the deleted name in the scan, import or profiling tabs becomes "(none)".
        /// When only one profile is left, a warning is shown instead.
        /// </summary>
        private void DeleteEnhancementProfile() {
            try {
                if(SaveEnhancementProfile(_currentEnhancementProfile)) {
                    var profile_to_delete = _currentEnhancementProfile.Name;
                    // Because deletion requires more than one profile, at least one name remains
                    // afterwards, so indexing profile_list below always finds an entry.
                    if(_enhancementProfiles.Count > 1) {
                        if(MessageBox.Show($"Are you sure you want to delete the enhancement profile named '{profile_to_delete}'?", "Really delete this enhancement profile?", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes) {
                            _logger.LogInformation($"Deleting enhancement profile '{profile_to_delete}' from _job '{_job.Name}'");
                            // The position is taken from the same natural sort the name lists use,
                            // so the neighbour chosen matches what the user sees.
                            var profile_list = _enhancementProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
                            var original_index = profile_list.IndexOf(profile_to_delete);
                            _enhancementProfiles.Remove(profile_to_delete);
                            profile_list.Remove(profile_to_delete);

                            if(string.Equals(ScanViewModel.SelectedEnhancementProfile, profile_to_delete, StringComparison.CurrentCultureIgnoreCase)) {
                                ScanViewModel.SelectedEnhancementProfile = "(none)";
                            }
                            foreach(var sp in _scanProfiles.Values) {
                                if(string.Equals(sp.UseEnhancementProfile, profile_to_delete, StringComparison.CurrentCultureIgnoreCase)) {
                                    sp.UseEnhancementProfile = "(none)";
                                }
                            }
                            if(string.Equals(ImportViewModel.ImportFileEnhancementProfile, profile_to_delete, StringComparison.CurrentCultureIgnoreCase)) {
                                ImportViewModel.ImportFileEnhancementProfile = "(none)";
                            }
                            if(string.Equals(ImportViewModel.ImportFolderEnhancementProfile, profile_to_delete, StringComparison.CurrentCultureIgnoreCase)) {
                                ImportViewModel.ImportFolderEnhancementProfile = "(none)";
                            }
                            if(string.Equals(ProfilingViewModel.SelectedViewerEnhancementProfile, profile_to_delete, StringComparison.CurrentCultureIgnoreCase)) {
                                ProfilingViewModel.SelectedViewerEnhancementProfile = "(none)";
                            }

                            // Selects the profile just above the deleted one, or the new first
                            // one. For example, from [A, B, C], deleting B (index 1) selects A
                            // (index 0). Deleting A (index 0) gives Max(-1, 0) = 0, which is B
                            // after the removal.
                            var new_select_index = Math.Max(original_index - 1, 0);
                            var profile_name_to_select = profile_list[new_select_index];
                            var profile_to_select = _enhancementProfiles[profile_name_to_select];

                            RefreshEnhancementProfileNamesLists();

                            SelectEnhancementProfile(profile_to_select);
                        }
                    } else {
                        MessageBox.Show("The last enhancement profile cannot be deleted", "The last enhancement profile cannot be deleted", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Opens the resize dialog on a deep clone of the current settings. Cancelling, which
        /// returns null, leaves the settings and status text unchanged. The new values only reach
        /// the profile on its next save.
        /// </summary>
        private void EditResizeSettings() {
            try {
                _logger.LogDebug($"Called EnhancementProfileResizeImages");
                using(var dialog = new ResizeImageSettings_Dialog(_appContext, _logger)) {
                    // Both default width and height values are passed as -1.
                    int defWidthPx = -1;
                    int defHeightPx = -1;
                    var newSettings = dialog.ShowDialog(_jobEditor.GetWindowHandle(), defWidthPx, defHeightPx, defWidthPx, defHeightPx, _currentResizeSettings.DeepClone());
                    if(newSettings != null) {
                        _currentResizeSettings = newSettings;
                        EnhancementViewModel.ResizeStatus = new ResizeSettingsStringFormatter(newSettings).Format();
                    }
                }
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Gives the split dialog copies of the row and column lists, so edits it makes by
        /// reference are discarded unless it returns OK. This method has no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        private void EditSplitSettings() {
            _logger.LogDebug($"Called EnhancementProfileSplitSettings");
            using(var dialog = new Split_Dialog(_appContext, _logger)) {
                List<decimal> rows = ( _rowSplits ?? new List<decimal>() ).ToList();
                List<decimal> columns = ( _columnSplits ?? new List<decimal>() ).ToList();
                if(dialog.ShowSplitImageDialog(_jobEditor.GetWindowHandle(), ref rows, ref columns) == DialogResult.OK) {
                    _rowSplits = rows;
                    _columnSplits = columns;
                }
            }
        }

        /// <summary>
        /// Lets other tabs jump to a named enhancement profile. The lookup is exact and ordinal,
        /// and navigation is cancelled when the name is unknown or the current profile cannot be
        /// saved first.
        /// </summary>
        private void GoToEnhancementTabAndShowProfile(string profile_name) {
            _logger.LogDebug($"Navigating to Enhancement tab");
            if(_enhancementProfiles.ContainsKey(profile_name)) {
                if(SaveEnhancementProfile(_currentEnhancementProfile)) {
                    SelectEnhancementProfile(_enhancementProfiles[profile_name]);
                    _jobEditor.GoToTab(JobEditorTabs.Enhancement);
                } else {
                    _logger.LogWarning($"Cancelling navigation, unable to save changes to current enhancement profile");
                }
            } else {
                _logger.LogWarning($"Cancelling navigation, enhancement profile '{profile_name}' does not exit");
            }
        }

        /// <summary>
        /// Copies the job's batch and document identifier settings into IdentifiersViewModel. Null
        /// document-ID values are shown as empty strings, and any exception is logged and stops the
        /// remaining assignments.
        /// </summary>
        private void LoadIdentifiersTabSettings() {
            try {
                IdentifiersViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                IdentifiersViewModel.DocumentIdentifierBehaviour = _job.BatchIdentifierSource;
                IdentifiersViewModel.BatchPrefix = _job.BatchPrefix;
                IdentifiersViewModel.IncrementingSuffix = _job.IncrementingBatchSuffix;
                IdentifiersViewModel.NextDocumentId = _job.BatchHeaderLastBatchDocId ?? string.Empty;
                IdentifiersViewModel.RestartDocumentIdAt = _job.BatchHeaderStartBatchDocIdAt ?? string.Empty;
                IdentifiersViewModel.DisplayIdentifiersAtBatchStart = _job.DisplayBatchIdentifiersAtScanBatchStart;

                // The current batch and document counter names are passed in when the list is
                // built. The same list instance then backs both the batch and the document counter
                // choices.
                var id_counter_list = BuildServerIdCounterList(_job.ServerBatchIdCounterName, _job.ServerDocIdCounterName);
                IdentifiersViewModel.BatchIdCounters = id_counter_list;
                IdentifiersViewModel.SelectedBatchIdCounter = _job.ServerBatchIdCounterName;

                IdentifiersViewModel.DocumentIdCounters = id_counter_list;
                IdentifiersViewModel.SelectedDocumentIdCounter = _job.ServerDocIdCounterName;
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Writes the identifier settings back into the job. It returns true unless a setter
        /// throws, in which case the error is logged and false is returned.
        /// </summary>
        private bool SaveIdentifiersTabSettings() {
            try {
                _job.BatchIdentifierSource = IdentifiersViewModel.DocumentIdentifierBehaviour;
                _job.BatchPrefix = IdentifiersViewModel.BatchPrefix;
                _job.IncrementingBatchSuffix = IdentifiersViewModel.IncrementingSuffix;
                _job.BatchHeaderStartBatchDocIdAt = IdentifiersViewModel.RestartDocumentIdAt;
                _job.BatchHeaderLastBatchDocId = IdentifiersViewModel.NextDocumentId;
                _job.DisplayBatchIdentifiersAtScanBatchStart = IdentifiersViewModel.DisplayIdentifiersAtBatchStart;

                _job.ServerBatchIdCounterName = IdentifiersViewModel.SelectedBatchIdCounter;
                _job.ServerDocIdCounterName = IdentifiersViewModel.SelectedDocumentIdCounter;

                return true;
            } catch(Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
            return false;
        }
    }
}
