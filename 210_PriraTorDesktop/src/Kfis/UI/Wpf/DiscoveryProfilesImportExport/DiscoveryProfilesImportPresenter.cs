/*
 * Drives the import variant of the profile dialog. The constructor labels the dialog and attaches
 * the view-model events. Choosing a file sets FilePath, and the OnFilePathChanged override then
 * clears the rows and reloads them from the JSON file. ImportExport writes each ticked profile to
 * the repository, matching stored profiles by name only. Failures are logged and not rethrown, so
 * the dialog stays open.
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery.Abstractions;
using PriraTor.Settings.Serialisers.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.Kfis.UI.Wpf.DiscoveryProfilesImportExport
{
    internal class DiscoveryProfilesImportPresenter : DiscoveryProfilesImportExportPresenter
    {
        private readonly IDiscoveryProfileRepository _profileRepository;
        private readonly JsonSettingsSerialiser _serialiser;
        private readonly ILogger _logger;

        public DiscoveryProfilesImportPresenter(IDiscoveryProfileRepository profile_repository, JsonSettingsSerialiser serialiser, ILogger logger)
        {
            _profileRepository = profile_repository;
            _serialiser = serialiser;
            _logger = logger;

            ViewModel.WindowTitle = "Import Discovery Profiles";
            ViewModel.ActionName = "Import";

            AttachViewModelEvents();
        }

        protected override void SelectFile()
        {
            // CheckFileExists stops the dialog from accepting the name of a missing file, and the
            // filter lists only .json files.
            var openDialog = new OpenFileDialog { Filter = "Settings|*.json", CheckFileExists = true };
            // ShowDialog returns bool?, so a cancel (false) and null are treated alike and leave
            // FilePath unchanged.
            if (openDialog.ShowDialog(View) == true)
            {
                ViewModel.FilePath = openDialog.FileName;
            }
        }

        protected override void OnFilePathChanged()
        {
            try
            {
                // The rows are cleared first, so an empty path or a failed load never leaves
                // profiles from the previous file on show.
                ViewModel.AvailableProfiles = new List<DiscoveryProfileViewModel>();
                if (!string.IsNullOrEmpty(ViewModel.FilePath))
                {
                    LoadProfilesFromFile();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void LoadProfilesFromFile()
        {
            try
            {
                // A missing file produces a message box instead of an exception, and the rows stay
                // empty from the clearing in OnFilePathChanged.
                if (System.IO.File.Exists(ViewModel.FilePath))
                {
                    // The file must hold a JSON array of profile configurations. A read or parse
                    // failure is caught below and only logged, so the list stays empty.
                    var profiles = _serialiser.ReadFromFile<List<DiscoveryProfileConfiguration>>(ViewModel.FilePath);

                    LoadProfilesIntoView(profiles);
                }
                else
                {
                    MessageBox.Show(View, "File does not exist.", "File Not Found", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

        }

        protected override void ImportExport()
        {
            try
            {
                foreach (var profile in ViewModel.SelectedProfiles)
                {
                    var existingProfile = _profileRepository.ItemByName(profile.Name);

                    if (existingProfile != null)
                    {
                        // Copying the stored Uid onto the imported profile makes Update target the
                        // existing record. For example, an imported "Office" replaces the stored
                        // "Office" and keeps its identifier.
                        profile.Uid = existingProfile.Uid;
                        _profileRepository.Update(profile);
                    }
                    else
                    {
                        // A name that is not yet stored is added as a copy made by CloneAsNew
                        // under the same name, not as the imported object itself.
                        var newProfile = profile.CloneAsNew(profile.Name);
                        _profileRepository.Add(newProfile);
                    }

                }


                // Closes the modal dialog with success, but only once every selected profile has
                // been stored. If one fails, the profiles earlier in the loop are already written,
                // the exception is logged and the dialog stays open.
                View.DialogResult = true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
