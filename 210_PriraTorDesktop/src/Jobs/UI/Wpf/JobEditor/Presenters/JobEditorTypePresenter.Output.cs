/*
 * Moves a job's output settings between the job object (_job) and OutputViewModel, and handles the
 * output tab's commands. LoadOutputTabSettings fills the view model from _job, builds the target
 * and file type lists, and calls SelectOutputTarget to set up KFI, upload or integration state for
 * the chosen target. It then creates the commands, builds the options summary, and subscribes to
 * PropertyChanged as its final step. SaveOutputTabSettings validates the selections and the base
 * filename before it writes anything back, then copies every field into _job. The command handlers
 * open a folder browser, the advanced settings for the current target, or the file type options
 * editor, and RefreshFileOptionsBox rebuilds the one-line summary of the job's file options after
 * that editor closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Pdf;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.Settings.Models;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.Utilities;
using PriraTor.Environment;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    /// <summary>
    /// Represents a job config editor presenter
    /// </summary>
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// Any exception is logged and swallowed, leaving the tab partly filled. Because the
        /// PropertyChanged subscription is the last step inside the try, an early failure also
        /// leaves the handler unattached.
        /// </summary>
        private void LoadOutputTabSettings()
        {
            try
            {
                // The tab is hidden when the editor was opened to show only the restricted scan
                // tab.
                OutputViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                var output_targets = AvailableOutputTargets(_appContext);

                // If selected target doesn't exist, re-add it to the list, but mark as 'not found'
                if (!output_targets.Any(i => string.Equals(_job.IntegrationType, i.Id, StringComparison.CurrentCultureIgnoreCase)))
                {
                    output_targets.Add(new OutputTargetOption {Id = _job.IntegrationType, Name = _job.IntegrationType, NotFound = true });
                }

                // The list has to be assigned before SelectOutputTarget runs, because that method
                // ends with First over OutputTargets for the same id. The placeholder added above
                // makes sure that lookup finds a match.
                OutputViewModel.OutputTargets = output_targets;

                // Lite licenses get the reduced file type list. IsNotLiteLicense is kept as the
                // inverse of IsLite for the view.
                if (_appContext.License.IsLite)
                {
                    OutputViewModel.Filetypes = FILE_TYPE_LITE_OPTIONS.ToList();
                    OutputViewModel.IsNotLiteLicense = false;
                }
                else
                {
                    OutputViewModel.Filetypes = FILE_TYPE_OPTIONS.ToList();
                    OutputViewModel.IsNotLiteLicense = true;
                }

                // SaveOutputTabSettings writes this value back through
                // SetDefOutputDirectoryOrEmptyIfDefault.
                OutputViewModel.OutputFolder = _job.GetDefOutputDirectoryOrDefault(_appContext);

                // This runs before the naming fields are copied. In the KFI branch it calls
                // JobManager.ResetJobToDefaultKfi on _job, so every value read below comes from
                // the job after that call.
                SelectOutputTarget(_job.IntegrationType);

                OutputViewModel.UseAutoNaming = _job.UseAutoNaming;
                OutputViewModel.RetainImportFilename = _job.RetainImportFilename;
                OutputViewModel.PromptForSettings = _job.PromptForJobOutputSettings;

                OutputViewModel.UseMd5Hash = _job.UseMD5_AsFilename;
                OutputViewModel.UseSubdirectoryToo = _job.RetainImportSubdirectory;
                OutputViewModel.UseDateAsBaseFileName = _job.UseDateAsBaseFileName;
                OutputViewModel.UseTitleCase = _job.ForceTitleCaseFilename;

                OutputViewModel.SelectedFilenamingOption = _job.ExistingFileAction;

                // NextNumber is copied first and may be overridden by the date branch below.
                OutputViewModel.NextNumber = _job.ImageBaseNumber;
                OutputViewModel.FillZeros = _job.ImageBaseNumberFillZeros;

                // Three naming modes decide BaseFilename. In date mode the base is today's date in
                // yyyyMMdd_ form. If the stored base is not empty and differs from today's,
                // numbering restarts at 1, for example a stored base from an earlier day with
                // number 42 shows 1. An empty stored base keeps the stored number.
                if (_job.UseDateAsBaseFileName)
                {
                    _previousImageBaseFilename = null;
                    OutputViewModel.BaseFilename = DateTime.Now.ToString("yyyyMMdd_");

                    if (!string.IsNullOrEmpty(_job.ImageBaseFilename))
                    {
                        if (_job.ImageBaseFilename != DateTime.Now.ToString("yyyyMMdd_"))
                        {
                            OutputViewModel.NextNumber = 1;
                        }
                    }
                }
                else if(_job.UseMD5_AsFilename || _job.RetainImportFilename)
                {
                    // In MD5 or retained import name mode no base filename is shown, and
                    // _previousImageBaseFilename is cleared as it is in date mode.
                    _previousImageBaseFilename = null;
                    OutputViewModel.BaseFilename = null;
                }
                else
                {
                    // Only this custom-name branch keeps the job's own base name in
                    // _previousImageBaseFilename.
                    _previousImageBaseFilename = _job.ImageBaseFilename;
                    OutputViewModel.BaseFilename = _job.ImageBaseFilename;
                }

                // Falls back to TIF when the stored type is empty or is not in the list chosen
                // above for this license. The warning is logged in both cases.
                if (!string.IsNullOrEmpty(_job.ProfileFileType) && OutputViewModel.Filetypes.Contains(_job.ProfileFileType))
                {
                    OutputViewModel.SelectedFiletype = _job.ProfileFileType;
                }
                else
                {
                    _logger.LogWarning($"Profile file type {_job.ProfileFileType} is not available, using {FILE_TYPE_TIF} instead");
                    OutputViewModel.SelectedFiletype = FILE_TYPE_TIF;
                }

                OutputViewModel.DiscardBatchHeaderPage = _job.DiscardBatchHeaderPage;

                // First throws when no available discard type matches the job's. The outer catch
                // then stops the load at this point, so the commands below are not created.
                OutputViewModel.SelectedDiscardPagesType = OutputViewModel.AvailableDiscardPagesTypes.First(v =>
                    v.DiscardPagesType == _job.DiscardPagesOptions.DiscardType);
                OutputViewModel.NumberOfPagesToDiscard = _job.DiscardPagesOptions.PagesToDiscard;

                OutputViewModel.DeleteLocalCopyAfterSaving = _job.DeleteAfterSave;
                OutputViewModel.HorizontalResolution = _job.OutputDensityH;
                OutputViewModel.VerticalResolution = _job.OutputDensityV;

                // The commands are created on every load. The CanExecute of Advanced reads
                // AdvancedCommandEnabled, which SelectOutputTarget has just set.
                OutputViewModel.SelectOutputFolderCommand = new DelegateCommand(OutputFolderSelect);
                OutputViewModel.ResetOutputFolderCommand = new DelegateCommand(ResetImportAndOutputFolder);
                OutputViewModel.AdvancedCommand = new DelegateCommand(OutputAdvanced, ()=>OutputViewModel.AdvancedCommandEnabled);
                OutputViewModel.FiletypeOptionsCommand = new DelegateCommand(OutputFileTypeOptions);

                // Both calls read the view model, so they must run after all the fields above are
                // set. The summary depends on SelectedFiletype and on the flags in _job.
                UpdateOutputNamingOptions();
                RefreshFileOptionsBox();

                ViewModel.CommitEnabled = _job.OutputCommitDocument;

                // The handler is attached last, so the assignments made during loading do not
                // reach it.
                OutputViewModel.PropertyChanged += OutputViewModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// All target-dependent state is first reset, then the switch enables only what the chosen
        /// target needs. Without the reset, KFI and upload lists from an earlier selection would
        /// stay in place. LoadOutputIntegration is called with null here and again with the id only
        /// for a scan plugin integration.
        /// </summary>
        private void SelectOutputTarget(string output_target_id)
        {
            OutputViewModel.IsEvaluation = false;
            OutputViewModel.KfiTypes = null;
            OutputViewModel.SelectedKfiType = null;
            OutputViewModel.KfiTypesEnabled = false;
            OutputViewModel.UploadTypes = null;
            OutputViewModel.SelectedUploadType = null;
            OutputViewModel.UploadTypesEnabled = false;
            OutputViewModel.UseAutoNamingEnabled = true;
            OutputViewModel.AdvancedCommandEnabled = false;

            LoadOutputIntegration(null);

            switch (output_target_id)
            {
                case OutputTargetOptions.None:
                    OutputViewModel.UseAutoNamingEnabled = true;
                    break;

                case OutputTargetOptions.Email:
                    OutputViewModel.AdvancedCommandEnabled = true;
                    break;

                case OutputTargetOptions.Append:
                case OutputTargetOptions.Prepend:
                    break;

                case OutputTargetOptions.Kfi:
                    {
                        OutputViewModel.AdvancedCommandEnabled = true;
                        OutputViewModel.UseAutoNamingEnabled = true;
                        OutputViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;

                        // The job's KFI is reset through JobManager before the lists are built
                        // from it.
                        JobManager.ResetJobToDefaultKfi(_job, _logger);

                        // Every configured KFI is listed by name and Uid. A KFI that the job names
                        // but the configuration lacks is appended with NotFound set, and the list
                        // is then sorted by name.
                        var available_kfis = _appContext.AppConfig.Kfis.Select(kfi => new KfiTypeOption
                        {
                            Name = kfi.Name,
                            Uid = kfi.Meta.Uid
                        }).ToList();

                        if (!string.IsNullOrEmpty(_job.Kfi.Name) && !_appContext.AppConfig.Kfis.ContainsName(_job.Kfi.Name))
                        {
                            _logger.LogWarning($"The KFI '{_job.Kfi.Name}' used by this _job does not exist. Adding placeholder item");
                            available_kfis.Add(new KfiTypeOption { Name = _job.Kfi.Name, Uid=_job.Kfi.Uid, NotFound = true });
                        }

                        available_kfis = available_kfis.OrderBy(i => i.Name).ToList();

                        OutputViewModel.KfiTypes = available_kfis;
                        // KFI choice is locked while a batch is loaded.
                        OutputViewModel.KfiTypesEnabled = !_jobEditor.BatchIsLoaded;

                        // When the job names no KFI, the first entry in name order is selected, or
                        // null if none are configured. Otherwise the name is matched
                        // case-insensitively, and First throws when nothing matches.
                        if (string.IsNullOrEmpty(_job.Kfi.Name))
                        {
                            OutputViewModel.SelectedKfiType = available_kfis.FirstOrDefault();
                        }
                        else
                        {
                            OutputViewModel.SelectedKfiType = available_kfis.First(i => string.Equals(_job.Kfi.Name, i.Name, StringComparison.CurrentCultureIgnoreCase));
                        }

                        // Uploads are built the same way. After sorting, an empty option is
                        // inserted at index 0 and is selected when the job names no upload.
                        var available_uploads = _appContext.AppConfig.Uploads.Select(upload => new UploadTypeOption
                        {
                            Name = upload.Name,
                            Uid = upload.Meta.Uid
                        }).ToList();

                        if (!string.IsNullOrEmpty(_job.Upload.Name) && !_appContext.AppConfig.Uploads.ContainsName(_job.Upload.Name))
                        {
                            _logger.LogWarning($"The Upload '{_job.Upload.Name}' used by this _job does not exist. Adding placeholder item");
                            available_uploads.Add(new UploadTypeOption { Name = _job.Upload.Name, Uid = _job.Upload.Uid, NotFound = true });
                        }

                        available_uploads = available_uploads.OrderBy(i => i.Name).ToList();
                        available_uploads.Insert(0, new UploadTypeOption());

                        OutputViewModel.UploadTypes = available_uploads;
                        // The upload list needs an upload license and no loaded batch.
                        OutputViewModel.UploadTypesEnabled = _appContext.License.LicensedForUpload && !_jobEditor.BatchIsLoaded;

                        if (string.IsNullOrEmpty(_job.Upload.Name))
                        {
                            OutputViewModel.SelectedUploadType = available_uploads[0];
                        }
                        else
                        {
                            OutputViewModel.SelectedUploadType = available_uploads.First(i => string.Equals(_job.Upload.Name, i.Name, StringComparison.CurrentCultureIgnoreCase));
                        }
                        break;
                    }
                    default:
                    {
                        // Any other id is treated as an integration. Only one that exists under
                        // the ScanPlugin filter is loaded and enables Advanced. Otherwise a
                        // warning is logged, and the target stays selected with Advanced off.
                        if (_appContext.Integrations.IntegrationExistsFiltered(output_target_id, IntegrationFilters.ScanPlugin))
                        {
                            OutputViewModel.AdvancedCommandEnabled = true;
                            LoadOutputIntegration(output_target_id);
                        }
                        else
                        {
                            _logger.LogWarning($"Integration type '{output_target_id}' is not supported or is not licensed");
                            OutputViewModel.AdvancedCommandEnabled = false;
                        }
                        OutputViewModel.UseAutoNamingEnabled = true;
                        OutputViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;
                        break;
                    }
            }

            // The target is matched case-insensitively. First throws if the id is missing from
            // OutputTargets, which the placeholder added during loading prevents for the job's own
            // target.
            OutputViewModel.SelectedOutputTarget = OutputViewModel.OutputTargets.First(target => string.Equals(output_target_id, target.Id, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns true only when every value has been written to _job. A validation failure shows
        /// a message, raises an error on the offending property and returns false before _job
        /// changes. An exception is logged and also returns false, possibly after some fields were
        /// already written.
        /// </summary>
        private bool SaveOutputTabSettings()
        {
            try
            {
                OutputViewModel.ErrorsClear();

                // Preview the base filename after replacing temporal placeholders (#PAGENO, #IMGNUM, etc.)

                if (OutputViewModel.SelectedOutputTarget.NotFound)
                {
                    var msg = "This _job is set to use an output target that does not exist. Please correct this problem.";
                    LoggingNotification.LogWarningAndShowUser(msg, "Output Target Does Not Exist");
                    OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedOutputTarget), msg);
                    return false;
                }

                // The filename check runs in two stages and only when auto naming is on. A base
                // name containing any reserved character is expanded with the placeholder
                // replacer, and it is rejected only if the result still contains one. The second
                // character set leaves out < and >, so angle brackets remaining after replacement
                // are accepted.
                if (OutputViewModel.UseAutoNaming &&
                    !string.IsNullOrEmpty(OutputViewModel.BaseFilename) &&
                    Regex.IsMatch(OutputViewModel.BaseFilename, @"[<>\\/\*\""\|\?:]")) // not allowed to contain these/
                {
                    string previewFileName = MakePlaceholderReplacerForOutputSettings().Replace(OutputViewModel.BaseFilename);
                    if (Regex.IsMatch(previewFileName, @"[\\/\*\""\|\?:]"))
                    {
                        var msg = $"Invalid syntax or characters in base filename. Invalid characters include \\ / * ? \" | :  \n\nAfter a test conversion the file name is '{previewFileName}'.";
                        LoggingNotification.LogWarningAndShowUser(msg, "Invalid Characters in Filename");
                        OutputViewModel.ErrorRaise(nameof(OutputViewModel.BaseFilename), msg);
                        return false;
                    }
                }



                // For a KFI target, a KFI must be selected and must exist. An upload placeholder
                // for a missing upload also blocks saving, but selecting no upload is allowed.
                if (OutputViewModel.SelectedOutputTarget.Id == "KFI")
                {
                    if (OutputViewModel.SelectedKfiType == null)
                    {
                        var msg = "This _job is set to use a KFI but there is no KFI selected. Please correct this problem.";
                        LoggingNotification.LogWarningAndShowUser(msg, "KFI Not Selected");
                        OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedKfiType), msg);
                        return false;
                    }

                    if (OutputViewModel.SelectedKfiType.NotFound)
                    {
                        var msg = "This _job is set to use a KFI that does not exist. Please correct this problem.";
                        LoggingNotification.LogWarningAndShowUser(msg, "KFI Does Not Exist");
                        OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedKfiType), msg);
                        return false;
                    }

                    if (OutputViewModel.SelectedUploadType?.NotFound ?? false)
                    {
                        var msg = "This _job is set to use a Upload that does not exist. Please correct this problem.";
                        LoggingNotification.LogWarningAndShowUser(msg, "Upload Does Not Exist");
                        OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedUploadType), msg);
                        return false;
                    }
                }

                // Nothing in _job is written before this point, so a failed validation leaves the
                // job unchanged.
                var current_config = _appContext.AppConfig;

                _job.SetDefOutputDirectoryOrEmptyIfDefault(_appContext, OutputViewModel.OutputFolder);
                _job.IntegrationType = OutputViewModel.SelectedOutputTarget.Id;

                // The KFI and upload references are replaced with new objects. A null selection
                // stores an empty name and Uid.
                _job.Kfi = new NamedObjectReference<KfiConfiguration>
                {
                    Name = OutputViewModel.SelectedKfiType?.Name ?? string.Empty,
                    Uid = OutputViewModel.SelectedKfiType?.Uid ?? string.Empty
                };

                // DefaultKfi follows the new KFI only when the job already had a default with a
                // Uid.
                if(!string.IsNullOrEmpty(_job.DefaultKfi.Uid))
                {
                    _job.DefaultKfi = _job.Kfi;
                }

                // SelectedKfiType is known to be non-null here because the KFI checks above
                // returned early otherwise. The app configuration's current KFI is switched, and
                // the KFI returned by CurrentKfi is checked for name references.
                if(OutputViewModel.SelectedOutputTarget.Id == "KFI")
                {
                     current_config.CurrentKfiName = OutputViewModel.SelectedKfiType.Name;

                    var kfi = _appContext.CurrentKfi();
                    ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(current_config, kfi, _logger);
                }

                _job.Upload = new NamedObjectReference<UploadConfiguration>
                {
                    Name = OutputViewModel.SelectedUploadType?.Name ?? string.Empty,
                    Uid = OutputViewModel.SelectedUploadType?.Uid ?? string.Empty
                };

                _job.UseAutoNaming = OutputViewModel.UseAutoNaming;
                _job.RetainImportFilename = OutputViewModel.RetainImportFilename;
                _job.PromptForJobOutputSettings = OutputViewModel.PromptForSettings;
                _job.UseDateAsBaseFileName = OutputViewModel.UseDateAsBaseFileName;
                _job.UseMD5_AsFilename = OutputViewModel.UseMd5Hash;
                _job.RetainImportSubdirectory = OutputViewModel.UseSubdirectoryToo;
                _job.ForceTitleCaseFilename = OutputViewModel.UseTitleCase;
                _job.ExistingFileAction = OutputViewModel.SelectedFilenamingOption;
                // In date mode the base is recomputed from today's date when saving. If it differs
                // from the job's stored base and the counter is not 0, the counter restarts. For
                // example, a stored base from yesterday with NextNumber 57 saves as today's base
                // with 1, while a NextNumber of 0 is kept.
                if (OutputViewModel.UseDateAsBaseFileName)
                {
                    OutputViewModel.BaseFilename = $"{DateTime.Now:yyyyMMdd}_";

                    // if we are changing the job name part of the date, then reset the image number
                    if (OutputViewModel.NextNumber != 0 && OutputViewModel.BaseFilename != _job.ImageBaseFilename)
                    {
                        OutputViewModel.NextNumber = 1;
                    }
                }
                // This is written after the date handling, so the job gets the base computed
                // above.
                _job.ImageBaseFilename = OutputViewModel.BaseFilename;

                _job.ImageBaseNumber = OutputViewModel.NextNumber;
                _job.ImageBaseNumberFillZeros = OutputViewModel.FillZeros;
                _job.ProfileFileType = OutputViewModel.SelectedFiletype;
                _job.DiscardBatchHeaderPage = OutputViewModel.DiscardBatchHeaderPage;
                // The discard type comes from the entry that loading chose in
                // AvailableDiscardPagesTypes.
                _job.DiscardPagesOptions.DiscardType = OutputViewModel.SelectedDiscardPagesType.DiscardPagesType;
                _job.DiscardPagesOptions.PagesToDiscard = OutputViewModel.NumberOfPagesToDiscard;
                _job.DeleteAfterSave = OutputViewModel.DeleteLocalCopyAfterSaving;
                _job.OutputDensityH = OutputViewModel.HorizontalResolution;
                _job.OutputDensityV = OutputViewModel.VerticalResolution;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }
        
        /// <summary>
        /// The browser opens at OutputFolder with its placeholders expanded, for preview. A picked
        /// path replaces OutputFolder as returned, so placeholders in the old value are not kept.
        /// Cancelling leaves the folder unchanged.
        /// </summary>
        private void OutputFolderSelect()
        {
            try
            {
                var preview_path = MakePlaceholderReplacerForOutputSettings().Replace(OutputViewModel.OutputFolder);

                if (OIFileDialog.BrowseForFolder(_jobEditor.GetWindowHandle(), "Select output directory", preview_path, out var path))
                {
                    OutputViewModel.OutputFolder = path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// The default folder is CommonDataFolder\Output, with \&lt;&lt;JOB&gt;&gt; appended when
        /// CreateOutputJobFolders is on. The comparison is an exact, case-sensitive string match,
        /// and an equal value is only logged.
        /// </summary>
        private void ResetOutputFolder()
        {
            var default_output_folder = System.IO.Path.Combine(_appContext.CommonDataFolder, "Output");

            if (_appContext.AppConfig.CreateOutputJobFolders)
            {
                default_output_folder += @"\<<JOB>>";
            }

            if (default_output_folder == OutputViewModel.OutputFolder)
            {
                _logger.LogInformation("The job's output directory is already set to the default value");
                return;
            }

            _logger.LogInformation($"Resetting this job's output directory '{OutputViewModel.OutputFolder}' back to the default value '{default_output_folder}'");
            OutputViewModel.OutputFolder = default_output_folder;
        }

        /// <summary>
        /// Email opens the email tab, KFI opens the modal advanced form, None, Append and Prepend
        /// do nothing, and any other id opens the integration tab.
        /// </summary>
        private void OutputAdvanced()
        {
            _logger.LogDebug("Called OutputAdvanced");

            switch (OutputViewModel.SelectedOutputTarget.Id)
            {
                case OutputTargetOptions.Email:
                    ShowEmailTab();
                    break;
                case OutputTargetOptions.Kfi:
                    using (var frm = new JobAdvancedSettings_Form(_appContext, _logger))
                    {
                        frm.ShowDialog(_job, _jobEditor.GetWindowHandle(), OutputViewModel.SelectedKfiType?.Name, ApplicationConstants.JOB_BARCODE_TYPES);
                    }
                    // After the form closes, uploads stay editable unless the job allows KFI
                    // changes while a batch is loaded. In that case the upload is reset to the
                    // first entry, which is the empty option that SelectOutputTarget inserted for
                    // KFI targets.
                    OutputViewModel.UploadTypesEnabled = !_job.AllowChangeOfKfi || !_jobEditor.BatchIsLoaded;

                    if (_jobEditor.BatchIsLoaded && _job.AllowChangeOfKfi)
                    {
                        OutputViewModel.SelectedUploadType = OutputViewModel.UploadTypes.First();
                    }

                    break;
                case OutputTargetOptions.None:
                case OutputTargetOptions.Append:
                case OutputTargetOptions.Prepend:
                    break;
                default:
                    ShowIntegrationTab(); 
                    break;
            }
        }

        /// <summary>
        /// Opens the image options editor for the selected file type, passing the KFI configuration
        /// found by name, with an empty name when none is selected. The finally block refreshes the
        /// summary even when the editor throws, because the dialog receives _job and may change its
        /// flags.
        /// </summary>
        private void OutputFileTypeOptions()
        {
            _logger.LogDebug("Called OutputFileTypeOptions");

            try
            {
                var kfi = _appContext.AppConfig.Kfis.ItemOrNullByName(OutputViewModel.SelectedKfiType?.Name ?? string.Empty);

                var filetype_to_edit = GetNewOutputFileTypeFromString(OutputViewModel.SelectedFiletype);

                var position = new WindowPositionFromSettings(_appContext.ConfigFile, _jobEditor.GetWindowHandle().Handle, _logger,
                    WindowStartPositions.CentreParent);

                new OutputImageOptionsEditorPresenter(
                    _appContext, 
                    _jobEditor.GetWindowHandle(), 
                    MakePlaceholderReplacerForOutputSettings(), 
                    _job, 
                    kfi, 
                    filetype_to_edit, 
                    position, 
                    _logger).ShowDialog();

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                RefreshFileOptionsBox();
            }
        }

        /// <summary>
        /// The summary always starts with Multi-page or Single page, then adds flags for the file
        /// type. For example, a multi-page, text-searchable PDF that is not PDF/A, with only
        /// FastOpen set, OCR start page 3, end page -1 and size limit "(none)", gives "Options:
        /// Multi-page, Text-searchable, FastOpen, OCR from page 3".
        /// </summary>
        private void RefreshFileOptionsBox()
        {
            var ft = OutputViewModel.SelectedFiletype;
            var options = new List<string> { _job.MultiPage ? "Multi-page" : "Single page" };

            if (ft == FILE_TYPE_PDF)
            {
                options.Add(_job.UseTextSearchablePdf ? "Text-searchable" : "Image-only");
                if (new IsPdfAFormatQuery(_job.PdfFormat).Query())
                    options.Add(PdfFormatNames.FromEnum(_job.PdfFormat));
                if (_job.FastOpenPdf)
                    options.Add("FastOpen");
                if (_job.SaveScanEnhanceSettingsInPdfKeywords)
                    options.Add("Keywords");
                if (_job.UsePdfProtection)
                    options.Add("Protected");
                if (_job.UseTextSearchablePdf)
                {
                    if (_job.CorrectPdfOcrText)
                        options.Add("Correct OCR");
                    if (_job.AutoZone)
                        options.Add("Auto-zone");
                    // Start pages 0 and 1 and end pages 0 and -1 are not listed.
                    if (_job.OcrStartPage != 0 && _job.OcrStartPage != 1)
                    {
                        options.Add($"OCR from page {_job.OcrStartPage}");
                    }
                    if (_job.OcrEndPage != 0 && _job.OcrEndPage != -1)
                    {
                        options.Add($"OCR to page {_job.OcrEndPage}");
                    }
                    // Any value other than "(none)" is listed, compared case-insensitively. A null
                    // limit becomes an empty string and is listed as "OCR Pages <= " with nothing
                    // after it.
                    var sizeLimit = _job.OcrPageSizeLessThan ?? string.Empty;
                    if (!sizeLimit.Equals("(none)", StringComparison.CurrentCultureIgnoreCase))
                    {
                        options.Add($"OCR Pages <= {sizeLimit}");
                    }
                }
            }

            if (ft == FILE_TYPE_TIF)
            {
                if (_job.UseUncompressedColourTIFS)
                    options.Add("Uncompressed colour");
            }

            // The blank page flag is added for every file type, after any PDF or TIF entries.
            if (_job.OutputDeleteBlankPages)
                options.Add("Delete blank pages");

            OutputViewModel.FiletypeSettingsSummary = "Options: " + String.Join(", ", options.ToArray());
        }

    }
}
