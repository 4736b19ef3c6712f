/*
 * This part of the KFI field edit form fills the grid profile combo box and the discovery profile
 * set list from lists cached from the Authority Server. A stored reference that the server no
 * longer returns is flagged NotFound but stays in the list, so the stored choice can still be
 * shown. The menu handlers rename, refresh, delete and create discovery profile sets through
 * _discoveryProfileSetManager, update the cached _authorityServerDiscoveryProfileSets, and rebuild
 * the list with PopulateDiscoveryProfileSetsList. Placeholder conversion, numeric formatting and
 * disposal of the imaging controls are also handled here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using PriraTor.Core.Placeholders;
using Drarivan.ImagXpressSdk;
using System.ComponentModel;
using PriraTor.Core.Images;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Docs;
using PriraTor.Core.Configuration;
using PriraTor.Core.Configuration.Models;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Desktop.Ocr;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.Integrations.TokenServices;
using PriraTor.Kfis.UI.WinForms.Configuration;
using PriraTor.Desktop.Authority;
using PriraTor.Desktop.Discovery.UI.WinForms.Dto;
using PriraTor.Desktop.Logging;
using Microsoft.Extensions.Logging;

/// <summary>
/// Edit form for KFI Fields within a KFI Profile.
/// </summary>
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// Summary description for KfiFieldEdit_Form edit form.
    /// </summary>
    internal partial class KfiField_Form : FenveTia
    {
        /// <summary>
        /// Builds the combo's data source from NONE_GRID_PROFILE, the cached server grid profiles,
        /// and the selected and saved references. The selected and saved references are added only
        /// when no entry with the same Uid (compared case-insensitively) is already there.
        /// </summary>
        private void PopulateGridProfilesList(KfiField_Form.GridProfileReference selected_item)
        {
            var grid_profile_configs = new List<KfiField_Form.GridProfileReference>
            {
                NONE_GRID_PROFILE
            };

            // NotFound is recalculated only when server profiles are cached. With an empty cache,
            // the selected and saved references keep whatever NotFound value they already had.
            if (_authorityServerGridProfiles.Count > 0)
            {
                foreach (AuthorityServer.Contracts.LineItems.GridProfile grid in _authorityServerGridProfiles)
                {
                    grid_profile_configs.Add(new KfiField_Form.GridProfileReference(grid.Name, grid.Meta.Uid, false));
                }

                if (selected_item != null && selected_item != NONE_GRID_PROFILE)
                {
                    // The flag is true when no server profile has this Uid, ignoring case. For
                    // example, a reference whose Uid matches no cached profile becomes NotFound =
                    // true, and it is then appended below.
                    selected_item.NotFound = !_authorityServerGridProfiles.Any(profile => string.Equals(profile.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));
                }
                if (_savedGridProfile != null && _savedGridProfile != NONE_GRID_PROFILE)
                {
                    _savedGridProfile.NotFound = !_authorityServerGridProfiles.Any(profile => string.Equals(profile.Meta.Uid, _savedGridProfile.Uid, StringComparison.OrdinalIgnoreCase));
                }
            }

            // Ensures that the item still exists is set, event if it is not in the list
            if (selected_item != null && !grid_profile_configs.Any(profile => string.Equals(profile.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                // A missing reference is still added so that the combo can select it and the
                // stored value isn't silently replaced.
                grid_profile_configs.Add(selected_item);
            }

            // Ensures that the item still exists is set, event if it is not in the list
            if (_savedGridProfile != null && !grid_profile_configs.Any(profile => string.Equals(profile.Uid, _savedGridProfile.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                grid_profile_configs.Add(_savedGridProfile);
            }

            // Sort by display name
            grid_profile_configs.Sort((p1, p2) => string.Compare(p1?.DisplayName, p2?.DisplayName, StringComparison.OrdinalIgnoreCase));

            GridProfiles_ComboBox.DisplayMember = "DisplayName";
            GridProfiles_ComboBox.ValueMember = "Uid";
            // Because ValueMember is "Uid", the SelectedValue assignment below matches the item
            // whose Uid equals selected_item.Uid.
            GridProfiles_ComboBox.DataSource = grid_profile_configs;

            // Ensure the selected value is correctly set
            if (selected_item != null && selected_item != NONE_GRID_PROFILE)
            {
                // selected_item or an entry with its Uid is guaranteed to be in the list by the
                // step above, so this lookup has something to select.
                GridProfiles_ComboBox.SelectedValue = selected_item.Uid;
            }
            else
            {
                // A null selection and NONE_GRID_PROFILE both end up on the NONE_GRID_PROFILE
                // entry.
                GridProfiles_ComboBox.SelectedItem = NONE_GRID_PROFILE;
            }
        }

        private void UseAuthorityServerGridProfile_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // While _isLoading is true, programmatic changes made during population do not re-run
            // the enable/disable logic.
            if (_isLoading == false)
            {
                EnableDisableAuthorityServerGridProfileControls();
            }
        }

        private void GridProfiles_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the same _isLoading guard as the checkbox handler, so only user changes toggle
            // the related controls.
            if (_isLoading == false)
            {
                EnableDisableAuthorityServerGridProfileControls();
            }
        }

        /// <summary>
        /// Convert the platform specific DateTime and Environment Placeholders to the Long format. Eg. MM to %MONTH%.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ConvertPlaceholdersToLongFormat(string value)
        {
            // A new converter is built on each call from the current _kfi and _logger.
            return PlaceholderConverterFactory
                .CreateLongFormatConverter(this._kfi, this._logger)
                .Convert(value);
        }

        /// <summary>
        /// Convert the Long format Placeholders to the platform specific DateTime and Environment Placeholders. Eg. %MONTH% to MM.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ConvertPlaceholdersToShortFormat(string value)
        {
            // The reverse of ConvertPlaceholdersToLongFormat, and it likewise builds a new
            // converter on each call.
            return PlaceholderConverterFactory
                .CreateShortFormatConverter(this._kfi, this._logger)
                .Convert(value);
        }

        /// <summary>
        /// Returns default_value unchanged when starting_value is null, empty, or not parseable as
        /// a decimal with the current culture. Otherwise it returns the value rounded to
        /// decimal_places.
        /// </summary>
        private static string FormatStringNumericValue(string starting_value, int decimal_places, string default_value)
        {
            var result = default_value;
            if (!string.IsNullOrEmpty(starting_value) && decimal.TryParse(starting_value, out decimal value))
            {
                string format;

                if (decimal_places == 0)
                {
                    // With zero places the "#0" pattern keeps at least one digit. For example,
                    // "0.4" gives "0" and "7.6" gives "8".
                    format = "{0:#0}";
                }
                else
                {
                    // The pattern is built one zero per place. For example, decimal_places 2 gives
                    // "{0:#0.00}", so "3.14159" becomes "3.14" and "5" becomes "5.00".
                    format = "{0:#0.";

                    // Append decimal places.
                    for (int i = 1; i <= decimal_places; i++)
                    {
                        format = format + "0";
                    }

                    format = format + "}";
                }

                result = string.Format(format, value);
            }
            return result;
        }

        /// <summary>
        /// Unlike the grid list, each stored reference starts flagged NotFound = true and is
        /// cleared only when a cached server profile set with the same Uid turns up. With an empty
        /// cache, the selected and saved references therefore both stay NotFound.
        /// </summary>
        private void PopulateDiscoveryProfileSetsList(DiscoveryProfileSetReferenceViewModel selected_item)
        {
            var profile_set_configs = new List<DiscoveryProfileSetReferenceViewModel>
            {
                DiscoveryProfileSetReferenceViewModel.NoneOption
            };

            if (selected_item != null && selected_item != DiscoveryProfileSetReferenceViewModel.NoneOption)
            {
                selected_item.NotFound = true;
                // Contains relies on the view model's own equality. The Uid-based lookup further
                // down is what stops a server entry from being added twice.
                if (!profile_set_configs.Contains(selected_item))
                {
                    profile_set_configs.Add(selected_item);
                }
            }

            // The saved profile set is kept in the list alongside the current selection, so both
            // can still be chosen even when the server no longer has them.
            DiscoveryProfileSetReferenceViewModel saved_profile_set = _currentDiscoverySyncSettings.SavedProfileSet;
            if (saved_profile_set != null && saved_profile_set != DiscoveryProfileSetReferenceViewModel.NoneOption)
            {
                saved_profile_set.NotFound = true;
                if (!profile_set_configs.Contains(saved_profile_set))
                {
                    profile_set_configs.Add(saved_profile_set);
                }
            }

            if (_authorityServerDiscoveryProfileSets.Count > 0)
            {
                foreach (AuthorityServer.Contracts.Discovery.DiscoveryProfileSet profile_set in _authorityServerDiscoveryProfileSets)
                {
                    // The match is on Uid, ignoring case. If NoneOption itself matches, it is left
                    // untouched.
                    DiscoveryProfileSetReferenceViewModel existing_profile_set = profile_set_configs.FirstOrDefault(p => string.Equals(p.Uid, profile_set.Meta.Uid, StringComparison.OrdinalIgnoreCase));
                    if (existing_profile_set == null)
                    {
                        profile_set_configs.Add(new DiscoveryProfileSetReferenceViewModel(profile_set.Name, profile_set.Meta.Uid, false));
                    }
                    else if (existing_profile_set != DiscoveryProfileSetReferenceViewModel.NoneOption)
                    {
                        // The existing reference object is updated in place. This means the
                        // selected reference picks up the server's current name and loses its
                        // NotFound flag.
                        existing_profile_set.NotFound = false;
                        // For example, after CreateNewDiscoveryProfileSet adds a set and passes
                        // its view model here, that view model is first flagged NotFound, then
                        // found in the cache on this step and reset to false.
                        existing_profile_set.Name = profile_set.Name;
                    }
                }
            }

            _currentDiscoverySyncSettings.ProfileSets = profile_set_configs;
            // A null selection is stored as NoneOption, so SelectedProfileSet is never null after
            // this method runs.
            _currentDiscoverySyncSettings.SelectedProfileSet = selected_item ?? DiscoveryProfileSetReferenceViewModel.NoneOption;
        }

        /// <summary>
        /// Renames the selected profile set on the server and, on success, only updates the local
        /// reference's Name. The cached _authorityServerDiscoveryProfileSets keeps the old name
        /// until it is next refreshed.
        /// </summary>
        private async void RenameDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            // Returns before the wait cursor is shown when no Authority Server is configured.
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            // Changing this to use "await" in the try..catch.. means that the cursor is kept while processing.
            using ShowWaitCursor wait_cursor = new ShowWaitCursor(this, _logger);
            
            try
            {
                DiscoveryProfileSetReferenceViewModel selected_profile_set = _currentDiscoverySyncSettings.SelectedProfileSet;
                // A Uid that is not in the hyphenated "D" form throws FormatException. The catch
                // below shows that exception to the user.
                Guid selected_profile_uid = Guid.ParseExact(selected_profile_set.Uid, "D");

                // Default to current name.
                string new_name = selected_profile_set.Name;

                // Ask for a new name until one is given.
                do
                {
                    // new_name is passed by ref, so each re-prompt is prefilled with the last
                    // entry. An empty entry asks again, and Cancel ends the rename with nothing
                    // sent to the server.
                    DialogResult result = InputBox_Dialog.InputBox("Enter a new profile set name", "Rename Profile Set", ref new_name, this);
                    if (result != DialogResult.OK)
                    {
                        _logger.LogInformation("User cancelled profile set rename");
                        return;
                    }
                } while (string.IsNullOrEmpty(new_name));

                var api_result = await _discoveryProfileSetManager.Rename(selected_profile_uid, new_name);
                if (api_result.Success)
                {
                    _currentDiscoverySyncSettings.SelectedProfileSet.Name = new_name;
                }
            }
            catch (Exception ex)
            {
                // Every exception from parsing, the dialog or the API call ends up here and is
                // shown with an empty caption.
                LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Replaces the cached server list and rebuilds the list while keeping the current
        /// selection. PopulateDiscoveryProfileSetsList refreshes its name and NotFound flag from
        /// the new data.
        /// </summary>
        private async void RefreshDiscoveryProfileSetList_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            // Changing this to use "await" in the try..catch.. means that the cursor is kept while processing.
            using ShowWaitCursor wait_cursor = new ShowWaitCursor(this, _logger);
            
            try
            {
                var api_result = await _discoveryProfileSetManager.GetList();
                if (api_result.Success)
                {
                    // The cache is replaced rather than merged, so sets deleted elsewhere drop out
                    // of it.
                    _authorityServerDiscoveryProfileSets = api_result.Value.ToList();

                    DiscoveryProfileSetReferenceViewModel selected_profile_set = _currentDiscoverySyncSettings.SelectedProfileSet;
                    PopulateDiscoveryProfileSetsList(selected_profile_set);
                }
                else
                {
                    // On an API failure the existing cache and list are left as they were.
                    LoggingNotification.LogWarningAndShowUser(api_result.ErrorMessage, "Refresh Discovery Profile Sets Error");
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Deletes the selected profile set on the server after the user confirms. It then removes
        /// the set from the cache, clears the saved reference if it pointed at the set, and resets
        /// the selection to NoneOption.
        /// </summary>
        private async void DeleteDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured() || _currentDiscoverySyncSettings.SelectedProfileSet == null)
            {
                return;
            }

            // Changing this to use "await" in the try..catch.. means that the cursor is kept while processing.
            using ShowWaitCursor wait_cursor = new ShowWaitCursor(this, _logger);
            
            try
            {
                var selected_profile_set = _currentDiscoverySyncSettings.SelectedProfileSet;
                string profile_set_name = selected_profile_set.Name;
                // Guid.Parse accepts any standard Guid format. A value that can't be parsed
                // throws, and the catch shows the error.
                var profile_set_uid = Guid.Parse(selected_profile_set.Uid);

                // Confirm the deletion with the user.
                DialogResult result = MessageBox.Show("Are you sure you want to delete the discovery profile set named '" + profile_set_name + "'?", "Confirm Deletion", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                // The dialog defaults to No (Button2), so pressing Enter does not delete.
                if (result != DialogResult.Yes)
                {
                    return;
                }

                var api_result = await _discoveryProfileSetManager.Delete(profile_set_uid);
                if (api_result.Success)
                {
                    // Comparing parsed Guids makes the match independent of letter case and
                    // formatting in the stored Uid strings.
                    _authorityServerDiscoveryProfileSets.RemoveAll(i => 
                        Guid.Parse(i.Meta.Uid) == profile_set_uid);

                    // If it was saved in KFI config, remove it.
                    if (_currentDiscoverySyncSettings.SavedProfileSet != null && 
                        _currentDiscoverySyncSettings.SavedProfileSet != DiscoveryProfileSetReferenceViewModel.NoneOption 
                        && Guid.Parse(_currentDiscoverySyncSettings.SavedProfileSet.Uid) == profile_set_uid)
                    {
                        // Clearing SavedProfileSet stops PopulateDiscoveryProfileSetsList from
                        // putting the deleted set back into the list as a NotFound entry.
                        _currentDiscoverySyncSettings.SavedProfileSet = null;
                    }
                    // The deleted set was also the selection, so the list is rebuilt with
                    // NoneOption selected.
                    PopulateDiscoveryProfileSetsList(DiscoveryProfileSetReferenceViewModel.NoneOption);
                    MessageBox.Show("Discovery profile set '" + profile_set_name + "' successfully deleted on Authority Server.", "Discovery Profile Set Deleted", MessageBoxButtons.OK);
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(api_result.ErrorMessage, "Delete Profile Set Error");
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Creates a server profile set from CurrentField.DiscoveryProfiles under a name the user
        /// enters. An empty name or a cancelled dialog ends the handler without any call.
        /// </summary>
        private async void CreateNewDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            // Changing this to use "await" in the try..catch.. means that the cursor is kept while processing.
            using ShowWaitCursor wait_cursor = new ShowWaitCursor(this, _logger);
            
            try
            {
                string name = InputBox_Dialog.InputBox("Enter a profile set name", "Create New Profile Set", this);
                if (!string.IsNullOrEmpty(name))
                {
                    var api_result = await _discoveryProfileSetManager.Create(name, CurrentField.DiscoveryProfiles);

                    if (api_result.Success)
                    {
                        var profileSet = api_result.Value;
                        // The new set is added to the cache first, so the rebuild below finds it
                        // by Uid and clears its NotFound flag.
                        _authorityServerDiscoveryProfileSets.Add(profileSet);

                        var viewModel = new DiscoveryProfileSetReferenceViewModel(profileSet.Name, profileSet.Meta.Uid, false);
                        PopulateDiscoveryProfileSetsList(viewModel);

                        // The new set's name and Uid are written onto the current field, linking
                        // the field to the set just created.
                        CurrentField.DiscoveryProfileSetName = profileSet.Name;
                        CurrentField.DiscoveryProfileSetUid = profileSet.Meta.Uid;
                        MessageBox.Show("Discovery profile set '" + name + "' successfully saved to Authority Server.", "Discovery Profile Set Created", MessageBoxButtons.OK);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser(api_result.ErrorMessage, "Create New Profile Set Error");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
            }
        }


        /// <summary>
        /// This handler has no _isLoading guard, so visibility is updated on every check change,
        /// including those made during loading.
        /// </summary>
        private void ColourRedeuction_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetAdvancedBitonalVisibility();
        }
        #region dispose
        /// <summary>
        /// The imaging cleanup runs only when disposing and components is not null. It happens
        /// before base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Images are closed while their views still exist. The four views are then
                    // disposed, followed by ImagXpress_Control and finally the components
                    // container.
                    _logger.LogDebug("Disposing Drarivan Controls and Images");

                    // Close Images
                    CloseImageControls(true);

                    // Dispose of controls used solely for imaging
                    this.Temp_ImageXView.Dispose();
                    this.Template_ImageXView.Dispose();
                    this.ZoneAfterEnhancement_ImageXView.Dispose();
                    this.ZoneBeforeEnhancement_ImageXView.Dispose();
                    this.ImagXpress_Control.Dispose();

                    // Dispose the container
                    components.Dispose();
                }
            }

            // base.Dispose runs on every call, whatever the disposing flag is.
            base.Dispose(disposing);
        }
        #endregion
    }
}
