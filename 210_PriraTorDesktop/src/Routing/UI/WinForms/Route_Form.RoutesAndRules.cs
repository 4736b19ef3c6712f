/*
 * Creates, copies, renames and deletes routes and their rules for the route editor form, and loads
 * a selected route's settings into the form's controls. A new route is named through a dialog loop
 * that strips invalid characters and rejects duplicates. It is then either left with default
 * settings, plus extra file patterns when licensed, or filled from an existing job, with the job's
 * detection method, output and enhancement settings mapped onto the route and its UNMATCHED rule.
 * Creating and renaming save the settings, and every change refills the combo boxes while
 * _isLoading is held true before the new or neighbouring item is reselected. LoadRouteSettings
 * runs after a route is selected: it sets the current route and calls each Load* section in turn.
 * The small helpers translate between profile file type text, source types and display names, and
 * keep keyword thresholds within the list counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Connectors.Outputs.Data.Windows.Odbc;
using PriraTor.Core.Database;
using PriraTor.Core.Documents;
using PriraTor.Core.Images.Documents;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Serialiser;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Integrations.Connectors.Data.Windows.Odbc.Client.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.TestRules;
using PriraTor.Desktop.Routing.TestRules.DocumentProviders;
using PriraTor.Desktop.Routing.TestRules.Models;
using PriraTor.Desktop.Routing.TestRules.ValuesProviders;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.Settings.UI;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Authentication;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Integrations.Connectors.Odbc.Client.Common;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Logging.Windows.Event;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Primitives.CodeTimer;
using PriraTor.Routing.Extract;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
    {
        /// <summary>
        /// Creates a route, either fresh when copy_from_name is empty or as a copy of the named
        /// route, and optionally filled from an existing job chosen in the name dialog. Any
        /// exception is logged and ends the method, and steps already taken, such as AddNewRoute,
        /// are not undone.
        /// </summary>
        private void CreateRoute(string copy_from_name)
        {
            try
            {
                string route_name = string.Empty, existing_job_name = string.Empty;
                bool name_invalid;
                bool cancelled;

                if (!string.IsNullOrEmpty(copy_from_name))
                {
                    // For a copy, a free default name is proposed by appending a number that
                    // starts at 2. Copying "Invoices" tries "Invoices 2", then "Invoices 3", until
                    // Routes has no route with that name. A fresh route starts with an empty name.
                    int counter = 1;
                    do
                    {
                        counter++;
                        route_name = $"{copy_from_name} {counter}";
                    } while (_appContext.AppConfig.Routes.ContainsName(route_name));
                }


                var valid_invalid_chars = new InvalidCharacters(_logger);
                // The dialog is shown again until the cleaned name is neither blank nor already
                // used, or the user cancels. route_name and existing_job_name are passed by ref so
                // the dialog can prefill and return them, and the last argument is true only for a
                // fresh route.
                do
                {
                    using (var dlgRouteNameForm = new RouteName_Form(_appContext, _logger))
                    {
                        cancelled = dlgRouteNameForm.ShowRouteNameForm(this, ref route_name, ref existing_job_name, string.IsNullOrEmpty(copy_from_name)) == DialogResult.Cancel; // Show the dlgRouteNameForm form.
                    }


                    // Parse out invalid name characters
                    route_name = valid_invalid_chars.RemoveFromFilename(route_name);
                    // Square brackets are removed and tabs become spaces after the invalid
                    // filename characters are dropped, then the ends are trimmed. For example,
                    // "[Sales]<tab>East " becomes "Sales East".
                    route_name = Regex.Replace(route_name, @"\[|\]", string.Empty);
                    route_name = Regex.Replace(route_name, @"\t", " ");
                    route_name = route_name.Trim();

                    // The duplicate check runs on the cleaned name, so a typed name that differs
                    // from an existing one only by stripped characters still counts as taken.
                    name_invalid = _appContext.AppConfig.Routes.ContainsName(route_name);
                    if (name_invalid)
                    {
                        LoggingNotification.LogWarningAndShowUser("Route name " + route_name + " is already in use, try another name", "Invalid Route Name");
                    }

                    // A blank name is rejected only when the dialog was not cancelled, so
                    // cancelling with an empty box leaves the loop without this warning.
                    if (!cancelled && string.IsNullOrEmpty(route_name))
                    {
                        name_invalid = true;
                        LoggingNotification.LogWarningAndShowUser("Route name cannot be blank.", "No Name Provided");
                    }
                } while (name_invalid && !cancelled);

                // The name is checked again here because the loop can also end by cancellation,
                // and in that case nothing is created.
                if (!cancelled && !_appContext.AppConfig.Routes.ContainsName(route_name))
                {
                    RouteConfiguration new_route = _appContext.AppConfig.AddNewRoute(route_name, copy_from_name);

                    // If we're not cloning an existing route, or an existing job, use default configuration to create new route
                    if (string.IsNullOrEmpty(existing_job_name) )
                    {
                        if (string.IsNullOrEmpty(copy_from_name))
                        {
                            // These patterns are added only for a route built from defaults, with
                            // neither a job nor an existing route as its source. Each licence
                            // appends its own '|'-separated patterns to whatever FilesToImport
                            // AddNewRoute set. For example, if it held "*.tif", email licensing
                            // makes it "*.tif|*.eml|*.msg".
                            if (_appContext.License.LicensedForEmailCapture)
                            {
                                var existing_files_to_import = new_route.FilesToImport;
                                existing_files_to_import+="|*.eml|*.msg";
                                new_route.FilesToImport = existing_files_to_import;
                            }
                            if (_appContext.License.LicensedForOfficeCapture)
                            {
                                var existing_files_to_import = new_route.FilesToImport;
                                existing_files_to_import += "|*.doc|*.docx|*.ppt|*.pptx|*.xls|*.xlsx|*.odt|*.ods|*.odp";
                                new_route.FilesToImport = existing_files_to_import;
                            }
                        }
                    }
                    else // clone from job, so copy appropriate settings
                    {
                        var job_name = existing_job_name;

                        // The job is looked up by the name the dialog returned, and its settings
                        // overwrite those AddNewRoute gave the route.
                        var job = _appContext.AppConfig.Jobs[job_name];

                        _logger.LogInformation("The route will be cloned from the job setting (including image enhancement settings). It will process KFI fields, deriving field data values and applying validation rules");

                        var jobPlaceholderReplacer = JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);

                        var jobsCollapsingDefaultValueProvider = new JobDefaultValues(_appContext);
                        // The job's input directory is expanded with the job defaults and its
                        // placeholders are replaced. It is then collapsed back to empty when it
                        // equals the route default source path, so a default folder is stored as
                        // empty.
                        string inputPath = jobPlaceholderReplacer.Replace(jobsCollapsingDefaultValueProvider.ExpandInputDirectoryOrDefault(job.DefInputDirectory));
                        new_route.SourcePath = _routeDefaultValues.CollapseSourcePathOrEmptyIfDefault(inputPath);
                        new_route.ImportFolderFileSortMode = job.ImportFolderFileSortMode;
                        new_route.ImportFolderFolderSortMode = job.ImportFolderFolderSortMode;
                        // Only redact searches triggered on import go to the route; those
                        // triggered on export go to the UNMATCHED rule below. Each one is passed
                        // through DeepClone, and a job with no list gives an empty one.
                        new_route.ImportRedactWordSearches = job.RedactWordSearches?.Where(profile => profile.Trigger == RedactTriggers.OnImport).Select(profile => profile.DeepClone()).ToList() ?? new List<RedactWordSearchConfiguration>();
                        new_route.MaintainCreatedDate = job.MaintainCreatedDate;

                        // Batch naming and the batch and document id counter settings are taken
                        // from the job as they stand.
                        new_route.BatchIdentifierSource = job.BatchIdentifierSource;
                        new_route.BatchPrefix = job.BatchPrefix;
                        new_route.IncrementingBatchSuffix = job.IncrementingBatchSuffix;
                        new_route.BatchHeaderLastBatchDocID = job.BatchHeaderLastBatchDocId;
                        new_route.BatchHeaderStartBatchDocIDAt = job.BatchHeaderStartBatchDocIdAt;
                        new_route.ServerBatchIdCounterName = job.ServerBatchIdCounterName;
                        new_route.ServerDocIdCounterName = job.ServerDocIdCounterName;

                        // OCR and questionable-word and questionable-page settings are taken from
                        // the job unchanged.
                        new_route.OcrPerformance = job.OcrPerformance;
                        new_route.OcrLanguage = job.OcrLanguage;
                        new_route.ExtractPdfText = job.ExtractPdfText;
                        new_route.OcrConfidenceThreshold = job.OcrConfidenceThreshold;
                        new_route.DiscardQuestionableWords = job.DiscardQuestionableWords;
                        new_route.DiscardQuestionablePages = job.DiscardQuestionablePages;
                        new_route.QuestionablePagePercentage = job.QuestionablePagePercentage;

                        // The job's output settings land on the route's UNMATCHED rule, and only
                        // when the new route has a rule with that name.
                        if (new_route.RoutingRules.ContainsName("UNMATCHED"))
                        {
                            var rule_unmatched = new_route.RuleOrNullByName("UNMATCHED");

                            // The target path goes through the same expand, replace and collapse
                            // steps as the source path above.
                            var targetPath = jobPlaceholderReplacer.Replace(jobsCollapsingDefaultValueProvider.ExpandOutputDirectoryOrDefault(job.DefOutputDirectory));

                            rule_unmatched.BaseFileName = job.ImageBaseFilename;
                            rule_unmatched.TargetPath = _routeDefaultValues.CollapseTargetPathOrEmptyIfDefault(targetPath);
                            rule_unmatched.OutputFileType = ProfileFileTypeToOutputFileType(job.ProfileFileType);
                            rule_unmatched.UseTextSearchablePdf = job.UseTextSearchablePdf;
                            rule_unmatched.PdfFormat = job.PdfFormat;
                            rule_unmatched.UsePdfProtection = job.UsePdfProtection;
                            rule_unmatched.PdfOwnerPassword = job.PdfOwnerPassword;
                            rule_unmatched.PdfUserPassword = job.PdfUserPassword;
                            rule_unmatched.PassThruPdfPages = job.PassThruPdfPages;
                            rule_unmatched.OcrPageSizeLessThan = job.OcrPageSizeLessThan;
                            rule_unmatched.OcrStartPage = job.OcrStartPage;
                            rule_unmatched.OcrEndPage = job.OcrEndPage;
                            
                            rule_unmatched.OutputOriginalDocumentOnly = job.OutputOriginalDocumentOnly;
                            rule_unmatched.OutputOriginalDocument = job.OutputOriginalDocument;
                            rule_unmatched.OutputIncludeSubfolders = job.OutputIncludeSubfolders;
                            rule_unmatched.OutputCopyOfDocument = job.OutputCopyOfDocument;
                            rule_unmatched.RetainOriginalFilename = job.RetainOriginalFilename;
                            rule_unmatched.OutputOriginalFolder = job.OutputOriginalFolder;

                            rule_unmatched.OutputRedactWordSearches = job.RedactWordSearches?.Where(profile => profile.Trigger == RedactTriggers.OnExport).Select(profile => profile.DeepClone()).ToList() ?? new List<RedactWordSearchConfiguration>();

                            // A connector profile is added only when job.IntegrationType is the id
                            // of a connector that passes the output filter. The profile takes its
                            // name from that connector, starts enabled, and receives the job's
                            // connector settings through CopyItemsTo with true passed.
                            if (_appContext.Integrations.Connectors.IdExistsFiltered(job.IntegrationType, ConnectorFilters.IsOutput))
                            {
                                var outputConnectorProfile = rule_unmatched.OutputConnectorProfiles.AddNew();
                                outputConnectorProfile.Name = _appContext.Integrations.Connectors.NameFromId(job.IntegrationType);
                                outputConnectorProfile.Enabled = true;
                                outputConnectorProfile.ConnectorId = job.IntegrationType;
                                outputConnectorProfile.ConnectionProfileReference = job.OutputConnectionProfileReference.DeepClone();
                                job.ConnectorSettings.CopyItemsTo(outputConnectorProfile.ConnectorSettings, true);
                            }
                        }

                        // migrate the enhancement profile from the job, ignoring those that are no longer required
                        var jobEnhancementProfile = (job.CurrentImportFolderEnhancementProfile() ?? NoEnhanceProfileConfiguration.Create()).DeepClone();
                        // The job's current import-folder enhancement profile is used, or a
                        // no-enhancement profile when the job has none.
                        _logger.LogDebug($"Extracting enhancement settings from job '{job.Name}' and enhancement profile '{jobEnhancementProfile.Name}'");

                        // The route's enhancement profiles are replaced by this single profile,
                        // renamed "Default".
                        new_route.EnhancementProfiles.Clear();
                        jobEnhancementProfile.Name = "Default";
                        new_route.EnhancementProfiles.Add(jobEnhancementProfile);

                        new_route.DiscardPagesOptions = job.DiscardPagesOptions.DeepClone();
                        new_route.InputSource = job.InputSource;
                        new_route.MaximumFolderImportDepth = job.MaximumFolderImportDepth;
                        new_route.FilesToImport = job.FilesToImport;
                        new_route.FilesToDelete = job.FilesToDelete;
                        // Null lists on the job become empty lists, and each item is passed
                        // through DeepClone.
                        new_route.InputRenderProfiles = (job.InputRenderProfiles ?? new List<RenderProfileConfiguration>()).Select(profile => profile.DeepClone()).ToList();
                        new_route.ImportFolderConnectorProfiles = (job.ImportFolderConnectorProfiles ?? new List<ImportConnectorProfile>()).Select(profile => profile.DeepClone()).ToList();
                        new_route.SeparatorPageSearchArea = job.SeparatorPageSearchArea;
                        new_route.SeparatorPageWhitePercent = job.SeparatorPageWhitePercent;

                        // Maps the job's detection method onto routing mode, separator type and
                        // page count. The two separator-page methods and the fixed page count
                        // cascade when no rule matches. BatchCode128 processes one flat
                        // multi-document input and also takes every barcode and barcode exception
                        // setting. Any other method leaves the mode and separator type as
                        // AddNewRoute set them.
                        switch (job.PrimaryDocumentDetectionMethod)
                        {
                            case DocumentDetectionMethods.SeparatorPages:
                                new_route.RoutingType = RoutingModes.ProcessCascadeWhenNoRuleMatched;
                                new_route.SeparatorType = 3;
                                new_route.FixedPageCount = job.FixedPageCount;
                                break;
                            case DocumentDetectionMethods.SeparatorPageWithBarcode:
                                new_route.RoutingType = RoutingModes.ProcessCascadeWhenNoRuleMatched;
                                new_route.SeparatorType = 1;
                                new_route.FixedPageCount = job.FixedPageCount;
                                break;
                            case DocumentDetectionMethods.FixedPageCount:
                                new_route.RoutingType = RoutingModes.ProcessCascadeWhenNoRuleMatched;
                                new_route.SeparatorType = 0;
                                new_route.FixedPageCount = job.FixedPageCount;
                                break;
                            case DocumentDetectionMethods.BatchCode128:
                                new_route.RoutingType = RoutingModes.ProcessOneFlatMultiDocuments;
                                new_route.SeparatorType = 2;
                                new_route.FixedPageCount = job.FixedPageCount;

                                new_route.BarcodeTypes = job.BarcodeTypes;
                                new_route.BarcodeLocation = job.BarcodeLocation;
                                new_route.BarcodeStartsWith = job.BarcodeStartsWith;
                                new_route.BarcodeMinimumLength = job.BarcodeMinimumLength;
                                new_route.BarcodeMaximumLength = job.BarcodeMaximumLength;
                                new_route.BarcodeScanDistance = job.BarcodeScanDistance;
                                new_route.UseBarcodeAutoRepairImage = job.UseBarcodeAutoRepairImage;
                                new_route.BarcodeModuloValue = job.BarcodeModuloValue;
                                new_route.BarcodeModuloWeightingMask = job.BarcodeModuloWeightingMask;
                                new_route.BarcodeFixedPageCount = job.BarcodeFixedPageCount;
                                new_route.UseBarcodeMask = job.UseBarcodeMask;
                                new_route.BarcodeMaskStartingColumn = job.BarcodeMaskStartingColumn;
                                new_route.BarcodeMaskEndingColumn = job.BarcodeMaskEndingColumn;
                                new_route.UseBarcodeAsFileName = job.UseBarcodeAsFileName;

                                new_route.BarcodeRouteExceptions = job.BarcodeRouteExceptions;
                                // The exceptions directory is wrapped in a new PathSetting built
                                // from the job's value.
                                new_route.BarcodeRouteExceptionsDirectory = new PathSetting(job.BarcodeRouteExceptionsDirectory);
                                new_route.BarcodeEmailExceptionMessages = job.BarcodeEmailExceptionMessages;
                                new_route.BarcodeEmailExceptionAddresses = job.BarcodeEmailExceptionAddresses;
                                new_route.BcrMaxPageSize = job.BcrMaxPageSize;
                                break;
                        }

                        if (!string.IsNullOrEmpty(job.Kfi.Name)) // Copy the KFI across to over-ride verify routing if it is setup
                        {
                            new_route.Kfi = job.Kfi;
                            new_route.Upload = job.Upload;
                            // Because this runs after the switch, a job with a named KFI always
                            // ends in VerifyKfiRouting, whatever mode its detection method set.
                            new_route.RoutingType = RoutingModes.VerifyKfiRouting;
                        }
                    }

                    // Settings are saved once, after every field above has been set.
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    // _isLoading is held true only while the combo boxes are refilled, and
                    // afterward the new route is selected by its name.
                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;

                    FormUtil.SafeComboBoxTextSelect(RouteName_ComboBox, route_name, 0);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Maps a job's profile file type text to an output type, ignoring case, so "pdf" and "PDF"
        /// both give Pdf. Any text not listed, such as "TIFF" or "JPG", falls back to Tiff, the
        /// same result as "TIF".
        /// </summary>
        private static OutputFileTypes ProfileFileTypeToOutputFileType(string profile_file_type)
        {
            switch (profile_file_type.ToUpper())
            {
                case "TIF":
                    return OutputFileTypes.Tiff;
                case "PDF":
                    return OutputFileTypes.Pdf;
                case "TXT":
                    return OutputFileTypes.Txt;
                case "RTF":
                    return OutputFileTypes.Rtf;
                case "DOC":
                    return OutputFileTypes.Doc;
                case "DOCX":
                    return OutputFileTypes.Docx;
                case "XLS":
                    return OutputFileTypes.Xls;
                case "XLSX":
                    return OutputFileTypes.Xlsx;
            }

            return OutputFileTypes.Tiff;
        }

        /// <summary>
        /// Deletes the named route after confirmation. The route is looked up before the prompt so
        /// the message can warn when it is the initial service route.
        /// </summary>
        private void DeleteRoute(string route_name)
        {
            try
            {
                var route = _appContext.AppConfig.Routes[route_name];
                bool isCurrentInitialService = IsInitialServiceRoute(route);

                string message = "Are you sure you want to delete route '" + route_name + "' and all associated rules?";
                if (isCurrentInitialService)
                {
                    message += "\n\nThis route is configured as the initial route and deleting it will detach cascaded routes." +
                               " Please ensure you select a new initial service route otherwise routing will default to the last selected route at startup.";

                }
                if (MessageBox.Show(message, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // The initial service route reference is reset to EmptyReference before the
                    // route is removed, so the configuration is left without a reference to it.
                    if (isCurrentInitialService)
                    {
                        _logger.LogInformation("Clearing initial service route selection");
                        _appContext.AppConfig.InitialServiceRoute = PriraTor.Configuration.Models.NamedObjectReference<PriraTor.Configuration.Models.RouteConfiguration>.EmptyReference;
                    }

                    _logger.LogInformation("Deleting Route '" + route_name + "'");
                    _appContext.AppConfig.Routes.Remove(route);

                    // The index is read before the combo boxes are refilled, then moved one up and
                    // clamped at 0. Deleting the item at index 2 selects index 1, and deleting
                    // index 0 selects the new first item. The index is assigned after _isLoading
                    // is lowered.
                    int idx = RouteName_ComboBox.SelectedIndex;

                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;

                    idx = Math.Max(0, idx - 1);
                    RouteName_ComboBox.SelectedIndex = idx;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Renames the current route. PromptForNewName receives the existing route names for its
        /// duplicate check, and its message fills '{0}' with the clashing name. Only a true result
        /// applies the change.
        /// </summary>
        private void RenameRoute(string route_name)
        {
            try
            {
                var new_name = string.Empty;
                bool ok = SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this route", "Rename route as", "The route name '{0}' is already in use. Please try another name.", route_name, ref new_name,
                    _appContext.AppConfig.Routes.Names, true);

                if (ok)
                {
                    // The name on CurrentRoute changes first, then the current routing name, then
                    // references from the old name to the new one are updated using the route's
                    // Uid. route_name is taken to be CurrentRoute's old name, and the settings are
                    // saved only after all three steps.
                    _appContext.AppConfig.Routes.UpdateName(CurrentRoute, new_name);
                    _appContext.AppConfig.CurrentRoutingName = new_name;
                    ConfigurationReferenceRenamer.RenameRouteReferences(_appContext.AppConfig, route_name, new_name, CurrentRoute.Meta.Uid, _logger );

                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;

                    FormUtil.SafeComboBoxTextSelect(RouteName_ComboBox, new_name, 0);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Creates a rule in CurrentRoute, copying copy_from_name when it is given. The proposed
        /// copy name is numbered from 2 as in CreateRoute, for example "Invoice rule 2".
        /// </summary>
        private void CreateRule(string copy_from_name)
        {
            try
            {
                string new_name = string.Empty;
                bool retry;
                bool cancelled;

                if (!string.IsNullOrEmpty(copy_from_name))
                {
                    int counter = 1;
                    do
                    {
                        counter++;
                        new_name = $"{copy_from_name} {counter}";
                    } while (CurrentRoute.RoutingRules.ContainsName(new_name));
                }

                // Cancelling ends the loop. A duplicate name shows a warning and asks again, and a
                // name left empty after cleanup asks again without a message.
                do
                {
                    _logger.LogInformation("Showing InputBox_Dialog");
                    cancelled = InputBox_Dialog.InputBox("Enter a name for this Rule", "Save Rule As", ref new_name) == DialogResult.Cancel;
                    retry = false;

                    if (!cancelled)
                    {
                        // Parse out invalid name characters
                        new_name = SettingsItemNameUtil.RemoveInvalidNameCharacters(new_name);

                        if (CurrentRoute.RoutingRules.ContainsName(new_name))
                        {
                            MessageBox.Show("Rule name " + new_name + " is already in use, try another name", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            retry = true;
                        }
                    }
                } while (!cancelled && (retry || String.IsNullOrEmpty(new_name)));


                // The empty-name check is repeated because the loop also ends on cancel, and then
                // no rule is added.
                if (!cancelled && !String.IsNullOrEmpty(new_name))
                {
                    _logger.LogInformation("Creating Rule: " + new_name);

                    // AddNew receives copy_from_name, which is empty for a fresh rule. The rule
                    // settings are then reloaded under _isLoading and the new rule is selected.
                    CurrentRoute.RoutingRules.AddNew(new_name, copy_from_name);

                    _isLoading = true;
                    LoadRulesSettings();
                    _isLoading = false;

                    FormUtil.SafeComboBoxTextSelect(RuleNames_ComboBox, new_name, 0);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void DeleteRule(string rule_name)
        {
            try
            {
                if (MessageBox.Show("Are you sure you want to delete routing rule '" + rule_name + "'?", string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    _logger.LogInformation("Deleting Rule '" + rule_name + "'");

                    // The rule is found by name and removed from CurrentRoute before the combo box
                    // is touched.
                    var rule = CurrentRoute.RoutingRules.ItemByName(rule_name);

                    CurrentRoute.RoutingRules.Remove(rule);

                    // The combo box still holds the old list here because LoadRulesSettings runs
                    // afterward. So index minus one names the rule just above the deleted one, and
                    // that rule becomes the current rule. Deleting the first item leaves
                    // CurrentRuleName as it was.
                    if (RuleNames_ComboBox.SelectedIndex > 0)
                    {
                        var last_rule = RuleNames_ComboBox.Items[RuleNames_ComboBox.SelectedIndex - 1].ToString() ?? string.Empty;
                        _logger.LogDebug("Setting LastRoutingRule = {last_rule}", last_rule);
                        CurrentRoute.CurrentRuleName = last_rule;
                    }
                    _isLoading = true;
                    LoadRulesSettings();
                    _isLoading = false;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Keeps the keyword match and exclusion thresholds consistent with their list counts,
        /// applying the same three rules to each pair. A blank threshold box is first set to "0",
        /// and the count box is refreshed from the list.
        /// </summary>
        private void UpdateKeywordControls()
        {
            try
            {
                int threshold = 0;
                int item_count = 0;
                bool updated = false;

                // Update Keyword Match Controls
                FormUtil.SetTextBoxIfBlank(KeywordMatchThreshold_TextBox, "0");
                KeywordMatchCount_TextBox.Text = KeywordMatch_ListBox.Items.Count.ToString();

                // Non-numeric text makes int.Parse throw. The catch logs it, and the remaining
                // steps, including the whole exclusion section, are skipped.
                threshold = int.Parse(KeywordMatchThreshold_TextBox.Text);
                item_count = KeywordMatch_ListBox.Items.Count;

                updated = false;
                // The rules run in order. A zero threshold with items becomes 1, a positive
                // threshold with no items becomes 0, and a threshold above the count is cut to the
                // count. For example, 5 with 3 keywords becomes 3, and 0 with 2 keywords becomes
                // 1. The text box is written back only when a rule changed the value.
                if (threshold == 0 && item_count > 0)
                {
                    threshold = 1;
                    updated = true;
                }
                if (threshold > 0 && item_count == 0)
                {
                    threshold = 0;
                    updated = true;
                }
                if (threshold > item_count)
                {
                    threshold = item_count;
                    updated = true;
                }

                if (updated)
                {
                    _logger.LogDebug("Setting KeywordMatchThreshold=" + threshold.ToString());
                    KeywordMatchThreshold_TextBox.Text = threshold.ToString();
                }

                // Update Keyword Exclusion Controls
                FormUtil.SetTextBoxIfBlank(KeywordExclusionThreshold_TextBox, "0");
                KeywordExclusionCount_TextBox.Text = KeywordExclusion_ListBox.Items.Count.ToString();

                // The exclusion threshold uses the same parse and the same three rules; for
                // example, 2 with no exclusion keywords becomes 0.
                threshold = int.Parse(KeywordExclusionThreshold_TextBox.Text);
                item_count = KeywordExclusion_ListBox.Items.Count;

                updated = false;
                if (threshold == 0 && item_count > 0)
                {
                    threshold = 1;
                    updated = true;
                }
                if (threshold > 0 && item_count == 0)
                {
                    threshold = 0;
                    updated = true;
                }
                if (threshold > item_count)
                {
                    threshold = item_count;
                    updated = true;
                }

                if (updated)
                {
                    _logger.LogDebug("Setting KeywordExclusionThreshold=" + threshold.ToString());
                    KeywordExclusionThreshold_TextBox.Text = threshold.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Converts a source type to its display name. StringToSourceType is its inverse, so each
        /// listed pair maps back and forth, with SpireData paired with INPUT_SOURCE_HPS. A value
        /// that is not listed gives "(None)".
        /// </summary>
        private string InputSourceToString(SourceType source_type)
        {
            string source_name = "(None)";

            switch (source_type)
            {
                case SourceType.None:
                    source_name = "(None)";
                    break;
                case SourceType.VerifyKfi:
                    source_name = INPUT_SOURCE_VERIFY_KFI;
                    break;
                case SourceType.Csv:
                    source_name = INPUT_SOURCE_CSV;
                    break;
                case SourceType.Xml:
                    source_name = INPUT_SOURCE_XML;
                    break;
                case SourceType.Xst:
                    source_name = INPUT_SOURCE_XST;
                    break;
                case SourceType.Ini:
                    source_name = INPUT_SOURCE_INI;
                    break;
                case SourceType.SpireData:
                    source_name = INPUT_SOURCE_HPS;
                    break;
            }

            return source_name;
        }

        /// <summary>
        /// The text is matched exactly and case-sensitively against the same names. Anything else,
        /// such as an empty string, gives None.
        /// </summary>
        private SourceType StringToSourceType(string input_source_name)
        {
            var source_type = SourceType.None;

            switch (input_source_name)
            {
                case "(None)":
                    source_type = SourceType.None;
                    break;
                case INPUT_SOURCE_VERIFY_KFI:
                    source_type = SourceType.VerifyKfi;
                    break;
                case INPUT_SOURCE_CSV:
                    source_type = SourceType.Csv;
                    break;
                case INPUT_SOURCE_XML:
                    source_type = SourceType.Xml;
                    break;
                case INPUT_SOURCE_XST:
                    source_type = SourceType.Xst;
                    break;
                case INPUT_SOURCE_INI:
                    source_type = SourceType.Ini;
                    break;
                case INPUT_SOURCE_HPS:
                    source_type = SourceType.SpireData;
                    break;
            }

            return source_type;
        }

        // Note: if there is error, the calling code should refresh the route combo box, which will cascade through the rest of the ui with the correct route configuration in place
        private void LoadRouteSettings()
        {
            // The wait cursor is set before the try and restored after the catch, so it is reset
            // even when loading fails.
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;
            try
            {
                // The route is taken from the combo box text and recorded as the current routing
                // name in the configuration.
                _currentRoute = _appContext.AppConfig.Routes[RouteName_ComboBox.Text];
                _logger.LogInformation("Loading Route '" + _currentRoute.Name + "', Uid=" + _currentRoute.Meta.Uid);
                _appContext.AppConfig.CurrentRoutingName = _currentRoute.Name;

                // Name references on the route are validated before any section reads the route.
                ConfigurationReferenceValidator.ValidateNameReferencesOnRoute(_appContext.AppConfig, CurrentRoute, _logger);

                // The rule combo boxes are filled first. Then each section loads from CurrentRoute
                // in a fixed order, after which the controls are enabled and the tab pages shown.
                PopulateRuleComboBoxes(CurrentRoute, suppressDisplay: false);
                LoadModeSettings();
                LoadOcrSettings();
                LoadImportSettings();
                LoadProfilingSettings();
                LoadEnhancementSettings();
                LoadRulesSettings();
                LoadLoggingSettings();
                LoadCascadingSettings();
                LoadScheduleSettings();
                LoadIdentifiersSettings();

                EnableMainControls();
                ShowTabPages();

                // No tab is selected while routing runs. _lastSelectedTab is taken from the
                // route's saved LastRouteTab only while it is still None, so once it is set, later
                // route loads keep the tab last chosen in the form.
                if (!_routingIsRunning)
                {
                    if (_lastSelectedTab == RouteFormTab.None)
                        _lastSelectedTab = (RouteFormTab)CurrentRoute.LastRouteTab;

                    SelectTab(_lastSelectedTab);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }
    }
}
