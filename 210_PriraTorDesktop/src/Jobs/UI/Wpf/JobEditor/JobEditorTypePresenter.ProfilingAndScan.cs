/*
 * Loads, edits and saves a job's Profiling and Scan tab settings for the job editor. Handlers on
 * both tab view models react to individual property changes by re-querying commands, recomputing
 * dependent options or loading another scan profile. LoadScanTabSettings copies the job's scan
 * profiles into a working dictionary, selects one, builds the tab's commands and only then
 * subscribes to scan changes. SelectScanProfile and LoadScanProfile push one profile into the view
 * model, reinitialising the scanner only when the scanner-and-mode pair changes. The save methods
 * write view model state back into _job and report failure by returning false after logging, never
 * by throwing.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Jobs.UI.Wpf;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Desktop.Scanning;
using PriraTor.Placeholders;
using PriraTor.Scanning;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System.ComponentModel;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, System.Windows.Controls.UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// Dispatches on the changed property name; names not listed here are ignored.
        /// </summary>
        void ProfilingViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // need to refresh barcode command when barcode type changes
                case nameof(ProfilingViewModel.BatchDocumentDetectionMethod):
                    // The three commands re-evaluate CanExecute so their buttons follow the new
                    // detection method, and UpdateProfilingOptions then refreshes the
                    // start-profiling flags.
                    ProfilingViewModel.Barcode1Command.RaiseCanExecuteChanged();
                    ProfilingViewModel.Barcode2Command.RaiseCanExecuteChanged();
                    ProfilingViewModel.BatchCommand.RaiseCanExecuteChanged();
                    UpdateProfilingOptions();
                    break;

                // need to refresh start profiling options when user uses batch profiling
                case nameof(ProfilingViewModel.UseBatchProfiling):
                    UpdateProfilingOptions();
                    break;

                // Re-query EditCommand so its enabled state follows the newly chosen viewer
                // enhancement profile.
                case nameof(ProfilingViewModel.SelectedViewerEnhancementProfile):
                    ProfilingViewModel.EditCommand.RaiseCanExecuteChanged();
                    break;
            }
        }



        /// <summary>
        /// True only for barcode detection; every other method gives false.
        /// </summary>
        bool CanEditBarcodeSettings() =>
            ProfilingViewModel.BatchDocumentDetectionMethod == BatchDocumentDetectionMethods.Barcode;

        /// <summary>
        /// Copies which input sources are enabled on the main view model into the Allows* flags, so
        /// with scanning disabled AllowsStartProfilingOnScanning becomes false.
        /// UpdateScanModeEnabled also calls this after changing ScanEnabled.
        /// </summary>
        void UpdateProfilingOptions()
        {
            ProfilingViewModel.AllowsStartProfilingOnImportingFiles = ViewModel.FileImportEnabled;
            ProfilingViewModel.AllowsStartProfilingOnImportingFolders = ViewModel.FolderImportEnabled;
            ProfilingViewModel.AllowsStartProfilingOnScanning = ViewModel.ScanEnabled;
        }

        /// <summary>
        /// Returns true once every field is written, or false after logging an exception; fields
        /// assigned before the exception stay changed on _job.
        /// </summary>
        bool SaveProfilingTabSettings()
        {
            try
            {
                _job.UseBatchScanning = ProfilingViewModel.UseBatchProfiling;

                // The detection method is stored as a UseFixedPageCount/FixedPageCount pair:
                // separator pages (and any unlisted value) give false/0, fixed count gives true/N,
                // barcode gives true/-1 and forms recognition gives false/-2. If the licence is
                // missing, barcode or forms recognition falls back to true/1.
                switch (ProfilingViewModel.BatchDocumentDetectionMethod)
                {
                    case BatchDocumentDetectionMethods.SeparatorPages:
                    default:
                        _job.UseFixedPageCount = false;
                        _job.FixedPageCount = 0;
                        // The white fraction is scaled to a whole percentage and truncated, so
                        // 0.257 is stored as 25; SearchPercentage is stored unscaled.
                        _job.SeparatorPageWhitePercent = (int)(ProfilingViewModel.WhitePercentage * 100);
                        _job.SeparatorPageSearchArea = ProfilingViewModel.SearchPercentage;
                        break;

                    case BatchDocumentDetectionMethods.FixedPageCount:
                        _job.UseFixedPageCount = true;
                        _job.FixedPageCount = ProfilingViewModel.FixedPageCount;
                        // PromptForFixedPageCount is written only in this case, so the other
                        // methods leave its previous value on the job.
                        _job.PromptForFixedPageCount = ProfilingViewModel.PromptForPageCount;
                        break;

                    case BatchDocumentDetectionMethods.Barcode:
                        // Without the barcode licence the error is logged and the job is saved
                        // with a fixed count of 1 instead of the -1 barcode marker.
                        if (_appContext.License.LicensedForBcr)
                        {
                            _job.UseFixedPageCount = true;
                            _job.FixedPageCount = -1;
                        }
                        else
                        {
                            _logger.LogError("SaveCurrentJobSettings: Trying to save barcode separators when not licensed for BCR");

                            _job.UseFixedPageCount = true;
                            _job.FixedPageCount = 1;
                        }
                        break;

                    case BatchDocumentDetectionMethods.FormsRecognition:
                        if (_appContext.License.LicensedForFormsRecognition)
                        {
                            _job.UseFixedPageCount = false;
                            _job.FixedPageCount = -2;
                        }
                        else
                        {
                            _logger.LogError("SaveCurrentJobSettings: Trying to save forms recognition separators when not licensed for IFR");

                            _job.UseFixedPageCount = true;
                            _job.FixedPageCount = 1;
                        }
                        break;
                }

                // Each ticked option adds its flag, so ticking scanning and files gives OnScanning
                // | OnImportingFiles, and ticking nothing leaves None.
                var auto_profiling_types = AutoStartProfilingTypes.None;

                if (ProfilingViewModel.StartProfilingOnScanning) auto_profiling_types |= AutoStartProfilingTypes.OnScanning;
                if (ProfilingViewModel.StartProfilingOnImportingFiles) auto_profiling_types |= AutoStartProfilingTypes.OnImportingFiles;
                if (ProfilingViewModel.StartProfilingOnImportingFolders) auto_profiling_types |= AutoStartProfilingTypes.OnImportingFolders;

                _job.AutoStartProfiling = auto_profiling_types;
                _job.UseAutoProfiling = ProfilingViewModel.UseAutoProfiling;
                _job.SuppressProfileMessages = ProfilingViewModel.SuppressProfileMessages;
                _job.CombineDocuments = ProfilingViewModel.CombineBatchIntoOneOutputFile;
                _job.ForceQA = ProfilingViewModel.OperatorMustQABeforeProfiling;

                _job.EnableMarkupToolsDuringProfiling = ProfilingViewModel.EnableAnnotationToolsDuringProfiling;
                _job.ShowJobTypeInKfiRouteList = ProfilingViewModel.ShowThisJobInKFIRouteList;

                _job.UpdateAuditDatabase = ProfilingViewModel.UpdateAuditDatabase;
                _job.ReturnToJobForm = ProfilingViewModel.ReturnToOperatorActionForm;
                _job.RunAuditReport = ProfilingViewModel.RunAuditReport;
                // The report is saved by name plus the Uid of the app-config report with that
                // name; a null selection gives an empty Name, and a name with no matching report
                // gives an empty Uid.
                _job.AuditReport = new NamedObjectReference<ReportConfiguration>
                {
                    Name = ProfilingViewModel.SelectedAuditReport ?? string.Empty,
                    Uid = _appContext.AppConfig.Reports.ItemOrNullByName(ProfilingViewModel.SelectedAuditReport)?.Meta.Uid ?? string.Empty,
                };

                _job.ViewerEnhancementProfile = ProfilingViewModel.SelectedViewerEnhancementProfile;
                // Each ticked checkbox contributes one flag and unticked ones contribute 0, so
                // Delete and Save ticked gives Delete | Save, and none ticked gives 0.
                _job.DisableFeatures =
                    (ProfilingViewModel.DisableDeleting ? DisableFeatures_Enum.Delete : 0) |
                    (ProfilingViewModel.DisablePrinting ? DisableFeatures_Enum.Print : 0) |
                    (ProfilingViewModel.DisableSaving ? DisableFeatures_Enum.Save : 0);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// The dialog edits _job directly; after it closes, barcode 1 counts as configured when its
        /// type flags are anything other than All.
        /// </summary>
        void EditDocumentBarcode1Settings()
        {
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.Scan, 1);
            ProfilingViewModel.Barcode1Configured = _job.BarcodeTypes != BarcodeTypeFlags.All;
        }

        void EditDocumentBarcode2Settings()
        {
            // Same as barcode 1 but for barcode number 2, checked against Barcode2Types.
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.Scan, 2);
            ProfilingViewModel.Barcode2Configured = _job.Barcode2Types != BarcodeTypeFlags.All;
        }

        void EditBatchBarcodeSettings()
        {
            // The batch header uses barcode number 0 with the ScanBatchHeader reason, and its flag
            // is checked against BatchHeaderBarcodeTypes.
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.ScanBatchHeader, 0);
            ProfilingViewModel.BatchConfigured = _job.BatchHeaderBarcodeTypes != BarcodeTypeFlags.All;
        }

        /// <summary>
        /// Shows the barcode form modally, owned by the editor window, and disposes it afterwards.
        /// Exceptions are logged and swallowed, so callers still recompute their Configured flag
        /// from whatever is on _job.
        /// </summary>
        void ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons show_for_reason, int barcode_number)
        {
            try
            {
                using var barcode_form = new BarcodeSettings_Form(_appContext, _logger);
                _logger.LogInformation("Showing Barcode Settings Form");
                barcode_form.ShowDialog(_jobEditor.GetWindowHandle(), show_for_reason, _job, barcode_number: barcode_number, placeholderReplacer: MakePlaceholderReplacer());
                _logger.LogInformation("Barcode Settings Form Closed");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        void GoToViewerEnhancementProfile() => GoToEnhancementTabAndShowProfile(ProfilingViewModel.SelectedViewerEnhancementProfile);

        /// <summary>
        /// "(none)" is the sentinel for no profile, and it disables going to the enhancement tab.
        /// </summary>
        bool CanGoToViewerEnhancementProfile() =>
            ProfilingViewModel.SelectedViewerEnhancementProfile != "(none)";



        /// <summary>
        /// Subscribed only at the end of LoadScanTabSettings, after the commands it re-queries have
        /// been created.
        /// </summary>
        void ScanViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Delete depends on the profile count, so it is re-queried whenever the list is
                // replaced.
                case nameof(ScanViewModel.ScanningProfiles):
                    ScanViewModel.DeleteCommand.RaiseCanExecuteChanged();
                    break;

                case nameof(ScanViewModel.EnableScanningUsingThisProfile):
                    UpdateScanModeEnabled();
                    break;

                case nameof(ScanViewModel.SelectedScanningProfile):
                    // SelectScanProfile sets SelectedScanningProfile itself, which raises this
                    // event again. The guard stops that from reloading the profile a second time.
                    // A user choice passes false so the list the user picked from is not rebuilt.
                    if (!_selectingScanProfile)
                    {
                        SelectScanProfile(_scanProfiles[ScanViewModel.SelectedScanningProfile!], false);
                    }
                    break;

                case nameof(ScanViewModel.SelectedScanner):
                    ScanViewModel.ClearScannerCommand.RaiseCanExecuteChanged();
                    break;

                // LoadScanProfile sets both of these properties, so loading a profile after
                // subscription can also reach RequeryScanner from here.
                case nameof(ScanViewModel.ScannerInterface):
                case nameof(ScanViewModel.SelectedColourOption):
                    RequeryScanner();
                    break;

                case nameof(ScanViewModel.UseUiSettings):
                case nameof(ScanViewModel.JpegTransfer):
                case nameof(ScanViewModel.SelectedVelnetoColourBrightnessOption):
                    UpdateProfileViewModelOptions();
                    break;

                case nameof(ScanViewModel.SelectedPaperSizeOption):
                    UpdatePaperSizeOptions();
                    break;

                case nameof(ScanViewModel.SelectedEnhancementProfile):
                    ScanViewModel.EditCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Scanning is enabled only when the profile toggle is on and the licence allows scanning.
        /// The profiling start options are then refreshed to match.
        /// </summary>
        void UpdateScanModeEnabled()
        {
            ViewModel.ScanEnabled = ScanViewModel.EnableScanningUsingThisProfile && _appContext.License.LicensedForScanning;
            UpdateProfilingOptions();
        }

        void LoadScanTabSettings()
        {
            _logger.LogDebug("Loading scan settings");
            try
            {
                // Starts with empty scanner details so the auto-colour and halftone checks in
                // LoadScanProfile have defaults before any scanner is initialised.
                _currentScannerDetails = new ScannerDetails();
                _usingDefaultScanner = _appContext.AppConfig.UseDefaultScanner;
                _useScanProfiles = _appContext.AppConfig.UseScanProfiles;

                ScanViewModel.EnableScanningUsingThisProfile = _job.EnableScannerProcessing;
                ScanViewModel.SelectedScannerEnabled = !_usingDefaultScanner && !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
                ScanViewModel.ShowRestrictedOptions = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                // Edits go to deep clones keyed by profile name, so _job is untouched until
                // saving. Duplicate names make ToDictionary throw, which the catch below logs,
                // leaving the tab partly loaded.
                _scanProfiles = _job.ScanProfiles
                    .Select(p => p.DeepClone())
                    .ToDictionary(p => p.Name);

                // Guarantees at least one profile, so the First() calls below always find an
                // entry.
                if (!_scanProfiles.Any())
                {
                    var default_profile = new ScanProfileConfiguration();
                    default_profile.Name = ApplicationConstants.DEFAULT_PROFILE_NAME;

                    _scanProfiles.Add(default_profile.Name, default_profile);
                }

                ScanProfileConfiguration scan_profile;

                // With profiles enabled, the job's current profile is used if it exists, otherwise
                // the first entry. The list is naturally sorted ignoring case, so "Scan2" comes
                // before "Scan10".
                if (_useScanProfiles)
                {
                    if (!_scanProfiles.TryGetValue(_job.CurrentScanProfileName ?? string.Empty, out scan_profile!))
                    {
                        scan_profile = _scanProfiles.First().Value;
                    }

                    ScanViewModel.ScanningProfiles = new List<string>(_scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                    ScanViewModel.SelectedScanningProfile = scan_profile.Name;
                }
                else
                {
                    // With profiles disabled, only the default-named profile is used. Any others
                    // stay in the dictionary and are saved back, but are not selectable.
                    if (!_scanProfiles.TryGetValue(ApplicationConstants.DEFAULT_PROFILE_NAME, out scan_profile!))
                    {
                        scan_profile = _scanProfiles.First().Value;
                    }

                    if (_job.ScanProfiles.Count > 1)
                    {
                        _logger.LogWarning($"This job has {_job.ScanProfiles.Count} scan profiles defined. Scan profiles are not enabled, so only the '{scan_profile.Name}' profile is available");
                    }

                    ScanViewModel.ScanningProfilesTooltip = NO_SCAN_PROFILES_TOOLTIP;
                }

                // A missing or non-numeric value becomes -1, which SaveScanTabSettings treats as
                // "do not write back".
                if (!int.TryParse(_job.PreviousADFPagesToScan, out _previousADFPagesToScan))
                {
                    _previousADFPagesToScan = -1;
                }

                SelectScanProfile(scan_profile);

                ScanViewModel.NewCommand = new DelegateCommand(AddNewScanProfile, CanEnableScanProfileEditCommands);
                ScanViewModel.CopyCommand = new DelegateCommand(CopyScanProfile, CanEnableScanProfileEditCommands);
                ScanViewModel.RenameCommand = new DelegateCommand(RenameScanProfile, CanEnableScanProfileEditCommands);
                // Besides the shared rule, Delete needs more than one profile, so the last profile
                // cannot be deleted.
                ScanViewModel.DeleteCommand = new DelegateCommand(DeleteScanProfile, () => CanEnableScanProfileEditCommands() && _scanProfiles.Count > 1);
                ScanViewModel.EditCommand = new DelegateCommand(GoToScanEnhancementProfile, CanGoToScanEnhancementProfile);
                ScanViewModel.SelectScannerCommand = new DelegateCommand(SelectScanner, () => ScanViewModel.SelectedScannerEnabled);
                ScanViewModel.ClearScannerCommand = new DelegateCommand(ClearScanner, () => ScanViewModel.SelectedScannerEnabled && !string.IsNullOrEmpty(ScanViewModel.SelectedScanner));
                ScanViewModel.AdvancedSettingsCommand = new DelegateCommand(EditAdvancedScanSettings);

                UpdateProfileViewModelOptions();
                UpdateScanModeEnabled();
                // Subscribing last keeps the initial loads above from re-entering the handler
                // before DeleteCommand, EditCommand and ClearScannerCommand exist.
                ScanViewModel.PropertyChanged += ScanViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Profile editing needs profiles enabled, permission to change jobs and the full
        /// (unrestricted) scan tab.
        /// </summary>
        bool CanEnableScanProfileEditCommands() => _useScanProfiles && _jobEditor.SetupParams.AllowChangingJobs && !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

        /// <summary>
        /// Makes scan_profile the current profile and loads it into the view model. The guard is
        /// cleared in finally, so a failed load cannot leave later user selections ignored.
        /// </summary>
        void SelectScanProfile(ScanProfileConfiguration scan_profile, bool refresh_scan_profiles_list = true)
        {
            _selectingScanProfile = true;
            _currentScanProfile = scan_profile;
            try
            {
                if (refresh_scan_profiles_list)
                {
                    ScanViewModel.ScanningProfiles = new List<string>(_scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase));
                }

                _logger.LogInformation("Selecting scan profile '" + scan_profile.Name + "'");
                ScanViewModel.SelectedScanningProfile = scan_profile.Name;
                LoadScanProfile(scan_profile);
            }
            finally
            {
                _selectingScanProfile = false;
            }
        }

        /// <summary>
        /// Fills every scan tab field from scan_profile. The scanner is initialised only when
        /// scanning is enabled and the scanner-and-mode pair has changed. The colour choices
        /// offered then follow the resulting scanner details.
        /// </summary>
        void LoadScanProfile(ScanProfileConfiguration scan_profile)
        {
            var scanner_name = scan_profile.Scanner ?? string.Empty;
            var colour_option = scan_profile.UseColour;

            // The workstation default scanner overrides the profile's own scanner. The
            // "<<DEFAULTSCANNER>>" setting is resolved through ScannerManager for this profile's
            // driver type.
            if (_usingDefaultScanner)
            {
                scanner_name = _appContext.AppConfig.DefaultScanner ?? string.Empty;

                if (scanner_name == "<<DEFAULTSCANNER>>")
                {
                    scanner_name = ScannerManager.Instance.GetDefaultScanner(scan_profile, scan_profile.ScannerDriverType, _appContext);
                }

                _logger.LogInformation("Using the workstation default scanner: '" + scanner_name + "'");
                ScanViewModel.SelectedScannerTooltip = DEFAULT_SCANNER_TOOLTIP;
            }

            // An empty name is shown as "NONE", which also skips scanner initialisation below.
            if (!string.IsNullOrEmpty(scanner_name))
            {
                ScanViewModel.SelectedScanner = scanner_name;
            }
            else
            {
                ScanViewModel.SelectedScanner = "NONE";
                _logger.LogDebug("LoadScanProfile: No scanner selected for this job");
            }

            if (ScanViewModel.EnableScanningUsingThisProfile && ScanViewModel.SelectedScanner != "NONE")
            {
                _logger.LogDebug("LoadScanProfile: Initialising scanner");

                // The mode comes from this profile's colour_option, which is shown only further
                // down.
                var current_mode = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[colour_option].Name;
                // Switching between profiles that share both scanner and colour mode keeps the
                // existing _currentScannerDetails instead of reinitialising.
                var current_scanner_and_mode = ScannerAndMode(ScanViewModel.SelectedScanner,current_mode);

                if (_previousScannerAndMode != current_scanner_and_mode)
                {
                    var placeholder_replacer = MakePlaceholderReplacer();
                    ReplacePlaceholdersDelegate replace_placeholders = (string text) => placeholder_replacer.Replace(text);

                    _currentScannerDetails = new ScannerDetails();

                    var success = ScannerManager.Instance.SetScannerFromCurrentJob(_job, scan_profile, _appContext, replace_placeholders, out _currentScannerDetails);

                    if (success)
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

                // The pair is recorded even after a failed initialisation, so reloading with the
                // same scanner and mode does not retry.
                _previousScannerAndMode = current_scanner_and_mode;
                _logger.LogDebug("LoadScanProfile: Previous scanner set to " + _previousScannerAndMode);
            }
            else
            {
                _logger.LogDebug("LoadScanProfile: Scanning is not enabled for this job");
                // Clearing the pair forces initialisation the next time scanning is enabled for a
                // profile.
                _previousScannerAndMode = string.Empty;
            }

            // A licensed ISIS profile also has its brightness and contrast flags set on the
            // working profile. Without the licence, only the view model is switched to TWAIN; the
            // profile's driver type is left unchanged.
            if (scan_profile.ScannerDriverType == ScannerDriverTypes.Isis)
            {
                if (_appContext.License.LicensedForIsis)
                {
                    ScanViewModel.ScannerInterface = ScannerInterfaces.Isis;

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

            var auto_colour = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[ScanColourModes.AutoColour];
            var auto_grayscale = JobEditorScanViewModel.ALL_COLOUR_OPTIONS[ScanColourModes.AutoGrayscale];

            // Auto modes are offered when the scanner reports support or is not online, so an
            // offline scanner keeps them. With scanning disabled they are removed.
            if (ScanViewModel.EnableScanningUsingThisProfile && (_currentScannerDetails.SupportsAutoColour || !_currentScannerDetails.IsOnline))
            {
                _logger.LogDebug("Scanner supports auto-colour mode.");

                if (!ScanViewModel.ColourOptions.Contains(auto_colour))
                {
                    ScanViewModel.ColourOptions.Add(auto_colour);
                }

                if (!ScanViewModel.ColourOptions.Contains(auto_grayscale))
                {
                    ScanViewModel.ColourOptions.Add(auto_grayscale);
                }
            }
            else
            {
                _logger.LogDebug("Scanner does not support auto-colour mode.");

                if (ScanViewModel.ColourOptions.Contains(auto_colour))
                {
                    ScanViewModel.ColourOptions.Remove(auto_colour);
                }

                if (ScanViewModel.ColourOptions.Contains(auto_grayscale))
                {
                    ScanViewModel.ColourOptions.Remove(auto_grayscale);
                }
            }

            // These fallbacks apply only while scanning is enabled. When it is disabled, the
            // stored auto mode is kept even though its entries were removed above.
            if (ScanViewModel.EnableScanningUsingThisProfile && colour_option == ScanColourModes.AutoColour && !ScanViewModel.ColourOptions.Contains(auto_colour))
            {
                _logger.LogWarning("This scanner does not support auto-colour mode, falling back to colour mode.");
                colour_option = ScanColourModes.Colour;
            }

            if (ScanViewModel.EnableScanningUsingThisProfile && colour_option == ScanColourModes.AutoGrayscale && !ScanViewModel.ColourOptions.Contains(auto_grayscale))
            {
                _logger.LogWarning("This scanner does not support auto-grayscale mode, falling back to grayscale mode.");
                colour_option = ScanColourModes.Grayscale;
            }

            ScanViewModel.SelectedColourOption = colour_option;

            ScanViewModel.SelectedEnhancementProfile = scan_profile.UseEnhancementProfile;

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
            // Rear-page flipping is shown as on only when duplex is also on.
            ScanViewModel.FlipRearPage = scan_profile.DuplexFlipRearPage && scan_profile.UseDuplex;
            ScanViewModel.UseLandscape = scan_profile.UseLandscape;
            ScanViewModel.ScanAhead = scan_profile.UseScannerScanAhead;
            ScanViewModel.SelectedIsisSpeed = scan_profile.IsisScannerSpeed;
            ScanViewModel.DynamicThreshold = scan_profile.UseScannerDynamicThreshold;
            ScanViewModel.JpegTransfer = scan_profile.EnableJpegTransferScanMode;
            ScanViewModel.JpegQuality = scan_profile.ScannerJpegQualityFactor;

            // resolution ("dpi" is used to improve readability of the code)
            var dpi = scan_profile.Density;
            ScanViewModel.SelectedResolutionOption = dpi;

            // paper size
            var paper_size = scan_profile.PaperSize ?? string.Empty;
            if (ApplicationConstants.PAPER_SIZE_OPTIONS.Contains(paper_size))
            {
                ScanViewModel.SelectedPaperSizeOption = paper_size;
            }
            else
            {
                // if not specified use the default of A4
                ScanViewModel.SelectedPaperSizeOption = "A4";
            }

            // Custom dimensions are loaded whatever paper size is selected.
            ScanViewModel.CustomPaperHeight = scan_profile.CustomHeight;
            ScanViewModel.CustomPaperWidth = scan_profile.CustomWidth;
            ScanViewModel.CustomPaperXOffset = scan_profile.CustomX;
            ScanViewModel.CustomPaperYOffset = scan_profile.CustomY;

            // The halftone list is rebuilt on every load, starting with "(None)". A null stored
            // value also becomes "(None)".
            var half_tone = scan_profile.HalfTones ?? "(None)";
            
            ScanViewModel.HalfToneOptions.Clear();
            ScanViewModel.HalfToneOptions.Add("(None)");

            if (_currentScannerDetails.SupportsHalftones)
            {
                var supported_halftones = (_currentScannerDetails.Halftones ?? new List<HalftoneDetails>()).Select(i => i.HalftoneName).ToArray();
                ScanViewModel.HalfToneOptions.AddRange(supported_halftones);

                // When the scanner supports halftones, the stored name "Adaptive Thresholding
                // (ATP)" (matched ignoring case) is mapped to "Auto ATP".
                if (string.Compare(half_tone, "Adaptive Thresholding (ATP)", true) == 0)
                {
                    half_tone = "Auto ATP";
                }
            }
            else if (!string.IsNullOrEmpty(half_tone) && half_tone != "(None)")
            {
                ScanViewModel.HalfToneOptions.Add(half_tone);
            }

            if (string.IsNullOrEmpty(half_tone))
            {
                half_tone = "(None)";
            }

            ScanViewModel.SelectedHalfToneOption = half_tone;

            var dropout = scan_profile.Dropout ?? string.Empty;
            // A dropout value not in the known options leaves the previous selection in place.
            if (ApplicationConstants.DROPOUT_OPTIONS.Contains(dropout))
            {
                ScanViewModel.SelectedDropoutOption = dropout;
            }

            ScanViewModel.Threshold = scan_profile.Threshold;
            ScanViewModel.Brightness = scan_profile.Brightness;
            ScanViewModel.Contrast = scan_profile.Contrast;
            ScanViewModel.SelectedVelnetoColourBrightnessOption = VelnetoColourBrightnessModeNames.FromEnum(scan_profile.VelnetoColourBrightnessMode);

            // Dependent options are refreshed only after every field is set, so they read the new
            // profile's values.
            UpdateProfileViewModelOptions();
            UpdatePaperSizeOptions();
            UpdateAdvancedScanSettingsSummary();
        }

        /// <summary>
        /// Flushes the view model into the current profile first and stops with false if that
        /// fails. It then writes deep clones of every working profile to _job, so later editor
        /// changes do not reach the saved job.
        /// </summary>
        bool SaveScanTabSettings()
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
                _job.ScanProfiles = _scanProfiles.Values.Select(p => p.DeepClone()).ToList();

                _job.PagesToScan = _pagesToScanAppend;
                _job.PagesToScanInsert = _pagesToScanInsert;
                _job.PagesToScanReplace = _pagesToScanReplace;

                // -1 marks an unparsed previous value, which leaves the job's stored text
                // unchanged.
                if(_previousADFPagesToScan > -1)
                {
                    _job.PreviousADFPagesToScan = _previousADFPagesToScan.ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }
    }
}
