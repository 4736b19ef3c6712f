/*
 * Handles the job editor's Output tab and loads the Profiling tab, moving values between the job
 * being edited (_job) and the OutputViewModel and ProfilingViewModel objects. SelectOutputTarget
 * resets the output view model and then fills it for the chosen target id. SaveOutputTabSettings
 * validates the view model and copies it back into _job and the application configuration.
 * MakePlaceholderReplacerForOutputSettings is shared by filename validation, folder browsing and
 * the image options editor. After that editor closes, RefreshFileOptionsBox rebuilds the options
 * summary from _job, and LoadProfilingTabSettings maps _job onto the profiling view model and then
 * subscribes to its changes.
 */
using OutputFileTypes = PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor.OutputFileTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Update;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Pdf;
using PriraTor.Core.Settings;
using PriraTor.Core.Util;
using PriraTor.Desktop.Jobs.UI.Wpf.OutputImageOptionsEditor;
using PriraTor.Desktop.Jobs.UI.WinForms;
using PriraTor.Desktop.JobSettings.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Pdf;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.Wpf;
using PriraTor.Drawing.Common.EnumFlags;
using PriraTor.Drawing.Enums;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Plugins;
using PriraTor.Integrations.Uploads.LocalServer;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Native;
using PriraTor.Windows.Wpf;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

#pragma warning disable CA1303 // Do not pass literals as localized parameters

internal partial class JobEditorTypePresenter
{
    #region Output tab

    /// <summary>
    /// Takes a target id such as "NONE", "EMAIL", "KFI", "APPEND", "PREPEND" or an integration id.
    /// It first resets every output-dependent field, then turns on only what that target needs. It
    /// ends by selecting the OutputTargets entry whose Id matches, ignoring case; First throws
    /// InvalidOperationException if no entry matches.
    /// </summary>
    private void SelectOutputTarget(string output_target_id)
    {
        OutputViewModel.IsEvaluation = false;

        // The KFI and upload lists are cleared before the switch, so only the KFI branch fills
        // them again. Every other target leaves them empty, with no selection and disabled.
        OutputViewModel.KfiTypes = [];
        OutputViewModel.SelectedKfiType = null;
        OutputViewModel.KfiTypesEnabled = false;
        OutputViewModel.UploadTypes = [];
        OutputViewModel.SelectedUploadType = null;
        OutputViewModel.UploadTypesEnabled = false;

        OutputViewModel.UseAutoNamingEnabled = true;
        OutputViewModel.AdvancedCommandEnabled = false;
        // Called first with an empty id for every target; only the default branch calls it again
        // with the real integration id.
        LoadOutputIntegration(string.Empty);

        switch (output_target_id)
        {
            case "NONE":
                {
                    OutputViewModel.UseAutoNamingEnabled = true;
                    break;
                }
            case "EMAIL":
                {
                    OutputViewModel.AdvancedCommandEnabled = true;
                    break;
                }
            case "KFI":
                {
                    OutputViewModel.AdvancedCommandEnabled = true;
                    OutputViewModel.UseAutoNamingEnabled = true;
                    // IsEvaluation follows the license only for KFI and integration targets; all
                    // other targets keep the false set at the top.
                    OutputViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;

                    // The job editor's KFI name is sometimes given in the command line, so
                    // reset the configured DefaultKfi to itself. This ensures it's never
                    // overriden by the command line.
                    JobQueries.ResetJobToDefaultKfi(_job, _logger);

                    // Build KFI list
                    List<KfiTypeOption> kfi_names = _appContext.AppConfig.Kfis
                                                        .Select(kfi => new KfiTypeOption { Name = kfi.Name, Uid = kfi.Meta.Uid })
                                                        .ToList();

                    // If the job's KFI name doesn't exist, add it to the list.
                    // Otherwise the combo will show it as blank, and if the user
                    // saves the job, it will be changed to blank.
                    if (!string.IsNullOrEmpty(_job.Kfi.Name) && !_appContext.AppConfig.Kfis.ContainsName(_job.Kfi.Name))
                    {
                        _logger.LogWarning("The KFI '{name:l}' used by this _job does not exist. Adding placeholder item", _job.Kfi.Name);
                        kfi_names.Add(new KfiTypeOption { Name = _job.Kfi.Name, Uid = _job.Kfi.Uid, NotFound = true });
                    }

                    // Sorting happens after the placeholder is appended, so a missing KFI appears
                    // in name order rather than at the end of the list.
                    kfi_names = kfi_names.OrderBy(i => i.Name).ToList();

                    OutputViewModel.KfiTypes = kfi_names;
                    // The KFI list is read-only while a batch is loaded.
                    OutputViewModel.KfiTypesEnabled = !_jobEditor.BatchIsLoaded;

                    if (string.IsNullOrEmpty(_job.Kfi.Name))
                    {
                        // With no KFI name on the job, the first sorted KFI is picked. If the
                        // configuration has no KFIs, the selection is null, which
                        // SaveOutputTabSettings later rejects.
                        OutputViewModel.SelectedKfiType = kfi_names.FirstOrDefault();
                    }
                    else
                    {
                        // The job's name is either in the configured list or was appended just
                        // above, so a match is expected; the comparison ignores case.
                        OutputViewModel.SelectedKfiType = kfi_names.First(i => string.Equals(_job.Kfi.Name, i.Name, StringComparison.CurrentCultureIgnoreCase));
                    }

                    // Build Upload list
                    List<UploadTypeOption> uploads = _appContext.AppConfig.Uploads
                                                            .Select(upload => new UploadTypeOption { Name = upload.Name, Uid = upload.Meta.Uid })
                                                            .ToList();

                    // If the job's Upload name doesn't exist, add it to the list.
                    // Otherwise the combo will show it as blank, and if the user
                    // saves the job, it will be changed to blank.
                    if (!string.IsNullOrEmpty(_job.Upload.Name) && !_appContext.AppConfig.Uploads.ContainsName(_job.Upload.Name))
                    {
                        _logger.LogWarning("The Upload '{name:l}' used by this _job does not exist. Adding placeholder item", _job.Upload.Name);
                        uploads.Add(new UploadTypeOption { Name = _job.Upload.Name, Uid = _job.Upload.Uid, NotFound = true });
                    }

                    // Sort and add the blank option to the start
                    uploads = uploads.OrderBy(i => i.Name).ToList();
                    // The blank entry stands for "no upload" and is inserted after sorting so it
                    // stays first. For example, configured uploads "B" and "A" become ["", "A",
                    // "B"].
                    uploads.Insert(0, new UploadTypeOption { Name = string.Empty, Uid = string.Empty });

                    OutputViewModel.UploadTypes = uploads;
                    // Editing the upload list requires both the upload license and no loaded
                    // batch.
                    OutputViewModel.UploadTypesEnabled = _appContext.License.LicensedForUpload && !_jobEditor.BatchIsLoaded;

                    if (string.IsNullOrEmpty(_job.Upload.Name))
                    {
                        // A job with no upload name selects the blank entry at index 0.
                        OutputViewModel.SelectedUploadType = uploads[0];
                    }
                    else
                    {
                        OutputViewModel.SelectedUploadType = uploads.First(i => string.Equals(_job.Upload.Name, i.Name, StringComparison.CurrentCultureIgnoreCase));
                    }

                    break;
                }
            case "APPEND":
            case "PREPEND":
                {
                    break;
                }
            default:
                {
                    // Any other id is treated as an integration. Only an integration that exists
                    // among licensed EDRMS integrations is loaded and gets the Advanced command.
                    // Otherwise a warning is logged, but the id is still selected as the target
                    // below.
                    if (_appContext.Integrations.IntegrationExistsFiltered(output_target_id,
                        IntegrationFilters.LicensedEdrms))
                    {
                        OutputViewModel.AdvancedCommandEnabled = true;
                        LoadOutputIntegration(output_target_id);
                    }
                    else
                    {
                        _logger.LogWarning("Integration type '{output_target_id:l}' is not supported or is not licensed",
                            output_target_id);

                        OutputViewModel.AdvancedCommandEnabled = false;
                    }

                    OutputViewModel.UseAutoNamingEnabled = true;
                    OutputViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;

                    break;
                }
        }

        // Select the output target.
        OutputViewModel.SelectedOutputTarget = OutputViewModel.OutputTargets.
            First(target => string.Equals(output_target_id, target.Id, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Returns false after the first failed check, having shown a message and raised an error on
    /// the matching view model property. It also returns false after logging an exception. All
    /// checks run before any field of _job is assigned, so a rejected save leaves the job
    /// unchanged. It returns true only once every value has been copied.
    /// </summary>
    private bool SaveOutputTabSettings()
    {
        try
        {
            // Clears errors raised by an earlier save attempt, so only problems from this attempt
            // are shown.
            OutputViewModel.ErrorsClear();

            ApplicationConfiguration app_config = _appContext.AppConfig;

            // NotFound marks an entry that exists in the combo but not in the configuration;
            // saving it would keep a dangling target.
            if (OutputViewModel.SelectedOutputTarget.NotFound)
            {
                const string message = "This _job is set to use an output target that does not exist. Please correct this problem.";
                LoggingNotification.LogWarningAndShowUser(message, "Output Target Does Not Exist");
                OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedOutputTarget), message);
                return false;
            }

            // The base filename is checked only when auto naming is on and a name has been
            // entered.
            if (OutputViewModel.UseAutoNaming && !string.IsNullOrEmpty(OutputViewModel.BaseFilename))
            {
                // The first pattern also matches '<' and '>', so a name with placeholder brackets
                // (such as "<<JOB>>") is expanded before the real check. The second pattern leaves
                // out '<' and '>' and runs on the expanded text. For example, "a:b" matches both
                // patterns and is rejected. A name whose placeholders expand to plain text passes.
                if (Regex.IsMatch(OutputViewModel.BaseFilename, @"[<>\\/\*""\|\?:]"))
                {
                    PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacerForOutputSettings();
                    string expanded_filename = placeholder_replacer.Replace(OutputViewModel.BaseFilename);

                    if (Regex.IsMatch(expanded_filename, @"[\\/\*""\|\?:]"))
                    {
                        string message = "Invalid syntax or characters in base filename. Invalid characters include \\ / * ? \" | :  " +
                                            $"\n\nAfter a test conversion the file name is '{expanded_filename}'.";

                        LoggingNotification.LogWarningAndShowUser(message, "Invalid Characters in Filename");
                        OutputViewModel.ErrorRaise(nameof(OutputViewModel.BaseFilename), message);
                        return false;
                    }
                }
            }

            // KFI, KFI-existence and upload-existence checks apply only to the KFI target. A null
            // upload selection counts as valid through the "?? false".
            string new_integration_type = OutputViewModel.SelectedOutputTarget.Id;
            if (new_integration_type == "KFI")
            {
                if (OutputViewModel.SelectedKfiType == null)
                {
                    const string message = "This _job is set to use a KFI but there is no KFI selected. Please correct this problem.";
                    LoggingNotification.LogWarningAndShowUser(message, "KFI Not Selected");
                    OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedKfiType), message);
                    return false;
                }
                else if (OutputViewModel.SelectedKfiType.NotFound)
                {
                    const string message = "This _job is set to use a KFI that does not exist. Please correct this problem.";
                    LoggingNotification.LogWarningAndShowUser(message, "KFI Does Not Exist");
                    OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedKfiType), message);
                    return false;
                }
                else if (OutputViewModel.SelectedUploadType?.NotFound ?? false)
                {
                    const string message = "This _job is set to use a Upload that does not exist. Please correct this problem.";
                    LoggingNotification.LogWarningAndShowUser(message, "Upload Does Not Exist");
                    OutputViewModel.ErrorRaise(nameof(OutputViewModel.SelectedUploadType), message);
                    return false;
                }
            }

            JobDefaultValues job_defaults = new JobDefaultValues(_appContext);
            // Stores the Value of the collapsed form returned by JobDefaultValues, not the raw
            // folder text from the view model.
            _job.DefOutputDirectory = job_defaults.CollapseOutputDirectoryOrEmptyIfDefault(OutputViewModel.OutputFolder).Value;

            _job.IntegrationType = OutputViewModel.SelectedOutputTarget.Id;
            // The KFI reference is written for every target. After SelectOutputTarget has chosen a
            // non-KFI target, the selection is null, so both name and uid become empty.
            _job.Kfi = new NamedObjectReference<KfiConfiguration>
            {
                Name = OutputViewModel.SelectedKfiType?.Name ?? string.Empty,
                Uid = OutputViewModel.SelectedKfiType?.Uid ?? string.Empty
            };

            // If there's a DefaultKfi uid, update it
            if (!string.IsNullOrEmpty(_job.DefaultKfi.Uid))
            {
                // DefaultKfi is only overwritten when it already has a uid; a job without one
                // keeps its empty default.
                _job.DefaultKfi = _job.Kfi;
            }

            // Save current KFI
            if (new_integration_type == "KFI")
            {
                // SelectedKfiType cannot be null here because the KFI branch above returned false
                // for null. This changes the application-wide current KFI name, and then the
                // references of the KFI that SettingsUtil resolves as current are validated.
                app_config.CurrentKfiName = OutputViewModel.SelectedKfiType.Name;

                // Validate
                KfiConfiguration current_kfi = SettingsUtil.CurrentKfi(_appContext);
                ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(app_config, current_kfi, _logger);
            }

            // As with the KFI, the upload reference falls back to empty strings when nothing is
            // selected.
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

            // UI will ensure these are mutually exclusive so it's ok to set both.
            if (OutputViewModel.UseDateAsBaseFileName)
            {
                // The base name becomes eight date digits followed by an underscore, generated at
                // save time.
                OutputViewModel.BaseFilename = $"{DateTime.Now:yyyyMMdd}_";

                // This runs before ImageBaseFilename is assigned below, so the comparison is
                // against the previously saved name. A changed date restarts numbering at 1, while
                // a counter of 0 is left at 0.
                if (OutputViewModel.NextNumber != 0 && OutputViewModel.BaseFilename != _job.ImageBaseFilename)
                {
                    OutputViewModel.NextNumber = 1;
                }
            }

            _job.ImageBaseFilename = OutputViewModel.BaseFilename;
            _job.ImageBaseNumber = OutputViewModel.NextNumber;
            _job.ImageBaseNumberFillZeros = OutputViewModel.FillZeros;

            _job.ProfileFileType = OutputViewModel.SelectedFiletype;
            _job.DiscardBatchHeaderPage = OutputViewModel.DiscardBatchHeaderPage;
            // SelectedDiscardPagesType must be non-null. Otherwise the NullReferenceException is
            // caught below and the save returns false, with the earlier fields already written to
            // _job.
            _job.DiscardPagesOptions.DiscardType = OutputViewModel.SelectedDiscardPagesType.DiscardPagesType;
            _job.DiscardPagesOptions.PagesToDiscard = OutputViewModel.NumberOfPagesToDiscard;
            _job.DeleteAfterSave = OutputViewModel.DeleteLocalCopyAfterSaving;
            _job.OutputDensityH = OutputViewModel.HorizontalResolution;
            _job.OutputDensityV = OutputViewModel.VerticalResolution;

            return true;
        }
        catch (Exception ex)
        {
            // Any exception is logged and the method returns false. Fields assigned before the
            // failure stay changed on _job.
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Placeholders in the current folder are expanded so the dialog opens at a real path. A chosen
    /// folder replaces the view model value as a literal path, so any placeholders in it are lost.
    /// Cancelling leaves the value unchanged.
    /// </summary>
    private void OutputFolderSelect()
    {
        try
        {
            PlaceholderReplacer placeholder_replacer = MakePlaceholderReplacerForOutputSettings();
            string expanded_value = placeholder_replacer.Replace(OutputViewModel.OutputFolder);
            if (OIFileDialog.BrowseForFolder(_jobEditor.GetWindowHandle(), "Select output directory",
                                             expanded_value, out string? new_folder))
            {
                OutputViewModel.OutputFolder = new_folder;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void ResetOutputFolder()
    {
        // The default is "<CommonDataFolder>\Output", with "\<<JOB>>" appended when
        // CreateOutputJobFolders is on.
        string default_value = Path.Combine(_appContext.CommonDataFolder, "Output");
        if (_appContext.AppConfig.CreateOutputJobFolders)
        {
            default_value += @"\<<JOB>>";
        }

        // This is an exact, case-sensitive string comparison, so a value differing only in letter
        // case or a trailing separator is treated as non-default and replaced.
        if (default_value == OutputViewModel.OutputFolder)
        {
            _logger.LogInformation("The job's output directory is already set to the default value");
        }
        else
        {
            _logger.LogInformation("Resetting this job's output directory '{OutputViewModel_OutputFolder:l}' back to the default value '{default_output_folder:l}'",
                OutputViewModel.OutputFolder, default_value);
            OutputViewModel.OutputFolder = default_value;
        }
    }

    /// <summary>
    /// Opens target-specific advanced settings: the email tab, a modal KFI dialog, or the
    /// integration tab. NONE, APPEND and PREPEND have no advanced settings.
    /// </summary>
    private void OutputAdvanced()
    {
        _logger.LogDebug("Called OutputAdvanced");

        switch (OutputViewModel.SelectedOutputTarget.Id)
        {
            case "EMAIL":
                ShowEmailTab();
                break;

            case "KFI":
                // The dialog edits _job directly and is disposed when it closes.
                using (JobAdvancedSettings_Form settings = new JobAdvancedSettings_Form(_appContext, _logger))
                {
                    settings.ShowDialog(_job, _jobEditor.GetWindowHandle(), OutputViewModel.SelectedKfiType?.Name ?? string.Empty,
                                        ApplicationConstants.JOB_BARCODE_TYPES);
                }

                // KFI Type (_job.AllowChangeOfKfi) control can be set in the dialog, and if it was set and this job is
                // loaded as part of a batch it's important that the UI control/filed itself reflects the values immediately.
                OutputViewModel.UploadTypesEnabled = !(_job.AllowChangeOfKfi && _jobEditor.BatchIsLoaded);
                // When a batch is loaded and the dialog allowed changing the KFI, the upload combo
                // is disabled and reset to its first entry. That entry is the blank "no upload"
                // item inserted by SelectOutputTarget's KFI branch. First throws if UploadTypes is
                // empty.
                if (_jobEditor.BatchIsLoaded && _job.AllowChangeOfKfi)
                {
                    OutputViewModel.SelectedUploadType = OutputViewModel.UploadTypes.First();
                }

                break;

            case "NONE":
            case "APPEND":
            case "PREPEND":
                break;

            default:
                ShowIntegrationTab();
                break;
        }
    }

    /// <summary>
    /// The editor receives _job itself and changes it directly. The finally block rebuilds the
    /// summary whether the dialog succeeded, was cancelled or threw.
    /// </summary>
    private void OutputFileTypeOptions()
    {
        _logger.LogDebug("Called OutputFileTypeOptions");

        try
        {
            // An empty name is looked up when no KFI is selected, and the KFI may be null. It
            // feeds the editor's KFI-dependent options.
            KfiConfiguration kfi = _appContext.AppConfig.Kfis.ItemOrNullByName(OutputViewModel.SelectedKfiType?.Name ?? string.Empty);
            // Any unrecognised file type string maps to PDF.
            OutputFileTypes file_type = GetNewOutputFileTypeFromString(OutputViewModel.SelectedFiletype);

            WindowPositionFromSettings position = new WindowPositionFromSettings(_appContext.ConfigFile, _jobEditor.GetWindowHandle().Handle,
                _logger, WindowStartPositions.OwnerControlCenter);

            OutputImageOptionsEditorPresenter image_options_editor = new OutputImageOptionsEditorPresenter(_appContext,
                _jobEditor.GetWindowHandle(), MakePlaceholderReplacerForOutputSettings(), _job, kfi, file_type, position, _logger);

            image_options_editor.ShowDialog();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            RefreshFileOptionsBox();
        }
    }

    /// <summary>
    /// Only the file type comes from the view model; every option comes from _job, so the text
    /// reflects the last edits made by the image options editor. For example: PDF, multi-page,
    /// text-searchable, OCR start 1, end -1, OcrPageSizeLessThan "(none)", and all other flags off.
    /// That gives "Options: Multi-page, Text-searchable".
    /// </summary>
    private void RefreshFileOptionsBox()
    {
        // Load the current selection.
        string sel_file_type = OutputViewModel.SelectedFiletype;

        // Build settings text.
        List<string> file_options = [];

        // Multipage options
        file_options.Add(_job.MultiPage ? "Multi-page" : "Single page");

        // PDF options
        if (sel_file_type == FILE_TYPE_PDF)
        {
            file_options.Add(_job.UseTextSearchablePdf ? "Text-searchable" : "Image-only");

            IsPdfAFormatQuery is_pdfa_query = new IsPdfAFormatQuery(_job.PdfFormat);
            // The PDF format name is listed only when the format is PDF/A.
            if (is_pdfa_query.Query())
            {
                file_options.Add(PdfFormatNames.FromEnum(_job.PdfFormat));
            }

            if (_job.FastOpenPdf)
            {
                file_options.Add("FastOpen");
            }

            if (_job.SaveScanEnhanceSettingsInPdfKeywords)
            {
                file_options.Add("Keywords");
            }

            if (_job.UsePdfProtection)
            {
                file_options.Add("Protected");
            }

            if (_job.UseTextSearchablePdf)
            {
                if (_job.CorrectPdfOcrText)
                {
                    file_options.Add("Correct OCR");
                }

                if (_job.AutoZone)
                {
                    file_options.Add("Auto-zone");
                }

                // OCR page start/end pages
                if ((_job.OcrStartPage != 0) && (_job.OcrStartPage != 1))
                {
                    file_options.Add($"OCR from page {_job.OcrStartPage}");
                }

                // End pages 0 and -1 add no entry; any other value is shown, for example "OCR to
                // page 5".
                if ((_job.OcrEndPage != 0) && (_job.OcrEndPage != -1))
                {
                    file_options.Add($"OCR to page {_job.OcrEndPage}");
                }

                // OCR pages size
                string ocr_page_size_less_than = _job.OcrPageSizeLessThan ?? string.Empty;
                // Only "(none)", in any letter case, suppresses the entry. A null setting becomes
                // an empty string and still adds "OCR Pages <= ".
                if (!ocr_page_size_less_than.Equals("(none)", StringComparison.CurrentCultureIgnoreCase))
                {
                    file_options.Add("OCR Pages <= " + ocr_page_size_less_than);
                }
            }
        }

        // The uncompressed-colour note applies only to TIF output.
        if (sel_file_type == FILE_TYPE_TIF && _job.UseUncompressedColourTIFS)
        {
            file_options.Add("Uncompressed colour");
        }

        if (_job.OutputDeleteBlankPages)
        {
            file_options.Add("Delete blank pages");
        }

        OutputViewModel.FiletypeSettingsSummary = "Options: " + string.Join(", ", file_options.ToArray());
    }

    /// <summary>
    /// Lite licenses get no APPEND, PREPEND or KFI entries, and KFI also needs its own license.
    /// Email is always listed. Connectors and plugins appear only with an EDRMS license. The list
    /// is sorted by display name and then "None" is inserted at index 0. For example, a non-Lite
    /// KFI license without EDRMS gives None, Append To Files/Create New Files, Email, KFI, Prepend
    /// To Files/Create New Files.
    /// </summary>
    private static List<OutputTargetOption> AvailableOutputTargets(Core.Common.AppContext app_context)
    {
        List<OutputTargetOption> output_targets = new List<OutputTargetOption>();

        // Main file append/prepend options
        if (!app_context.License.IsLite)
        {
            output_targets.Add(new OutputTargetOption { Name = "Append To Files/Create New Files", Id = "APPEND" });
            output_targets.Add(new OutputTargetOption { Name = "Prepend To Files/Create New Files", Id = "PREPEND" });
        }

        // Email output works for almost all licenses
        output_targets.Add(new OutputTargetOption { Name = "Email", Id = "EMAIL" });

        // Add KFI and other integrations
        if (!app_context.License.IsLite)
        {
            if (app_context.License.LicensedForKfi)
            {
                output_targets.Add(new OutputTargetOption { Name = "KFI", Id = "KFI" });
            }
        }

        if (app_context.License.LicensedForEdrms)
        {
            // Adds connectors that pass the TaskEnabled filter, using each connector's display
            // name and id. Plugins are added the same way with their job editor filter.
            app_context.Integrations.Connectors.ConnectorsFiltered(ConnectorFilters.TaskEnabled).ToList().ForEach(
                (IConnectorAdapter c) =>
                { output_targets.Add(new OutputTargetOption { Name = c.DisplayName, Id = c.Id }); });

            app_context.Integrations.Plugins.PluginsFiltered(PluginFilters.JobEditorTaskEnabled).ToList().ForEach(
                (Plugin p) => { output_targets.Add(new OutputTargetOption { Name = p.DisplayName, Id = p.Id }); });
        }

        output_targets = output_targets.OrderBy(i => i.Name).ToList();

        // None option always goes to the start of the list
        output_targets.Insert(0, new OutputTargetOption { Name = "None", Id = "NONE" });

        return output_targets;
    }

    // Converts file type strings to the enum.
    private static OutputFileTypes GetNewOutputFileTypeFromString(string file_type) => file_type switch
    {
        FILE_TYPE_BMP => OutputFileTypes.BMP,
        FILE_TYPE_DOC => OutputFileTypes.DOC,
        FILE_TYPE_DOCX => OutputFileTypes.DOCX,
        FILE_TYPE_GIF => OutputFileTypes.GIF,
        FILE_TYPE_JP2 => OutputFileTypes.JP2,
        FILE_TYPE_JPG => OutputFileTypes.JPG,
        FILE_TYPE_PDF => OutputFileTypes.PDF,
        FILE_TYPE_PNG => OutputFileTypes.PNG,
        FILE_TYPE_RTF => OutputFileTypes.RTF,
        FILE_TYPE_TIF => OutputFileTypes.TIF,
        FILE_TYPE_TXT => OutputFileTypes.TXT,
        FILE_TYPE_XLS => OutputFileTypes.XLS,
        FILE_TYPE_XLSX => OutputFileTypes.XLSX,
        _ => OutputFileTypes.PDF,
    };

    /// <summary>
    /// Builds a new replacer on every call. The processed date-time is fixed at the moment of the
    /// call. KFI handlers are added only when the selected KFI name resolves. A low-priority
    /// ReplaceWithEmptyHandler is registered last.
    /// </summary>
    private PlaceholderReplacer MakePlaceholderReplacerForOutputSettings()
    {
        PlaceholderReplacer repl = MakePlaceholderReplacer();

        repl.RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

        KfiConfiguration kfi = _appContext.AppConfig.Kfis.ItemOrNullByName(OutputViewModel.SelectedKfiType?.Name ?? string.Empty);

        if (kfi != null)
        {
            repl.Handlers.Add(new KfiPlaceholderHandler(kfi));
            repl.Handlers.Add(new KfiFieldEditorPlaceholderHandler(kfi));
        }

        // It is registered as low priority, so the other handlers get the first chance at each
        // placeholder.
        repl.RegisterLowPriorityHandler(new ReplaceWithEmptyHandler());

        return repl;
    }

    #endregion Output tab

    #region Profiling tab

    /// <summary>
    /// Copies _job into ProfilingViewModel, creates the barcode and viewer enhancement commands,
    /// and then subscribes to property changes. Exceptions are logged, which can leave the tab only
    /// partly loaded.
    /// </summary>
    private void LoadProfilingTabSettings()
    {
        try
        {
            // The tab is hidden when the editor was opened to show only the restricted scan tab.
            ProfilingViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

            // Load audit reports.
            ProfilingViewModel.AuditReports = _appContext.AppConfig.Reports.Names.NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToList();

            ProfilingViewModel.UseBatchProfiling = _job.UseBatchScanning;

            // Interpret FixedPageCount, SeparatorPageWhitePercent, SeparatorPageSearchArea settings
            switch (_job.FixedPageCount)
            {
                // FixedPageCount also encodes the detection method: -2 means forms recognition, -1
                // barcode and 0 separator pages. Any other value, including numbers below -2,
                // means a fixed page count.
                case -2:
                    ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.FormsRecognition;
                    break;
                case -1:
                    ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.Barcode;
                    break;
                case 0:
                    ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.SeparatorPages;
                    break;
                default:
                    ProfilingViewModel.BatchDocumentDetectionMethod = BatchDocumentDetectionMethods.FixedPageCount;
                    break;
            }

            // The stored value is divided by 100, so a stored 95 is shown as 0.95.
            ProfilingViewModel.WhitePercentage = (decimal)((double)_job.SeparatorPageWhitePercent / 100.0);
            ProfilingViewModel.SearchPercentage = _job.SeparatorPageSearchArea;

            // Non-positive stored values show a page count of 1. For example, -1 selects Barcode
            // and displays 1.
            ProfilingViewModel.FixedPageCount = _job.FixedPageCount > 0 ? _job.FixedPageCount : 1;
            ProfilingViewModel.PromptForPageCount = _job.PromptForFixedPageCount;

            AutoStartProfilingTypes auto_start_profiling = _job.AutoStartProfiling;
            // Each option is on only when its own bit is set in the AutoStartProfiling flags.
            ProfilingViewModel.StartProfilingOnScanning = (auto_start_profiling & AutoStartProfilingTypes.Scanning) == AutoStartProfilingTypes.Scanning;
            ProfilingViewModel.StartProfilingOnImportingFiles = (auto_start_profiling & AutoStartProfilingTypes.ImportFiles) == AutoStartProfilingTypes.ImportFiles;
            ProfilingViewModel.StartProfilingOnImportingFolders = (auto_start_profiling & AutoStartProfilingTypes.ImportFolders) == AutoStartProfilingTypes.ImportFolders;

            ProfilingViewModel.UseAutoProfiling = _job.UseAutoProfiling;

            ProfilingViewModel.SuppressProfileMessages = _job.SuppressProfileMessages;

            ProfilingViewModel.CombineBatchIntoOneOutputFile = _job.CombineDocuments;
            ProfilingViewModel.OperatorMustQABeforeProfiling = _job.ForceQA;
            ProfilingViewModel.EnableAnnotationToolsDuringProfiling = _job.EnableMarkupToolsDuringProfiling;

            ProfilingViewModel.ShowThisJobInKFIRouteList = _job.ShowJobTypeInKfiRouteList;
            // Auditing options show as on only when the job enables them and the license allows
            // auditing, either as a pro evaluation or with an audit license.
            bool auditing_allowed = _appContext.License.IsProEvaluation || _appContext.License.LicensedForAudit;
            ProfilingViewModel.UpdateAuditDatabase = _job.UpdateAuditDatabase && auditing_allowed;
            ProfilingViewModel.ReturnToOperatorActionForm = _job.ReturnToJobForm;
            ProfilingViewModel.RunAuditReport = _job.RunAuditReport && auditing_allowed;
            ProfilingViewModel.SelectedAuditReport = _job.AuditReport.Name ?? string.Empty;

            ProfilingViewModel.SelectedViewerEnhancementProfile = _job.ViewerEnhancementProfile;

            // Set commands etc
            ProfilingViewModel.DisableDeleting = _job.DisableDelete();
            ProfilingViewModel.DisablePrinting = _job.DisablePrint();
            ProfilingViewModel.DisableSaving = _job.DisableSave();
            ProfilingViewModel.IsEvaluation = _appContext.License.IsAnyEvaluationType;

            // All three barcode commands share the same CanExecute check. Each "Configured" flag
            // is true unless its barcode types equal Disabled.
            ProfilingViewModel.Barcode1Command = new DelegateCommand(EditDocumentBarcode1Settings, CanEditBarcodeSettings);
            ProfilingViewModel.Barcode1Configured = _job.BarcodeTypes != BarcodeTypeFlags.Disabled;

            ProfilingViewModel.Barcode2Command = new DelegateCommand(EditDocumentBarcode2Settings, CanEditBarcodeSettings);
            ProfilingViewModel.Barcode2Configured = _job.Barcode2Types != BarcodeTypeFlags.Disabled;

            ProfilingViewModel.BatchCommand = new DelegateCommand(EditBatchBarcodeSettings, CanEditBarcodeSettings);
            ProfilingViewModel.BatchConfigured = _job.BatchHeaderBarcodeTypes != BarcodeTypeFlags.Disabled;

            ProfilingViewModel.EditCommand = new DelegateCommand(GoToViewerEnhancementProfile, CanGoToViewerEnhancementProfile);

            // Subscribing comes last, so none of the assignments above reach
            // ProfilingViewModel_PropertyChanged.
            UpdateProfilingOptions();

            ProfilingViewModel.PropertyChanged += ProfilingViewModel_PropertyChanged;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    #endregion Profiling tab
}
