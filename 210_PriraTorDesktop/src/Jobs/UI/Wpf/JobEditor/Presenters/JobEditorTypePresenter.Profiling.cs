/*
 * Loads and saves the profiling and scan tabs of the job type editor. Loading copies values from
 * the edited job into ProfilingViewModel and ScanViewModel, splitting packed fields such as the
 * signed FixedPageCount and the AutoStartProfiling flags into separate view-model properties;
 * saving packs them back onto the job. Each load method subscribes to its view model's
 * PropertyChanged only at the end, and from then on changes re-check command availability and
 * refresh the profiling "allows start" options, which follow ViewModel's scan and import switches.
 * The barcode buttons open a modal form that edits the job in place. Helpers build the output
 * target list, map file-type strings and build placeholder replacers.
 */
using PriraTor.Desktop.Barcodes.UI.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Common.Models;
using PriraTor.Desktop.Jobs.UI.Integrations.Primitives.ViewModels.Factories;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using Microsoft.Extensions.Logging;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Themes.PriraTor.Extensions;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.ViewModels;
using PriraTor.Core.TaskDefinitions.ViewModels;
using PriraTor.Core.Templates.Text.Placeholders;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor;
using PriraTor.Integrations.Plugins;
using PriraTor.Sdk.Recognition.Separation.ViewModels.Factories;
using PriraTor.Settings.Serialisers;
using XmlOutputTypes = PriraTor.Document.Output.Xml.OutputTypes;
using ImageOutputTypes = PriraTor.Document.Output.Image.OutputTypes;
using OutputToTypes = PriraTor.Document.Output.OutputToTypes;
using JsonOutputTypes = PriraTor.Document.Output.Json.OutputTypes;
using DrarivanOutputTypes = PriraTor.Document.Output.Drarivan.OutputTypes;
using PriraTor.Document.Output.Kfi;
using PriraTor.Document.Output.Email;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Destinations.File;
using PriraTor.Document.Output;
using PriraTor.Core.Destinations.Primitives.ViewModels.Factories;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Kfis.Text.Placeholders;
using PriraTor.Integrations.Plugins.Client;
using PriraTor.Kfis.Text.Placeholders;
using PriraTor.Scanning;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    using System.Windows.Controls;

    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// Builds the output target choices from the license. File targets are left out for lite
        /// licenses, and KFI needs a non-lite license that is also licensed for KFI. Output
        /// connectors and output-target plugins are added only when the license covers EDRMS. The
        /// list is sorted by display name and "None" is put in front, so with only Email and KFI
        /// the result is None, Email, KFI.
        /// </summary>
        private static List<OutputTargetOption> AvailableOutputTargets(PriraTor.Core.Common.AppContext app_context)
        {
            var output_targets = new List<OutputTargetOption>();
            // Don't show File options in the LITE edition
            if (!app_context.License.IsLite)
            {
                output_targets.Add(new OutputTargetOption { Name = "Append To Files/Create New Files", Id = "APPEND" });
                output_targets.Add(new OutputTargetOption { Name = "Prepend To Files/Create New Files", Id = "PREPEND" });
            }
            output_targets.Add(new OutputTargetOption { Name = "Email", Id = "EMAIL" });
            if (!app_context.License.IsLite && app_context.License.LicensedForKfi)
            {
                output_targets.Add(new OutputTargetOption { Name = "KFI", Id = "KFI" });
            }

            // Add available connectors
            if (app_context.License.LicensedForEdrms)
            {
                // Each connector adds its DisplayName and Id as they are. Nothing here checks
                // whether an Id matches a built-in one such as "EMAIL" or one already in the list.
                app_context.Integrations.Connectors.ConnectorsFiltered(PriraTor.Core.Integrations.Connectors.ConnectorFilters.Output)
                    .ToList()
                    .ForEach(c =>
                    {
                        output_targets.Add(new OutputTargetOption
                        {
                            Name = c.DisplayName,
                            Id = c.Id,
                        });
                    });
                // Plugins go into the same list as connectors, so the sort below mixes them with
                // the built-in targets by name.
                app_context.Integrations.Plugins.PluginsFiltered(PriraTor.Core.Integrations.Plugins.PluginFilters.OutputTarget)
                    .ToList()
                    .ForEach(p =>
                    {
                        output_targets.Add(new OutputTargetOption
                        {
                            Name = p.DisplayName,
                            Id = p.Id,
                        });
                    }
                    );
            }

            // The sort uses the default string comparer on Name only; Ids don't affect the order.
            output_targets = output_targets.OrderBy(i => i.Name).ToList();
            // Inserting after the sort keeps "None" at index 0 whatever its name would sort to.
            output_targets.Insert(0, new OutputTargetOption { Name = "None", Id = "NONE" });

            return output_targets;
        }

        /// <summary>
        /// Maps a file-type constant to OutputFileTypes. An unrecognised string, including null (a
        /// switch on a null string falls to default), returns PDF, so callers never get an error
        /// for bad input.
        /// </summary>
        private static OutputFileTypes GetNewOutputFileTypeFromString(string file_type)
        {
            switch (file_type)
            {
                case FILE_TYPE_BMP:
                    return OutputFileTypes.BMP;
                case FILE_TYPE_DOC:
                    return OutputFileTypes.DOC;
                case FILE_TYPE_DOCX:
                    return OutputFileTypes.DOCX;
                case FILE_TYPE_GIF:
                    return OutputFileTypes.GIF;
                case FILE_TYPE_JP2:
                    return OutputFileTypes.JP2;
                case FILE_TYPE_JPG:
                    return OutputFileTypes.JPG;
                case FILE_TYPE_PDF:
                    return OutputFileTypes.PDF;
                case FILE_TYPE_PNG:
                    return OutputFileTypes.PNG;
                case FILE_TYPE_RTF:
                    return OutputFileTypes.RTF;
                case FILE_TYPE_TIF:
                    return OutputFileTypes.TIF;
                case FILE_TYPE_TXT:
                    return OutputFileTypes.TXT;
                case FILE_TYPE_XLS:
                    return OutputFileTypes.XLS;
                case FILE_TYPE_XLSX:
                    return OutputFileTypes.XLSX;
                default:
                    return OutputFileTypes.PDF;
            }
        }

        /// <summary>
        /// Adds to the base replacer from MakePlaceholderReplacer a processed date/time handler
        /// and, when the selected KFI type names a configured KFI, that KFI's value and
        /// field-editor handlers. ReplaceWithEmptyHandler is added last, through the low-priority
        /// registration.
        /// </summary>
        private PlaceholderReplacer MakePlaceholderReplacerForOutputSettings()
        {
            PlaceholderReplacer replacer = MakePlaceholderReplacer();
            // DateTime.Now is read once here, so every date/time placeholder resolved by this
            // replacer gets the same moment, taken when the replacer is built.
            replacer.RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

            // With no KFI type selected the lookup gets String.Empty instead of null. The KFI
            // handlers are added only when the lookup returns a configuration.
            KfiConfiguration kfi_option = _appContext.AppConfig.Kfis.ItemOrNullByName(OutputViewModel.SelectedKfiType?.Name??String.Empty);

            if (kfi_option != null)
            { 
                replacer.Handlers.Add(new KfiPlaceholderHandler(kfi_option));
                replacer.Handlers.Add(new KfiFieldEditorPlaceholderHandler(kfi_option));
            }

            replacer.RegisterLowPriorityHandler(new ReplaceWithEmptyHandler());
            return replacer;
        }

        /// <summary>
        /// Fills ProfilingViewModel from _job and the license, builds the barcode and enhancement
        /// commands, and then starts listening for changes. If an exception is thrown, loading
        /// stops at that point and the rest of the properties, including the subscription, are left
        /// unset.
        /// </summary>
        private void LoadProfilingTabSettings()
        {
            try
            {
                // The profiling tab is hidden when the editor is set to show only the restricted
                // scan tab.
                ProfilingViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                // Report names are sorted naturally and ignoring case for the audit report picker.
                ProfilingViewModel.AuditReports = _appContext.AppConfig.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();

                ProfilingViewModel.UseBatchProfiling = _job.UseBatchScanning;

                // FixedPageCount holds the detection method as well as the count: -2 means forms
                // recognition, -1 barcodes, 0 separator pages, and any other value means fixed
                // page count. For example, 5 selects FixedPageCount with a count of 5, and -1
                // selects Barcode.
                switch (_job.FixedPageCount)
                {
                    case -2: // Forms recognition
                        ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.FormsRecognition;
                        break;

                    case -1: // Barcodes
                        ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.Barcode;
                        break;

                    case 0: // Separator pages
                        ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.SeparatorPages;
                        break;

                    default:
                        ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.FixedPageCount;
                        break;
                }

                // The job stores the white level as a whole percentage and the view model uses a
                // fraction, so 95 becomes 0.95. Saving multiplies by 100 and truncates.
                ProfilingViewModel.WhitePercentage = _job.SeparatorPageWhitePercent / 100M;
                ProfilingViewModel.SearchPercentage = _job.SeparatorPageSearchArea;
                // When FixedPageCount holds a marker value (0 or below), the page count field
                // shows 1, so switching to fixed count starts from a usable number.
                ProfilingViewModel.FixedPageCount = (_job.FixedPageCount > 0) ? _job.FixedPageCount : 1;
                ProfilingViewModel.PromptForPageCount = _job.PromptForFixedPageCount;

                AutoStartProfilingTypes asp = _job.AutoStartProfiling;
                // Each AutoStartProfiling bit drives its own checkbox; a bit is on only when the
                // masked value equals that flag.
                ProfilingViewModel.StartProfilingOnScanning = (asp & AutoStartProfilingTypes.OnScanComplete) == AutoStartProfilingTypes.OnScanComplete;
                ProfilingViewModel.StartProfilingOnImportingFiles = (asp & AutoStartProfilingTypes.OnImportFile) == AutoStartProfilingTypes.OnImportFile;
                ProfilingViewModel.StartProfilingOnImportingFolders = (asp & AutoStartProfilingTypes.OnImportFolder) == AutoStartProfilingTypes.OnImportFolder;

                ProfilingViewModel.UseAutoProfiling = _job.UseAutoProfiling;
                ProfilingViewModel.SuppressProfileMessages = _job.SuppressProfileMessages;
                ProfilingViewModel.CombineBatchIntoOneOutputFile = _job.CombineDocuments;
                ProfilingViewModel.OperatorMustQABeforeProfiling = _job.ForceQA;
                ProfilingViewModel.EnableAnnotationToolsDuringProfiling = _job.EnableMarkupToolsDuringProfiling;
                ProfilingViewModel.ShowThisJobInKFIRouteList = _job.ShowJobTypeInKfiRouteList;
                // Audit options show as on only when the job has them set and the license is a pro
                // evaluation or covers audit. Saving copies the view model back, so with an
                // unlicensed audit feature a save writes false to the job.
                bool audit_allowed = (_appContext.License.IsProEvaluation || _appContext.License.LicensedForAudit);
                ProfilingViewModel.UpdateAuditDatabase = _job.UpdateAuditDatabase && audit_allowed;
                ProfilingViewModel.ReturnToOperatorActionForm = _job.ReturnToJobForm;
                ProfilingViewModel.RunAuditReport = _job.RunAuditReport && audit_allowed;
                // Only the report name is null-checked; AuditReport itself is read without a
                // check.
                ProfilingViewModel.SelectedAuditReport = _job.AuditReport.Name ?? String.Empty;
                ProfilingViewModel.SelectedViewerEnhancementProfile = _job.ViewerEnhancementProfile;
                ProfilingViewModel.DisableDeleting = _job.DisableDelete();
                ProfilingViewModel.DisablePrinting = _job.DisablePrint();
                ProfilingViewModel.DisableSaving = _job.DisableSave();
                ProfilingViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;
                // The barcode commands can run only while the detection method is Barcode. A
                // "Configured" flag is true when the job's barcode types differ from All.
                ProfilingViewModel.Barcode1Command = new DelegateCommand(EditDocumentBarcode1Settings, CanEditBarcodeSettings);
                ProfilingViewModel.Barcode1Configured = (_job.BarcodeTypes != BarcodeTypeFlags.All);
                ProfilingViewModel.Barcode2Command = new DelegateCommand(EditDocumentBarcode2Settings, CanEditBarcodeSettings);
                ProfilingViewModel.Barcode2Configured = (_job.Barcode2Types != BarcodeTypeFlags.All);
                ProfilingViewModel.BatchCommand = new DelegateCommand(EditBatchBarcodeSettings, CanEditBarcodeSettings);
                ProfilingViewModel.BatchConfigured = (_job.BatchHeaderBarcodeTypes != BarcodeTypeFlags.All);
                ProfilingViewModel.EditCommand = new DelegateCommand(GoToViewerEnhancementProfile, CanGoToViewerEnhancementProfile);

                // Sets the start-profiling "allows" flags from the current scan and import
                // switches before any change handling is in place.
                UpdateProfilingOptions();

                // Subscribing after all the assignments above means loading doesn't trigger the
                // handler itself.
                ProfilingViewModel.PropertyChanged += ProfilingViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the editor stays open with a partly
                // loaded tab.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Keeps dependent state in step with the profiling tab: command availability and the
        /// "allows start" options.
        /// </summary>
        private void ProfilingViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The barcode commands' CanExecute depends on the detection method, so all three
                // are told to re-query it.
                case nameof(ProfilingViewModel.BatchDocumentDetectionMethod):
                    ProfilingViewModel.Barcode1Command.RaiseCanExecuteChanged();
                    ProfilingViewModel.Barcode2Command.RaiseCanExecuteChanged();
                    ProfilingViewModel.BatchCommand.RaiseCanExecuteChanged();
                    UpdateProfilingOptions();
                    break;

                // Changing batch profiling re-applies the scan and import switches to the "allows
                // start" options.
                case nameof(ProfilingViewModel.UseBatchProfiling):
                    UpdateProfilingOptions();
                    break;

                // The edit command compares the selected profile against "(none)", so it needs
                // re-querying whenever the selection changes.
                case nameof(ProfilingViewModel.SelectedViewerEnhancementProfile):
                    ProfilingViewModel.EditCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        private bool CanEditBarcodeSettings()
        {
            return ProfilingViewModel.BatchDocumentDetectionMethod == BatchDocumentDetectionMethods.Barcode;
        }

        /// <summary>
        /// Copies ViewModel's file import, folder import and scan switches into the profiling tab.
        /// It is called from the load, from the profiling change handler and from
        /// UpdateScanModeEnabled, so these switches must be current on ViewModel first.
        /// </summary>
        private void UpdateProfilingOptions()
        {
            ProfilingViewModel.AllowsStartProfilingOnImportingFiles = ViewModel.FileImportEnabled;
            ProfilingViewModel.AllowsStartProfilingOnImportingFolders = ViewModel.FolderImportEnabled;
            ProfilingViewModel.AllowsStartProfilingOnScanning = ViewModel.ScanEnabled;
        }

        /// <summary>
        /// Writes ProfilingViewModel back onto _job. It returns true when every assignment
        /// succeeds. On an exception it logs and returns false, and any fields written before the
        /// failure stay changed.
        /// </summary>
        private bool SaveProfilingTabSettings()
        {
            try
            {
                _job.UseBatchScanning = ProfilingViewModel.UseBatchProfiling;

                // Reverses the FixedPageCount encoding used when loading. Each branch writes only
                // the fields for its own method, so for example the separator white level is left
                // as it was when fixed page count is chosen.
                switch (ProfilingViewModel.BatchDocumentDetectionMethod)
                {
                    case BatchDocumentDetectionMethods.SeparatorPages:
                        _job.UseFixedPageCount = false;
                        _job.FixedPageCount = 0;
                        _job.SeparatorPageWhitePercent = (int)(ProfilingViewModel.WhitePercentage * 100M);
                        _job.SeparatorPageSearchArea = ProfilingViewModel.SearchPercentage;
                        break;

                    case BatchDocumentDetectionMethods.FixedPageCount:
                        _job.UseFixedPageCount = true;
                        _job.FixedPageCount = ProfilingViewModel.FixedPageCount;
                        _job.PromptForFixedPageCount = ProfilingViewModel.PromptForPageCount;
                        break;

                    case BatchDocumentDetectionMethods.Barcode:
                        // Without a BCR license, barcode separation isn't stored. The job falls
                        // back to a fixed count of 1 and an error is logged.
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
                        // Forms recognition stores -2 with UseFixedPageCount false. Without the
                        // license it falls back to a fixed count of 1, as the barcode case does.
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

                    // Any other method leaves the job's separation fields as they were.
                    default:
                        break;
                }

                // The flags are rebuilt from None, so an unticked option clears its bit instead of
                // keeping the saved one.
                AutoStartProfilingTypes asp = AutoStartProfilingTypes.None;
                if (ProfilingViewModel.StartProfilingOnScanning) asp |= AutoStartProfilingTypes.OnScanComplete;
                if (ProfilingViewModel.StartProfilingOnImportingFiles) asp |= AutoStartProfilingTypes.OnImportFile;
                if (ProfilingViewModel.StartProfilingOnImportingFolders) asp |= AutoStartProfilingTypes.OnImportFolder;
                _job.AutoStartProfiling = asp;

                _job.UseAutoProfiling = ProfilingViewModel.UseAutoProfiling;
                _job.SuppressProfileMessages = ProfilingViewModel.SuppressProfileMessages;
                _job.CombineDocuments = ProfilingViewModel.CombineBatchIntoOneOutputFile;
                _job.ForceQA = ProfilingViewModel.OperatorMustQABeforeProfiling;
                _job.EnableMarkupToolsDuringProfiling = ProfilingViewModel.EnableAnnotationToolsDuringProfiling;
                _job.ShowJobTypeInKfiRouteList = ProfilingViewModel.ShowThisJobInKFIRouteList;
                _job.UpdateAuditDatabase = ProfilingViewModel.UpdateAuditDatabase;
                _job.ReturnToJobForm = ProfilingViewModel.ReturnToOperatorActionForm;
                _job.RunAuditReport = ProfilingViewModel.RunAuditReport;
                // A new reference is built on each save. Name is the selected report or empty; Uid
                // is the matching report configuration's Uid, or empty when no report has that
                // name.
                _job.AuditReport = new NamedObjectReference<ReportConfiguration>()
                {
                    Name = ProfilingViewModel.SelectedAuditReport ?? String.Empty,
                    Uid = _appContext.AppConfig.Reports.ItemOrNullByName(ProfilingViewModel.SelectedAuditReport)?.Meta.Uid ?? String.Empty
                };
                _job.ViewerEnhancementProfile = ProfilingViewModel.SelectedViewerEnhancementProfile;
                // The three checkboxes are ORed as ints and cast back, so ticking delete and save
                // gives Delete|Save, and ticking none gives None. Loading reads these back through
                // DisableDelete, DisablePrint and DisableSave.
                _job.DisableFeatures = (DisableFeatures_Enum)(
                                            (ProfilingViewModel.DisableDeleting ? (int)DisableFeatures_Enum.Delete : (int)DisableFeatures_Enum.None) |
                                            (ProfilingViewModel.DisablePrinting ? (int)DisableFeatures_Enum.Print : (int)DisableFeatures_Enum.None) |
                                            (ProfilingViewModel.DisableSaving ? (int)DisableFeatures_Enum.Save : (int)DisableFeatures_Enum.None)
                                        );

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// The form changes _job directly, so after it closes the configured flag is worked out
        /// again from the job's first barcode types.
        /// </summary>
        private void EditDocumentBarcode1Settings()
        {
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.Scan, 1);
            ProfilingViewModel.Barcode1Configured = (_job.BarcodeTypes != BarcodeTypeFlags.All);
        }

        /// <summary>
        /// Same as the first barcode, using barcode number 2 and the job's second barcode types.
        /// </summary>
        private void EditDocumentBarcode2Settings()
        {
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.Scan, 2);
            ProfilingViewModel.Barcode2Configured = (_job.Barcode2Types != BarcodeTypeFlags.All);
        }

        /// <summary>
        /// Batch header settings use the ScanBatchHeader reason and barcode number 0, and are
        /// checked against BatchHeaderBarcodeTypes.
        /// </summary>
        private void EditBatchBarcodeSettings()
        {
            ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons.ScanBatchHeader, 0);
            ProfilingViewModel.BatchConfigured = (_job.BatchHeaderBarcodeTypes != BarcodeTypeFlags.All);
        }

        /// <summary>
        /// Shows the barcode settings form modally, owned by the job editor window, and passes the
        /// job, the barcode number and a new base placeholder replacer. The using block disposes
        /// the form whether it closes normally or throws. Errors are logged and not rethrown, so
        /// callers go on to recompute their flags either way.
        /// </summary>
        private void ShowBarcodeSettingsForm(BarcodeSettings_Form.ShowReasons show_for_reason, int barcode_number)
        {
            try
            {
                using (BarcodeSettings_Form frm = new BarcodeSettings_Form(_appContext, _logger))
                {
                    _logger.LogInformation("Showing Barcode Settings Form");

                    frm.ShowDialog(_jobEditor.GetWindowHandle(), show_for_reason, _job, null, null,
                        barcode_number, MakePlaceholderReplacer());

                    _logger.LogInformation("Barcode Settings Form Closed");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Sends the selected viewer enhancement profile name to the enhancement tab.
        /// </summary>
        private void GoToViewerEnhancementProfile()
        {
            GoToEnhancementTabAndShowProfile(ProfilingViewModel.SelectedViewerEnhancementProfile);
        }

        /// <summary>
        /// The "(none)" entry is compared exactly and with case, so a profile named differently
        /// stays editable.
        /// </summary>
        private bool CanGoToViewerEnhancementProfile()
        {
            return ProfilingViewModel.SelectedViewerEnhancementProfile != "(none)";
        }

        /// <summary>
        /// Keeps scan tab commands, scanner queries and dependent options in step with
        /// ScanViewModel changes.
        /// </summary>
        private void ScanViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Delete's CanExecute reads _scanProfiles.Count, so it is re-queried when the
                // profile list changes.
                case nameof(ScanViewModel.ScanningProfiles):
                    ScanViewModel.DeleteCommand.RaiseCanExecuteChanged();
                    break;

                case nameof(ScanViewModel.EnableScanningUsingThisProfile):
                    UpdateScanModeEnabled();
                    break;

                case nameof(ScanViewModel.SelectedScanningProfile):
                    if (_selectingScanProfile)
                        // Prevent this handler being triggered when we set the profile
                        // in the middle of SelectScanProfile. Not exactly the cleanest but because of the
                        // way we reference the currently selected scan profile by name, we have to wait until
                        // we've finished loading it before setting the name; otherwise, if the user selected
                        // a different profile in the UI while we were trying to load another profile for 
                        // editing, things would go badly wrong
                        break;
                    // The dictionary indexer throws KeyNotFoundException if the selected name
                    // isn't a key in _scanProfiles.
                    SelectScanProfile(_scanProfiles[ScanViewModel.SelectedScanningProfile], false);
                    break;

                // A change of colour option or scanner interface makes the scanner be queried
                // again.
                case nameof(ScanViewModel.SelectedColourOption):
                case nameof(ScanViewModel.ScannerInterface):
                    RequeryScanner();
                    break;

                // Clear depends on a scanner being selected, so it is re-queried when the
                // selection changes.
                case nameof(ScanViewModel.SelectedScanner):
                    ScanViewModel.ClearScannerCommand.RaiseCanExecuteChanged();
                    break;

                // Both settings change which profile options apply, so those options are worked
                // out again.
                case nameof(ScanViewModel.UseUiSettings):
                case nameof(ScanViewModel.JpegTransfer):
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
        /// Scanning counts as on only when this job enables it and the license covers scanning. The
        /// profiling options are refreshed afterwards because they read ScanEnabled.
        /// </summary>
        private void UpdateScanModeEnabled()
        {
            ViewModel.ScanEnabled = ScanViewModel.EnableScanningUsingThisProfile && _appContext.License.LicensedForScanning;
            UpdateProfilingOptions();
        }

        /// <summary>
        /// Fills the scan tab from _job and app settings. It works on deep copies of the job's scan
        /// profiles, selects one, builds the commands and then subscribes for changes. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        private void LoadScanTabSettings()
        {
            _logger.LogDebug("Loading scan settings");
            try
            {
                // Starts with empty scanner details on every load.
                _currentScannerDetails = new ScannerDetails();

                _usingDefaultScanner = _appContext.AppConfig.UseDefaultScanner;
                _useScanProfiles = _appContext.AppConfig.UseScanProfiles;

                ScanViewModel.EnableScanningUsingThisProfile = _job.EnableScannerProcessing;

                // The scanner can be chosen only when the default scanner isn't in use and the tab
                // isn't restricted.
                ScanViewModel.SelectedScannerEnabled = !_usingDefaultScanner && !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
                ScanViewModel.ShowRestrictedOptions = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                // Profiles are deep-cloned so that edits change copies, not the job's list. A null
                // list counts as empty. ToDictionary throws on duplicate names, which ends the
                // load through the catch below.
                _scanProfiles = (_job.ScanProfiles ?? new List<ScanProfileConfiguration>())
                    .Select(p => p.DeepClone())
                    .ToDictionary(p => p.Name, p => p);

                // Makes sure there is at least one profile, so the First() calls below can't fail
                // on an empty dictionary.
                if (!_scanProfiles.Any())
                {
                    var default_profile = new ScanProfileConfiguration
                    {
                        Name = ApplicationConstants.DEFAULT_PROFILE_NAME
                    };
                    _scanProfiles.Add(default_profile.Name, default_profile);
                }

                ScanProfileConfiguration profile;

                if (_useScanProfiles)
                {
                    // If the specified current profile name doesn't exist, use the first available profile
                    if (!_scanProfiles.TryGetValue(_job.CurrentScanProfileName ?? String.Empty, out profile))
                    {
                        // A missing or null current name falls back to the first entry in the
                        // dictionary.
                        profile = _scanProfiles.First().Value;
                    }

                    // The name list is sorted naturally and ignoring case. It is set before the
                    // handler is subscribed, so selecting here doesn't call SelectScanProfile.
                    ScanViewModel.ScanningProfiles = _scanProfiles.Keys.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();
                    ScanViewModel.SelectedScanningProfile = profile.Name;
                }
                else
                {
                    // We're not using scan profiles, so there can only ever be one profile config:
                    // If the default one exists, use that; if not, use what appears to be the first available one
                    if (!_scanProfiles.TryGetValue(ApplicationConstants.DEFAULT_PROFILE_NAME, out profile))
                    {
                        profile = _scanProfiles.First().Value;
                    }

                    // Only the profile chosen above is used, so the other profiles are mentioned
                    // in a warning.
                    if (_job.ScanProfiles != null && _job.ScanProfiles.Count > 1)
                    {
                        _logger.LogWarning(
                            $"This job has {_job.ScanProfiles.Count} scan profiles defined. Scan profiles are not enabled, so only the '{profile.Name}' profile is available");
                    }
                    ScanViewModel.ScanningProfilesTooltip = NO_SCAN_PROFILES_TOOLTIP;
                }

                // A null or non-numeric PreviousADFPagesToScan becomes -1.
                if (!Int32.TryParse(_job.PreviousADFPagesToScan, out _previousADFPagesToScan))
                {
                    _previousADFPagesToScan = -1;
                }
                // Runs after the dictionary and the selection are ready, and before the commands
                // exist.
                SelectScanProfile(profile, true);

                ScanViewModel.NewCommand = new DelegateCommand(AddNewScanProfile, CanEnableScanProfileEditCommands);
                ScanViewModel.CopyCommand = new DelegateCommand(CopyScanProfile, CanEnableScanProfileEditCommands);
                ScanViewModel.RenameCommand = new DelegateCommand(RenameScanProfile, CanEnableScanProfileEditCommands);
                // Delete also needs more than one profile, so this command can't remove the last
                // one.
                ScanViewModel.DeleteCommand = new DelegateCommand(DeleteScanProfile, () => CanEnableScanProfileEditCommands() && _scanProfiles.Count > 1);
                ScanViewModel.EditCommand = new DelegateCommand(GoToScanEnhancementProfile, CanGoToScanEnhancementProfile);
                ScanViewModel.SelectScannerCommand = new DelegateCommand(SelectScanner, () => ScanViewModel.SelectedScannerEnabled);
                // Clear needs scanner selection to be allowed and a scanner to be selected.
                ScanViewModel.ClearScannerCommand = new DelegateCommand(ClearScanner,
                    () => ScanViewModel.SelectedScannerEnabled && !String.IsNullOrEmpty(ScanViewModel.SelectedScanner));
                ScanViewModel.AdvancedSettingsCommand = new DelegateCommand(EditAdvancedScanSettings, null);

                // Profile options come first. UpdateScanModeEnabled then sets ScanEnabled and
                // refreshes the profiling options from it.
                UpdateProfileViewModelOptions();
                UpdateScanModeEnabled();

                // Subscribed last, so the assignments made during loading don't trigger the
                // handler.
                ScanViewModel.PropertyChanged += ScanViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// New, copy, rename and delete need scan profiles turned on, job changes allowed and an
        /// unrestricted scan tab.
        /// </summary>
        private bool CanEnableScanProfileEditCommands()
        {
            return _useScanProfiles && _jobEditor.SetupParams.AllowChangingJobs && !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;
        }
    }
}
