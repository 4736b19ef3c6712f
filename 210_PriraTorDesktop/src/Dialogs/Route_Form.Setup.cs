/*
 * Setup helpers for the route configuration dialog: they fill its lists from the application
 * configuration, apply licence limits, show server identity, enable or disable the settings tabs,
 * and create new routes. A new route can be blank, copied from an existing route, or built from a
 * saved job's settings. All of these read and write the shared `_appContext.AppConfig`, so a new
 * route is saved before the route lists are refilled from that configuration and the new name is
 * selected. Several helpers catch exceptions and log them to `_logger` instead of rethrowing, so a
 * failure leaves the dialog open and only partly filled.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Scanner;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Recognition.Text;
using PriraTor.Uploads.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        /// <summary>
        /// Turns a deskew combo entry back into a deskew type. Only "(None)" and `DESKEW_FAX` are
        /// matched. Any other text, including an unknown or empty string, gives
        /// `DeskewTypes.Standard`.
        /// </summary>
        private static DeskewTypes DeskewTypeFromName(string name)
        {
            switch (name)
            {
                case "(None)":
                    return DeskewTypes.None;
                case DESKEW_FAX:
                    return DeskewTypes.Fax;
                default:
                    return DeskewTypes.Standard;
            }
        }

        /// <summary>
        /// Reverse of `DeskewTypeFromName`. `None` and `Fax` round-trip through the same strings.
        /// Every other enum value is shown as `DESKEW_NORMAL`, which `DeskewTypeFromName` reads
        /// back as `Standard` through its default branch.
        /// </summary>
        private static string DeskewTypeToName(DeskewTypes deskew_type)
        {
            switch (deskew_type)
            {
                case DeskewTypes.None:
                    return "(None)";
                case DeskewTypes.Fax:
                    return DESKEW_FAX;
                default:
                    return DESKEW_NORMAL;
            }
        }

        /// <summary>
        /// Looks up the route named by `CurrentRoutingName` and falls back to the route named
        /// `ApplicationConstants.DEFAULT_ITEM`. A null current name is looked up as an empty
        /// string. The result is null if neither lookup finds a route, so callers must allow for
        /// that.
        /// </summary>
        private RouteConfiguration CurrentOrDefaultRoute()
        {
            return _appContext.AppConfig.Routes.ItemOrNullByName(_appContext.AppConfig.CurrentRoutingName ?? string.Empty) ??
                _appContext.AppConfig.Routes.ItemOrNullByName(ApplicationConstants.DEFAULT_ITEM);
        }

        private void SetupServerIdentityPanel(ServerSettings server_settings)
        {
            // The panel is shown when either the name or the description is present. For example,
            // a server with only a description still shows the panel, with an empty name label.
            if (!string.IsNullOrEmpty(server_settings.Name) || !string.IsNullOrEmpty(server_settings.Description))
            {
                ServerNameValue_Label.Text = server_settings.Name;
                ServerDescriptionValue_Label.Text = server_settings.Description;
                ServerInstanceValue_Label.Text = ApplicationInstance.ApplicationInfo.InstanceNumber.ToString();
                Server_FlowLayoutPanel.Visible = true;
            }
            else
            {
                Server_FlowLayoutPanel.Visible = false;
            }
        }

        /// <summary>
        /// Releases the image held by an image control. Does nothing when the control or its image
        /// is null.
        /// </summary>
        private static void CloseViewedImage(ImageXView? image_control)
        {
            if ((image_control?.Image) != null)
            {
                image_control.Image.Dispose();
                // Clears the reference after disposing, so the control no longer holds an image
                // that has already been released.
                image_control.Image = null;
            }
        }

        /// <summary>
        /// Unlocks the ImagXpress component through the shared licensing proxy. A failure is
        /// logged, not thrown, so the form still opens.
        /// </summary>
        private void UnlockRuntimes()
        {
            try
            {
                _logger.LogDebug("Unlocking ImagXpress control");
                ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(_imagXpress);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Applies licence limits to a few controls. It only disables or highlights; it never
        /// re-enables or hides them.
        /// </summary>
        private void RestrictUnlicensedControls()
        {
            try
            {
                // Without the audit licence, the audit database option cannot be turned on from
                // this dialog.
                if (!_appContext.License.LicensedForAudit)
                {
                    UpdateAuditDatabase_CheckBox.Enabled = false;
                }

                // In a pro evaluation, the licence status label is shown and the barcode detection
                // option is drawn in red.
                if (_appContext.License.IsProEvaluation)
                {
                    LicenceStatus_Label.Visible = true;
                    DetectionBarcode_RadioButton.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Applies one enabled state to the direct children of seven configuration tab pages. The
        /// tab pages themselves are not changed, so they can still be selected.
        /// </summary>
        private void EnableConfigurationTabPages(bool enable_tab_pages)
        {
            try
            {
                EnableChildControls(Mode_TabPage, enable_tab_pages);
                EnableChildControls(Import_TabPage, enable_tab_pages);
                EnableChildControls(Enhancement_TabPage, enable_tab_pages);
                EnableChildControls(Profiling_TabPage, enable_tab_pages);
                EnableChildControls(Rules_TabPage, enable_tab_pages);
                EnableChildControls(Logging_TabPage, enable_tab_pages);
                EnableChildControls(Cascading_TabPage, enable_tab_pages);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Sets `Enabled` only on the direct children of `parent_control`. Controls nested inside a
        /// child container are not visited; in WinForms they follow their container's enabled
        /// state. An exception is logged and stops the loop at that control.
        /// </summary>
        private void EnableChildControls(Control parent_control, bool enable_controls)
        {
            try
            {
                foreach (Control control in parent_control.Controls)
                {
                    control.Enabled = enable_controls;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Fills the fixed and configuration-driven lists: route, KFI and upload names, sort modes,
        /// OCR languages, input sources, error file naming and large file targets. It is called
        /// again after a route is created, so the lists reflect the newly saved configuration.
        /// </summary>
        private void PopulateComboBoxes()
        {
            try
            {
                // Route names are naturally sorted, so for example "Route 2" comes before "Route
                // 10". The same sorted sequence feeds both the route selector and the cascaded
                // routes list.
                var route_names = _appContext.AppConfig.Routes.Names.NaturalSort();
                _logger.LogDebug("Filling RouteName_ComboBox");
                FormUtil.FillComboBox(RouteName_ComboBox, route_names, setEnabled: true);
                FormUtil.FillComboBox(FileSortMode_ComboBox, FileSortModesConverter.GetNames(), setEnabled: true);
                FormUtil.FillComboBox(FolderSortMode_ComboBox, FileSortModesConverter.GetNames(), setEnabled: true);


                _logger.LogDebug("Filling CascadedRoutes_ComboBox");
                // The cascaded routes list is filled in two calls: first the "(none)" entry, then
                // the route names.
                FormUtil.FillComboBox(CascadedRoutes_ComboBox, ["(none)"], setEnabled: true);
                FormUtil.FillComboBox(CascadedRoutes_ComboBox, route_names);

                var kfi_names = _appContext.AppConfig.Kfis.Names.NaturalSort();
                _logger.LogDebug("Filling KFI_ComboBox");
                FormUtil.FillComboBox(KFI_ComboBox, kfi_names, setEnabled: true);

                // A leading empty entry lets "no upload" be chosen. The same sequence fills both
                // upload combos, and both are editable so text can also be typed in.
                var upload_names = (new[] { string.Empty }).Concat(_appContext.AppConfig.Uploads.Names.NaturalSort());
                _logger.LogDebug("Filling KfiUpload_ComboBox");
                FormUtil.FillComboBox(KfiUpload_ComboBox, upload_names, setEnabled: true, editable: true);
                _logger.LogDebug("Filling Upload_ComboBox");
                FormUtil.FillComboBox(Upload_ComboBox, upload_names, setEnabled: true, editable: true);

                // The OCR language names are copied into a new list before sorting, so the shared
                // `OCR_LANGUAGE_NAMES` source is not reordered. Every item is added checked.
                var lang_names = OcrLanguageNames.OCR_LANGUAGE_NAMES.ToList();
                lang_names.Sort();
                _logger.LogDebug("Filling OcrLanguages_ListView");
                OcrLanguages_ListView.Fill(lang_names, check_items: true);

                _logger.LogDebug("Filling InputSource_ComboBox");
                FormUtil.FillComboBox(InputSource_ComboBox, INPUT_SOURCE_OPTIONS, setEnabled: true);


                // Only the three listed naming actions are offered, in the order given to the
                // mapper's `Lookup`.
                var abved_error_folders = _errorFileNamingMapper.Lookup(ExceptionFileNamingAction.NotSpecified, ExceptionFileNamingAction.Preserve, ExceptionFileNamingAction.Increment).ToArray();
                FormUtil.FillComboBox(ErrorFileNaming_ComboBox, abved_error_folders, setEnabled: true);
                // Large files can only be moved to the skipped folder or the error folder, so only
                // those two targets are offered.
                var abved_large_file_target_folders = _largeFileTargetNamingMapper.Lookup(MoveLargeFilesTarget.SkippedFolder, MoveLargeFilesTarget.ErrorFolder).ToArray();
                FormUtil.FillComboBox(MoveLargeFilesTarget_ComboBox, abved_large_file_target_folders, setEnabled: true);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Refreshes every combo box that picks one of the route's routing rules from
        /// `route.RoutingRules`. When `maintain_selections` is true, each box keeps its current
        /// text if that text can be selected again.
        /// </summary>
        private void PopulateRuleComboBoxes(RouteConfiguration route, bool maintain_selections)
        {
            try
            {
                // "(none)" is prepended so that the exception and matched-rule choices can be left
                // unset.
                var rule_names = (new[] { "(none)" }).Concat(route.RoutingRules.Names()).ToArray();

                PopulateRuleComboBox(GeneralExceptionsRule_ComboBox, maintain_selections, rule_names);
                PopulateRuleComboBox(KfiExceptionRules_ComboBox, maintain_selections, rule_names);
                PopulateRuleComboBox(UploadExceptionRules_ComboBox, maintain_selections, rule_names);
                PopulateRuleComboBox(MatchedRule_ComboBox, maintain_selections, rule_names);

                // `Skip(1)` drops the "(none)" entry, so the large-file target rule must name a
                // real rule.
                PopulateRuleComboBox(MoveLargeFilesTargetRule_ComboBox, maintain_selections, rule_names.Skip(1).ToArray());

                // The PDF target grid column uses an empty string, not "(none)", as its unset
                // value, and gets its own list as the column's data source.
                var pdf_target_choices = (new[] { string.Empty }).Concat(route.RoutingRules.Names()).ToList();
                PdfTargetRule_Column.DataSource = pdf_target_choices;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Has no try block of its own; exceptions reach the caller's catch in
        /// `PopulateRuleComboBoxes`.
        /// </summary>
        private void PopulateRuleComboBox(ComboBox combo_box, bool maintain_selections, string[] rule_names)
        {
            _logger.LogDebug("Filling " + combo_box.Name);
            // The text is read before the refill, because filling the box would replace the
            // current selection.
            var existing_selection = combo_box.Text;

            FormUtil.FillComboBox(combo_box, rule_names, setEnabled: true);

            if (maintain_selections)
            {
                _logger.LogDebug("Selecting " + combo_box.Name + " item - " + existing_selection);
                FormUtil.SafeComboBoxTextSelect(combo_box, existing_selection);
            }
        }

        /// <summary>
        /// Asks the user for a new route name and, optionally, a job to build it from, then adds
        /// the route, saves the settings and selects the route. With `copy_from_name` set, the new
        /// route is copied from that route; otherwise it is a new blank route. Any failure is
        /// logged, and the dialog stays as it was.
        /// </summary>
        private void CreateRoute(string? copy_from_name)
        {
            try
            {
                var overflow_name = string.Empty;
                var job_name = string.Empty;
                var duplicate_name = false;

                // Suggests a free name for a copy. The suffix starts at 1 but is incremented
                // before its first use, so the first candidate is "name 2". For example, copying
                // "Invoices" while "Invoices 2" exists gives "Invoices 3".
                if (!string.IsNullOrEmpty(copy_from_name))
                {
                    var suffix = 1;
                    do
                    {
                        suffix += 1;
                        overflow_name = $"{copy_from_name} {suffix}";
                    } while (_appContext.AppConfig.Routes.ContainsName(overflow_name));
                }
                // The name dialog is shown repeatedly until the user cancels or enters a name that
                // is not blank and not already in use. Each entry is cleaned before it is checked.
                var invalid_characters = new InvalidCharacters(_logger);
                bool cancel;
                do
                {
                    using (var route_name_form = new RouteName_Form(_appContext, _logger))
                    {
                        // The last argument is true for a new blank route. It is passed through to
                        // `ShowRouteNameForm`.
                        cancel = route_name_form.ShowRouteNameForm(this, ref overflow_name, ref job_name, string.IsNullOrEmpty(copy_from_name)) == DialogResult.Cancel;
                    }
                    // Cleaning removes characters that are invalid in file names and square
                    // brackets, turns tabs into spaces, and trims. For example, " [Post]\tIn "
                    // becomes "Post In". The duplicate check uses the cleaned name.
                    overflow_name = invalid_characters.RemoveFromFilename(overflow_name);
                    overflow_name = System.Text.RegularExpressions.Regex.Replace(overflow_name, @"\[|\]", string.Empty);
                    overflow_name = System.Text.RegularExpressions.Regex.Replace(overflow_name, @"\t", " ");
                    overflow_name = overflow_name.Trim();
                    duplicate_name = _appContext.AppConfig.Routes.ContainsName(overflow_name);
                    if (duplicate_name)
                    {
                        LoggingNotification.LogWarningAndShowUser($"Route name {overflow_name} is already in use, try another name", "Invalid Route Name");
                    }
                    // A blank name reuses the `duplicate_name` flag so that the loop asks again.
                    // This happens only when the dialog was not cancelled.
                    if (!cancel && string.IsNullOrEmpty(overflow_name))
                    {
                        duplicate_name = true;
                        LoggingNotification.LogWarningAndShowUser($"Route name cannot be blank.", "No Name Provided");
                    }
                } while (duplicate_name && !cancel);

                // The name is checked once more before `AddNew`, so a name already in use is never
                // added twice.
                if (!cancel && !_appContext.AppConfig.Routes.ContainsName(overflow_name))
                {
                    var route_created = _appContext.AppConfig.Routes.AddNew(overflow_name, copy_from_name);

                    // When no job was chosen, only a brand-new route gets extra import patterns,
                    // and only for its licensed capture types. Each pattern group is appended with
                    // a leading "|" separator. A copied route keeps the patterns it was copied
                    // with.
                    if (string.IsNullOrEmpty(job_name))
                    {
                        if (string.IsNullOrEmpty(copy_from_name))
                        {
                            if (_appContext.License.LicensedForEmailCapture)
                            {
                                route_created.FilesToImport += "|*.eml|*.msg";
                            }
                            if (_appContext.License.LicensedForOfficeCapture)
                            {
                                route_created.FilesToImport += "|*.doc|*.docx|*.ppt|*.pptx|*.xls|*.xlsx|*.odt|*.ods|*.odp";
                            }
                        }
                    }
                    else
                    {
                        // The job is fetched with the indexer by the name returned from the name
                        // dialog.
                        var job = _appContext.AppConfig.Jobs[job_name];

                        // The answer chooses between two builds. "No" copies the job's
                        // enhancement, input and detection settings. "Yes" skips those and, for a
                        // KFI job, reuses the existing field metadata.
                        var reuse_metadata = MessageBox.Show("Is this route going to be used to upload previously indexed images (i.e. image + txt files)?", string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        if (!reuse_metadata)
                        {
                            _logger.LogInformation("The route will be cloned from the job setting (including image enhancement settings). It will process KFI fields, deriving field data values and applying validation rules");
                        }
                        else
                        {
                            _logger.LogInformation("The route will be built using some of the job settings (excluding image enhancement settings). It will have its input source set to import images + verifier text. It will be set to reuse the field metadata, without applying validation rules");
                        }

                        // The placeholder replacer is built from the job, so any placeholders in
                        // the job's input and output directories are resolved before they are
                        // stored on the route.
                        var placeholderReplacer = PriraTor.Desktop.Jobs.JobUtil.JobPlaceholderReplacer(job, _appContext, _logger);
                        route_created.SetSourcePathOrEmptyIfDefault(_appContext, placeholderReplacer.Replace(job.GetDefInputDirectoryOrDefault(_appContext)));
                        route_created.ImportFolderFileSortMode = job.ImportFolderFileSortMode;
                        route_created.ImportFolderFolderSortMode = job.ImportFolderFolderSortMode;
                        // Only redaction searches with the `Post` trigger go to route import, as
                        // deep clones so the route does not share them with the job. A null list
                        // on the job stays null here.
                        route_created.ImportRedactWordSearches = job.RedactWordSearches?.Where(profile => profile.Trigger == RedactTriggers.Post).Select(profile => profile.DeepClone()).ToList();
                        route_created.MaintainCreatedDate = job.MaintainCreatedDate;
                        route_created.BatchIdentifierSource = job.BatchIdentifierSource;
                        route_created.BatchPrefix = job.BatchPrefix;
                        route_created.IncrementingBatchSuffix = job.IncrementingBatchSuffix;
                        route_created.BatchHeaderLastBatchDocID = job.BatchHeaderLastBatchDocId;
                        route_created.BatchHeaderStartBatchDocIDAt = job.BatchHeaderStartBatchDocIdAt;
                        route_created.ServerBatchIdCounterName = job.ServerBatchIdCounterName;
                        route_created.ServerDocIdCounterName = job.ServerDocIdCounterName;
                        route_created.OcrPerformance = job.OcrPerformance;
                        route_created.OcrLanguage = job.OcrLanguage;
                        route_created.ExtractPdfText = job.ExtractPdfText;
                        route_created.OcrConfidenceThreshold = job.OcrConfidenceThreshold;
                        route_created.DiscardQuestionableWords = job.DiscardQuestionableWords;
                        route_created.DiscardQuestionablePages = job.DiscardQuestionablePages;
                        route_created.QuestionablePagePercentage = job.QuestionablePagePercentage;

                        // The output settings are copied onto the route's "UNMATCHED" rule only
                        // when that rule exists. A route without it gets none of this output
                        // configuration.
                        if (route_created.RoutingRules.ContainsName("UNMATCHED"))
                        {
                            var unmatched_rule = route_created.RoutingRules.ItemOrNullByName("UNMATCHED");
                            var route_output = placeholderReplacer.Replace(job.GetDefOutputDirectoryOrDefault(_appContext));
                            unmatched_rule.BaseFileName = job.ImageBaseFilename;
                            unmatched_rule.SetTargetPathOrEmptyIfDefault(_appContext, route_output);
                            // The job's profile file type string is converted to an output type;
                            // unrecognised types become TIF.
                            unmatched_rule.OutputFileType = ProfileFileTypeToOutputFileType(job.ProfileFileType);
                            unmatched_rule.UseTextSearchablePdf = job.UseTextSearchablePdf;
                            unmatched_rule.PdfFormat = job.PdfFormat;
                            unmatched_rule.PassThruPdfPages = job.PassThruPdfPages;
                            unmatched_rule.OcrPageSizeLessThan = job.OcrPageSizeLessThan;
                            unmatched_rule.OcrStartPage = job.OcrStartPage;
                            unmatched_rule.OcrEndPage = job.OcrEndPage;
                            unmatched_rule.OutputOriginalDocumentOnly = job.OutputOriginalDocumentOnly;
                            unmatched_rule.OutputOriginalDocument = job.OutputOriginalDocument;
                            unmatched_rule.OutputIncludeSubfolders = job.OutputIncludeSubfolders;
                            unmatched_rule.OutputCopyOfDocument = job.OutputCopyOfDocument;
                            unmatched_rule.RetainOriginalFilename = job.RetainOriginalFilename;
                            unmatched_rule.OutputOriginalFolder = job.OutputOriginalFolder;
                            // Redaction searches with the `Default` trigger are used on output,
                            // while the `Post` ones were already used on import.
                            unmatched_rule.OutputRedactWordSearches = job.RedactWordSearches?.Where(profile => profile.Trigger == RedactTriggers.Default).Select(profile => profile.DeepClone()).ToList();

                            // A connector profile is added only when the job's integration type is
                            // a known connector that passes the `DisplayInDesktop` filter. It is
                            // enabled and named after that connector.
                            if (_appContext.Integrations.Connectors.IdExistsFiltered(job.IntegrationType, ConnectorFilters.DisplayInDesktop))
                            {
                                var first_connector_profile = unmatched_rule.OutputConnectorProfiles.AddNew();
                                first_connector_profile.Name = _appContext.Integrations.Connectors.NameFromId(job.IntegrationType);
                                first_connector_profile.Enabled = true;
                                first_connector_profile.ConnectorId = job.IntegrationType;
                                first_connector_profile.ConnectionProfileReference = job.OutputConnectionProfileReference.DeepClone();
                                // The job's connector settings are copied over the new profile's
                                // settings, and duplicate keys are overwritten.
                                job.ConnectorSettings.CopyItemsTo(first_connector_profile.ConnectorSettings, overwrite_dupes: true);
                            }
                        }

                        if (!reuse_metadata)
                        {
                            // The job's current import-folder enhancement profile is cloned. It
                            // replaces all of the route's enhancement profiles as the single
                            // profile named "Default".
                            var enhancement_profile = job.CurrentImportFolderEnhancementProfile().DeepClone();
                            _logger.LogDebug("Extracting enhancement settings from job '" + job.Name + "' and enhancement profile '" + enhancement_profile.Name + "'");
                            route_created.EnhancementProfiles.Clear();
                            enhancement_profile.Name = "Default";
                            route_created.EnhancementProfiles.Add(enhancement_profile);

                            route_created.DiscardPagesOptions = job.DiscardPagesOptions.DeepClone();
                            route_created.InputSource = job.InputSource;
                            route_created.MaximumFolderImportDepth = job.MaximumFolderImportDepth;
                            route_created.FilesToImport = job.FilesToImport;
                            route_created.FilesToDelete = job.FilesToDelete;
                            // A null profile list on the job becomes an empty list, and each
                            // profile is deep-cloned.
                            route_created.InputRenderProfiles = (job.InputRenderProfiles ?? new()).Select(profile => profile.DeepClone()).ToList();
                            route_created.ImportFolderConnectorProfiles = (job.ImportFolderConnectorProfiles ?? new()).Select(profile => profile.DeepClone()).ToList();
                            route_created.SeparatorPageSearchArea = job.SeparatorPageSearchArea;
                            route_created.SeparatorPageWhitePercent = job.SeparatorPageWhitePercent;

                            // Each detection method sets a routing mode, a separator type code and
                            // the fixed page count. Only the barcode method selects barcode
                            // routing and copies the barcode settings. Any other method leaves the
                            // route's existing values unchanged.
                            switch (job.DocumentDetectionMethod())
                            {
                                case DocumentDetectionMethods.None:
                                    route_created.RoutingType = RoutingModes.Single;
                                    route_created.SeparatorType = 3;
                                    route_created.FixedPageCount = job.FixedPageCount;
                                    break;
                                case DocumentDetectionMethods.RecyclePages:
                                    route_created.RoutingType = RoutingModes.Single;
                                    route_created.SeparatorType = 1;
                                    route_created.FixedPageCount = job.FixedPageCount;
                                    break;
                                case DocumentDetectionMethods.FixedPageCount:
                                    route_created.RoutingType = RoutingModes.Single;
                                    route_created.SeparatorType = 0;
                                    route_created.FixedPageCount = job.FixedPageCount;
                                    break;
                                case DocumentDetectionMethods.Barcode:
                                    route_created.RoutingType = RoutingModes.Barcode;
                                    route_created.SeparatorType = 2;
                                    route_created.FixedPageCount = job.FixedPageCount;
                                    route_created.BarcodeTypes = job.BarcodeTypes;
                                    route_created.BarcodeLocation = job.BarcodeLocation;
                                    route_created.BarcodeStartsWith = job.BarcodeStartsWith;
                                    route_created.BarcodeMinimumLength = job.BarcodeMinimumLength;
                                    route_created.BarcodeMaximumLength = job.BarcodeMaximumLength;
                                    route_created.BarcodeScanDistance = job.BarcodeScanDistance;
                                    route_created.UseBarcodeAutoRepairImage = job.UseBarcodeAutoRepairImage;
                                    route_created.BarcodeModuloValue = job.BarcodeModuloValue;
                                    route_created.BarcodeModuloWeightingMask = job.BarcodeModuloWeightingMask;
                                    route_created.BarcodeFixedPageCount = job.BarcodeFixedPageCount;
                                    route_created.UseBarcodeMask = job.UseBarcodeMask;
                                    route_created.BarcodeMaskStartingColumn = job.BarcodeMaskStartingColumn;
                                    route_created.BarcodeMaskEndingColumn = job.BarcodeMaskEndingColumn;
                                    route_created.UseBarcodeAsFileName = job.UseBarcodeAsFileName;
                                    route_created.BarcodeRouteExceptions = job.BarcodeRouteExceptions;
                                    // The barcode exceptions directory is wrapped in a new
                                    // `PathSetting` built from the job's value.
                                    route_created.BarcodeRouteExceptionsDirectory = new PathSetting(job.BarcodeRouteExceptionsDirectory);
                                    route_created.BarcodeEmailExceptionMessages = job.BarcodeEmailExceptionMessages;
                                    route_created.BarcodeEmailExceptionAddresses = job.BarcodeEmailExceptionAddresses;
                                    route_created.BcrMaxPageSize = job.BcrMaxPageSize;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // A job with a KFI turns the route into KFI routing. This runs after the
                        // detection switch, so it overrides the routing type set there.
                        if (!string.IsNullOrEmpty(job.Kfi.Name))
                        {
                            route_created.Kfi = job.Kfi;
                            route_created.Upload = job.Upload;
                            route_created.RoutingType = RoutingModes.Kfi;
                            // When reusing metadata, a scan input source is changed to import
                            // folder, because the route takes previously indexed images plus text
                            // files. KFI field processing is also overridden.
                            if (reuse_metadata)
                            {
                                if (route_created.InputSource == SourceType.ScanDocument)
                                {
                                    route_created.InputSource = SourceType.ImportFolder;
                                }
                                route_created.OverrideKfiFieldProcessing = true;
                            }
                        }
                        job = null;
                    }

                    // The configuration is saved before the lists are refilled, so the new route
                    // is stored even if the refill fails.
                    _appContext.SerialiseAndSaveAppSettings(_logger);
                    // `_isLoading` is raised only while the lists are refilled, and lowered before
                    // the new route is selected below.
                    _isLoading = true;
                    PopulateComboBoxes();
                    _isLoading = false;
                    // The new route is selected by its cleaned name.
                    FormUtil.SafeComboBoxTextSelect(RouteName_ComboBox, overflow_name);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Maps a profile file type to an output type, ignoring case. For example, "pdf" gives PDF,
        /// and an unlisted type such as "JPG" gives the default, TIF.
        /// </summary>
        private static OutputFileTypes ProfileFileTypeToOutputFileType(string profile_file_type)
        {
            switch (profile_file_type.ToUpper())
            {
                case "TIF":
                    return OutputFileTypes.TIF;
                case "PDF":
                    return OutputFileTypes.PDF;
                case "TXT":
                    return OutputFileTypes.TXT;
                case "RTF":
                    return OutputFileTypes.RTF;
                case "DOC":
                    return OutputFileTypes.DOC;
                case "DOCX":
                    return OutputFileTypes.DOCX;
                case "XLS":
                    return OutputFileTypes.XLS;
                case "XLSX":
                    return OutputFileTypes.XLSX;
                default:
                    return OutputFileTypes.TIF;
            }
        }
    }
}
