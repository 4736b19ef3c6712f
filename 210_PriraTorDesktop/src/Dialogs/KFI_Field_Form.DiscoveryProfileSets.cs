/*
 * Manages the discovery profile set choices for the field being edited, and disposes the form's
 * imaging controls. One rebuild step merges a "none" entry, the selected and saved references, and
 * the cached Authority Server sets into _currentDiscoverySyncSettings. The refresh, delete and
 * create menu handlers call _discoveryProfileSetManager, update the cached server list
 * _authorityServerDiscoveryProfileSets, then call that rebuild so the list matches the cache.
 * Every handler first checks that an Authority Server is configured, shows a wait cursor while it
 * runs, and reports exceptions to the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.Discovery;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Kfis.UI.WinForms.ViewModels;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.ViewModels.Mappers;
using PriraTor.Documents;
using PriraTor.Documents.Toolkit.ViewModels;
using PriraTor.Images.Toolkit;
using PriraTor.Images.Toolkit.Forms;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Zones;
using PriraTor.Kfis.Zones.UI.WinForms;
using PriraTor.Ocr.Engine;
using PriraTor.Ocr.Engine.Models;
using PriraTor.Scanning.Commands;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form : FenveTia
    {
        /// <summary>
        /// Builds the list in a fixed order: NoneOption, then the selected reference, then the
        /// saved one, then the server sets. Selected and saved references are marked NotFound
        /// first, and only a matching server set clears that flag. For example, if the selected Uid
        /// is "AB" and the cache holds "ab" named "Invoices", that item is reused with NotFound
        /// false and Name "Invoices", and no second entry is added.
        /// </summary>
        private void PopulateDiscoveryProfileSetsList(DiscoveryProfileSetReferenceViewModel selected_item)
        {
            var profile_set_ref_list = new List<DiscoveryProfileSetReferenceViewModel>();
            // always add none option
            profile_set_ref_list.Add(DiscoveryProfileSetReferenceViewModel.NoneOption);
            // add selected item
            if (selected_item != null
                && selected_item != DiscoveryProfileSetReferenceViewModel.NoneOption)
            {
                // Any selected reference is assumed missing until the server pass below finds it.
                selected_item.NotFound = true;
                if (!profile_set_ref_list.Contains(selected_item))
                {
                    profile_set_ref_list.Add(selected_item);
                }

            }
            // add saved item
            var saved_profile_set = _currentDiscoverySyncSettings.SavedProfileSet;
            if (saved_profile_set != null
                && saved_profile_set != DiscoveryProfileSetReferenceViewModel.NoneOption)
            {
                saved_profile_set.NotFound = true;
                // This check keeps the saved reference from being added twice when the list's
                // equality treats it as the selected item.
                if (!profile_set_ref_list.Contains(saved_profile_set))
                {
                    profile_set_ref_list.Add(saved_profile_set);
                }
            }
            // add Authority Server list
            if (_authorityServerDiscoveryProfileSets != null)
            {
                foreach (var profile_set in _authorityServerDiscoveryProfileSets)
                {
                    // Uids are matched without regard to case, so a server set that is already
                    // referenced updates that entry instead of adding a new one.
                    var existing_item = profile_set_ref_list.FirstOrDefault(p =>
                        string.Equals(p.Uid, profile_set.Meta.Uid, StringComparison.OrdinalIgnoreCase));
                    if (existing_item == null)
                    {
                        profile_set_ref_list.Add(new DiscoveryProfileSetReferenceViewModel(profile_set.Name, profile_set.Meta.Uid, false));
                    }
                    else if (existing_item != DiscoveryProfileSetReferenceViewModel.NoneOption)
                    {
                        existing_item.NotFound = false;
                        existing_item.Name = profile_set.Name;
                    }
                }
            }

            // update list
            _currentDiscoverySyncSettings.ProfileSets = profile_set_ref_list;
            // update current item
            _currentDiscoverySyncSettings.SelectedProfileSet = selected_item ?? DiscoveryProfileSetReferenceViewModel.NoneOption;
        }

        private async void RenameDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
                return;

            // The using declaration keeps the wait cursor until the method finishes, including
            // after the awaited server call.
            using var wait_cursor = new ShowWaitCursor(this, _logger);
            try
            {
                var selected_item = _currentDiscoverySyncSettings.SelectedProfileSet;
                // ParseExact with "D" only accepts the hyphenated 32-digit form. Any other Uid
                // throws FormatException, which the catch below shows to the user.
                var profile_set_uid = Guid.ParseExact(selected_item.Uid, "D");
                var new_name = selected_item.Name;
                // Re-prompts until the user enters a non-empty name or cancels. Because new_name
                // is passed by ref, each prompt starts from the last value entered.
                while (true)
                {
                    var result = InputBox_Dialog.InputBox("Enter a new profile set name", "Rename Profile Set", ref new_name, this);
                    if (result != DialogResult.OK)
                    {
                        _logger.LogInformation("User cancelled profile set rename");
                        return;
                    }

                    if (!string.IsNullOrEmpty(new_name))
                    {
                        break;
                    }
                }

                var renamed = await _discoveryProfileSetManager.Rename(profile_set_uid, new_name);
                if (renamed.Success)
                {
                    // Only the selected reference's name changes here; the list is not rebuilt.
                    _currentDiscoverySyncSettings.SelectedProfileSet.Name = new_name;
                }
            }
            catch (Exception exception)
            {
                LoggingNotification.LogWarningAndShowUser(exception.Message, $"");
            }
        }

        private async void RefreshDiscoveryProfileSetList_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
                return;

            using var wait_cursor = new ShowWaitCursor(this, _logger);
            try
            {
                var profile_list_result = await _discoveryProfileSetManager.GetList();
                if (profile_list_result.Success)
                {
                    // Replaces the cache with a fresh List, which the delete and create handlers
                    // later change in place.
                    _authorityServerDiscoveryProfileSets = profile_list_result.Value.ToList();
                    var selectedProfileSetReferenceViewModel = _currentDiscoverySyncSettings.SelectedProfileSet;
                    // Rebuilds the list around the current selection, so the user's choice
                    // survives a refresh and is flagged NotFound if the server no longer has it.
                    PopulateDiscoveryProfileSetsList(selectedProfileSetReferenceViewModel);
                    return;
                }

                LoggingNotification.LogWarningAndShowUser(profile_list_result.ErrorMessage, $"Refresh Discovery Profile Sets Error");
            }
            catch (Exception exception)
            {
                LoggingNotification.LogWarningAndShowUser(exception.Message, $"");
            }
        }

        private async void DeleteDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured()
                || _currentDiscoverySyncSettings.SelectedProfileSet == null)
                return;

            using var wait_cursor = new ShowWaitCursor(this, _logger);
            try
            {
                var selected_item = _currentDiscoverySyncSettings.SelectedProfileSet;
                var profile_set_name = selected_item.Name;
                // Guid.Parse accepts several GUID formats, unlike the exact "D" parse in the
                // rename handler.
                var profile_set_uid = Guid.Parse(selected_item.Uid);
                var result = MessageBox.Show($"Are you sure you want to delete the discovery profile set named '{profile_set_name}'?",
                    $"Confirm Deletion",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (result != DialogResult.Yes)
                    return;

                var deleted = await _discoveryProfileSetManager.Delete(profile_set_uid);
                if (deleted.Success)
                {
                    // Drops the deleted set from the cache by comparing parsed GUIDs. If no list
                    // has been loaded yet, the null-conditional skips this step.
                    _authorityServerDiscoveryProfileSets?.RemoveAll(i => Guid.Parse(i.Meta.Uid) == profile_set_uid);
                    // Clears the saved reference when it points to the deleted set. Otherwise the
                    // rebuild would add it back as a NotFound entry.
                    if (_currentDiscoverySyncSettings.SavedProfileSet != null
                        && _currentDiscoverySyncSettings.SavedProfileSet != DiscoveryProfileSetReferenceViewModel.NoneOption
                        && Guid.Parse(_currentDiscoverySyncSettings.SavedProfileSet.Uid) == profile_set_uid)
                        _currentDiscoverySyncSettings.SavedProfileSet = null;
                    // Resets the selection to NoneOption, because the deleted set cannot stay
                    // selected.
                    PopulateDiscoveryProfileSetsList(DiscoveryProfileSetReferenceViewModel.NoneOption);
                    MessageBox.Show($"Discovery profile set '{profile_set_name}' successfully deleted on Authority Server.",
                        $"Discovery Profile Set Deleted",
                        MessageBoxButtons.OK);
                    return;
                }

                LoggingNotification.LogWarningAndShowUser(deleted.ErrorMessage, $"Delete Profile Set Error");
            }
            catch (Exception exception)
            {
                LoggingNotification.LogWarningAndShowUser(exception.Message, $"");
            }
        }

        private async void CreateNewDiscoveryProfileSet_ToolStripMenuItemOnClick(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
                return;

            using var wait_cursor = new ShowWaitCursor(this, _logger);
            try
            {
                // An empty or cancelled name skips creation without a message.
                var name = InputBox_Dialog.InputBox("Enter a profile set name", "Create New Profile Set", this);
                if (!string.IsNullOrEmpty(name))
                {
                    // The new set is created from the current field's discovery profiles.
                    var profile_list_result = await _discoveryProfileSetManager.Create(name, CurrentField.DiscoveryProfiles);
                    if (profile_list_result.Success)
                    {
                        var created_profile_set = profile_list_result.Value;

                        // The cache is created on first use, when no list has been fetched yet.
                        if (_authorityServerDiscoveryProfileSets == null)
                            _authorityServerDiscoveryProfileSets = new List<DiscoveryProfileSet>();
                        _authorityServerDiscoveryProfileSets.Add(created_profile_set);

                        // The rebuild first marks this reference NotFound. Then, because the set
                        // was just added to the cache, the server pass finds its Uid and clears
                        // the flag again.
                        var selected_item = new DiscoveryProfileSetReferenceViewModel(created_profile_set.Name, created_profile_set.Meta.Uid, false);

                        PopulateDiscoveryProfileSetsList(selected_item);

                        // Links the field to the new set by name and Uid, so the field stores the
                        // same Uid the list now shows as selected.
                        CurrentField.DiscoveryProfileSetName = created_profile_set.Name;
                        CurrentField.DiscoveryProfileSetUid = created_profile_set.Meta.Uid;

                        MessageBox.Show($"Discovery profile set '{name}' successfully saved to Authority Server.",
                            $"Discovery Profile Set Created",
                            MessageBoxButtons.OK);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser(profile_list_result.ErrorMessage, $"Create New Profile Set Error");
                    }
                }
            }
            catch (Exception exception)
            {
                LoggingNotification.LogWarningAndShowUser(exception.Message, $"");
            }
        }

        private void DotMatrix_CheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                _logger.LogDebug("Disposing Drarivan Controls and Images");
                // The image controls are closed before the views and the Drarivan controls they
                // use are disposed.
                CloseImageControls(true);
                Temp_ImageXView.Dispose();
                Template_ImageXView.Dispose();
                ZoneAfterEnhancement_ImageXView.Dispose();
                ZoneBeforeEnhancement_ImageXView.Dispose();
                // The annotation and imaging controls are disposed only after all four image
                // views.
                NotateXpress_Control.Dispose();
                ImagXpress_Control.Dispose();
                components.Dispose();
            }
            // The base form is disposed even when disposing is false or components is null.
            base.Dispose(disposing);

        }
    }
}
