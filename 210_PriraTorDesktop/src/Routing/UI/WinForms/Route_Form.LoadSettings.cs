/*
 * Loads the stored settings of CurrentRoute into the route editor's WinForms controls, one tab at
 * a time: routing mode, OCR, import, enhancements, profiling and rules. Most Load methods wrap
 * their work in try/catch, log any exception and return false instead of throwing, so one broken
 * section does not stop the others from loading. Routing modes the licence does not cover are
 * swapped for a licensed alternative before they are shown. Import and output connector profiles
 * are wrapped in presenters and stored as navbar item data objects; NameChanged handlers then find
 * an item by its presenter and keep its caption in step with the profile name.
 */
using Microsoft.Extensions.Logging;

using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Data.Models;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Profiling.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Primitives.Extensions;
using PriraTor.Core.Import;
using PriraTor.Windows.WinForms.Extensions;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    partial class Route_Form : IRouteEditorPresenter
    {
        /// <summary>
        /// Checks the licence flags in a fixed priority order (OCR, Folder, BCR, KFI, Forms
        /// Recognition) and returns the first licensed mode. For example, a licence covering only
        /// BCR and KFI yields BCR. If nothing is licensed it logs a warning and still returns OCR,
        /// so callers always get a value and never an exception.
        /// </summary>
        private RoutingModes GetLicencedRouteTypeAlternative()
        {
            if (_appContext.License.LicensedForOcrRouting)
            {
                _logger.LogInformation("Using alternative route type OCR");
                return RoutingModes.OCR;
            }
            if (_appContext.License.LicensedForFolderRouting)
            {
                _logger.LogInformation("Using alternative route type Folder");
                return RoutingModes.File;
            }
            if (_appContext.License.LicensedForBcrRouting)
            {
                _logger.LogInformation("Using alternative route type BCR");
                return RoutingModes.BCR;
            }
            if (_appContext.License.LicensedForKfiRouting)
            {
                _logger.LogInformation("Using alternative route type KFI");
                return RoutingModes.KFI;
            }
            if (_appContext.License.LicensedForFormsRecognition)
            {
                _logger.LogInformation("Using alternative route type Forms Recognition");
                return RoutingModes.FormsRecognition;
            }
            _logger.LogWarning("Failed to find licensed route type alternative");
            return RoutingModes.OCR;
        }

        private RoutingModes SelectedRouteMode
        {
            // Falls back to File when the combo has nothing selected. The unboxing cast expects
            // the combo's values to be boxed RoutingModes.
            get => (RoutingModes)(RoutingMode_ComboBox.SelectedValue ?? RoutingModes.File);
            set => RoutingMode_ComboBox.SelectedValue = value;
        }

        public bool BatchIsProcessing { get; set; }
        #region Load and Save Settings
        /// <summary>
        /// Works out which routing mode to display, then fills the mode tab. The licence checks run
        /// in sequence on the same variable, so a replacement chosen by an earlier check is
        /// re-checked by every later one. With no licences at all, File becomes OCR, the OCR check
        /// replaces it with OCR again, and OCR is what gets shown. Only the displayed mode is
        /// adjusted; CurrentRoute.RoutingType is left unchanged here.
        /// </summary>
        private bool LoadModeSettings()
        {
            var success = false;
            try
            {
                var selected_route_mode = CurrentRoute.RoutingType;

                if (!_appContext.License.LicensedForFolderRouting && selected_route_mode == RoutingModes.File)
                {
                    _logger.LogWarning("Not licenced for Folder Conversion routing mode");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForOcrRouting && selected_route_mode == RoutingModes.OCR)
                {
                    _logger.LogWarning("Not licenced for OCR routing mode");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForBcrRouting && selected_route_mode == RoutingModes.BCR)
                {
                    _logger.LogWarning("Not licenced for BCR routing mode");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForKfiRouting && selected_route_mode == RoutingModes.KFI)
                {
                    _logger.LogWarning("Not licenced for KFI routing mode");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }
                if (!_appContext.License.LicensedForFormsRecognition && selected_route_mode == RoutingModes.FormsRecognition)
                {
                    _logger.LogWarning("Not licenced for Forms Recognition routing mode");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }
                // Fax is replaced whatever the licence says.
                if (selected_route_mode == RoutingModes.Fax)
                {
                    _logger.LogWarning("Fax routing mode is not supported");
                    selected_route_mode = GetLicencedRouteTypeAlternative();
                }

                Enabled_CheckBox.Checked = CurrentRoute.Enabled;

                // Shows the adjusted mode, which can differ from the mode stored on the route.
                RoutingMode_ComboBox.SelectedValue = selected_route_mode;

                MatchedRule_ComboBox.SafeComboBoxTextSelect(CurrentRoute.FormsRecognitionMatchedRule);
                KFI_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Kfi.Name);
                // Runs after KFI_ComboBox has been set and before the KFI upload combo is set.
                UpdateKfiCascadedUploadTextBox();
                // The KFI upload combo and the general upload combo below are both driven by the
                // same Upload.Name.
                KfiUpload_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Upload.Name);
                HaltOnError_CheckBox.Checked = CurrentRoute.HaltOnError;
                ForceTifOnly_CheckBox.Checked = CurrentRoute.ForceTIFOnly;
                MaintainDate_CheckBox.Checked = CurrentRoute.MaintainCreatedDate;
                OverrideKfiFieldProcessing_CheckBox.Checked = CurrentRoute.OverrideKfiFieldProcessing;
                Upload_ComboBox.SafeComboBoxTextSelect(CurrentRoute.Upload.Name);

                // Clearing first stops rows from piling up when settings are loaded more than
                // once. Each row pairs a fixed label with the rule name the route uses for that
                // PDF condition.
                PdfRoutingActions_DataGridView.Rows.Clear();
                PdfRoutingActions_DataGridView.Rows.Add("Use Rule When Requires OCR", CurrentRoute.PdfRouteActions.RuleWhenRequiresOcr);
                PdfRoutingActions_DataGridView.Rows.Add("Use Rule When Already Has Text", CurrentRoute.PdfRouteActions.RuleWhenAlreadyHasText);
                PdfRoutingActions_DataGridView.Rows.Add("Use Rule When Password Protected", CurrentRoute.PdfRouteActions.RuleWhenPasswordProtected);
                PdfRoutingActions_DataGridView.Rows.Add("Use Rule When Has Error", CurrentRoute.PdfRouteActions.RuleWhenHasError);

                // Runs last, so control enabling is based on the values just loaded.
                EnableModeTabControls();
                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Fills the OCR tab. It returns false, after logging, if any control rejects a value.
        /// </summary>
        private bool LoadOcrSettings()
        {
            var success = false;
            try
            {
                ExtractPdfText_CheckBox.Checked = CurrentRoute.ExtractPdfText == ExtractPdfTextModes.ExtractPdfTextIfUsable;
                // Stored values are clamped before they reach the up-down controls, so a stored
                // 150 shows as 100 and a stored -5 shows as 0.
                OCRConfidenceThreshold_UpDown.Value = CurrentRoute.OcrConfidenceThreshold.Clamp(0, 100);
                DiscardQuestionableWords_CheckBox.Checked = CurrentRoute.DiscardQuestionableWords;
                QuestionablePagePercentage_UpDown.Value = CurrentRoute.QuestionablePagePercentage.Clamp(0, 100);
                // The percentage control is editable only while discarding questionable pages is
                // on.
                QuestionablePagePercentage_UpDown.Enabled = CurrentRoute.DiscardQuestionablePages;
                DiscardQuestionablePages_CheckBox.Checked = CurrentRoute.DiscardQuestionablePages;

                // Languages are stored as one semicolon-separated string, for example "eng;deu"
                // becomes two entries. A null value is treated as an empty string before it is
                // split, and the list is then passed through OcrLanguagesOrDefault.
                var selected_ocr_languages = PriraTor.Core.Recognition.Text.OcrLanguageNames.OcrLanguagesOrDefault(
                    (CurrentRoute.OcrLanguage ?? string.Empty).Split(';')).ToArray();

                // Existing checks are cleared so only this route's languages end up checked. The
                // list then scrolls to the first checked entry.
                OcrLanguages_ListView.ClearCheckedItems();
                OcrLanguages_ListView.CheckItems(selected_ocr_languages);
                OcrLanguages_ListView.ShowFirstCheckedItem();

                UseImageCleanupForOcr_CheckBox.Checked = CurrentRoute.UseImageCleanupForOcr;

                // The cleanup option is hidden when the legacy OCR engine is in use, but its value
                // is still loaded above.
                UseImageCleanupForOcr_CheckBox.Visible = !_appContext.Startup.UseLegacyOcrEngine;

                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Fills the import tab and rebuilds the import navbar: a fixed Move Large Documents item,
        /// then an Import Sources collection with one checkbox item per connector profile.
        /// </summary>
        private bool LoadImportSettings()
        {
            var success = false;
            try
            {
                // The stored source path goes through _routeDefaultValues to be expanded, with a
                // default used where that helper supplies one.
                ImportPath_TextBox.Text = _routeDefaultValues.ExpandSourcePathOrDefault(CurrentRoute.SourcePath);
                InputSource_ComboBox.Text = InputSourceToString(CurrentRoute.InputSource);
                IndexDelimiter_TextBox.Text = CurrentRoute.ImportFileTextDelimiter;

                // Exactly one radio ends up checked. A depth of 0 means none and 1 means first
                // level only; any other value, such as 5 or -1, selects All.
                IncludeSubfoldersNone_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth == 0;
                IncludeSubfoldersFirstLevel_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth == 1;
                IncludeSubfoldersAll_RadioButton.Checked = CurrentRoute.MaximumFolderImportDepth != 0 && CurrentRoute.MaximumFolderImportDepth != 1;

                RemoveEmptySubfolders_CheckBox.Checked = CurrentRoute.RemoveSubDirs;

                PollingInterval_TextBox.Text = CurrentRoute.PollingInterval.ToString();
                ImportFileCacheLimit_NumericUpDown.Value = CurrentRoute.ImportFolderFileCacheLimit;

                // Both sort combos pass the logger and the Alphabetical name as extra arguments.
                // The folder sort mode is converted with the same FileSortModes converter.
                FileSortMode_ComboBox.SafeComboBoxTextSelect(
                    FileSortModesConverter.ConvertToName(CurrentRoute.ImportFolderFileSortMode),
                    _logger,
                    FileSortModesConverter.ConvertToName(FileSortModes.Alphabetical));

                FolderSortMode_ComboBox.SafeComboBoxTextSelect(
                    FileSortModesConverter.ConvertToName(CurrentRoute.ImportFolderFolderSortMode),
                    _logger,
                    FileSortModesConverter.ConvertToName(FileSortModes.Alphabetical));

                // The navbar is cleared because this method rebuilds every item each time it runs.
                ImportSettings_VerticalNavbar.Clear();
                ImportSettings_VerticalNavbar.Items.Add("MoveLargeDocuments", "Move Large Documents");
                MoveLargeFiles_CheckBox.Checked = CurrentRoute.LargeDocumentHandling.MoveLargeFiles;
                MaxFileSize_TextBox.Text = CurrentRoute.LargeDocumentHandling.MoveFilesLargerThanSizeInKB.ToString();
                MoveLargeFilesTo_TextBox.Text = CurrentRoute.LargeDocumentHandling.MoveLargeFilesTo!;
                MoveHighPageCount_CheckBox.Checked = CurrentRoute.LargeDocumentHandling.MoveBatchesWithHighPageCount;
                MaxPageCount_TextBox.Text = CurrentRoute.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan.ToString();
                // The target enum is mapped to its display text through
                // _largeFileTargetNamingMapper, and the temporary-folder name is passed as the
                // alternative text.
                MoveLargeFilesTarget_ComboBox.SafeComboBoxTextSelect(_largeFileTargetNamingMapper[CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget], _logger, _largeFileTargetNamingMapper[MoveLargeFilesTarget.MoveToTemporaryFolder]);
                MoveLargeFilesTargetRule_ComboBox.SafeComboBoxTextSelect(CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule);

                // Called after all the large-document values are set, so enabling follows the
                // loaded checkboxes.
                RefreshLargeDocumentHandlingEnabledState();

                // Import Sources

                _importFolderSources = ImportSettings_VerticalNavbar.Items.AddCollectionItem("ImportSources", "Import Sources", null);

                // Each presenter gets profile.DeepClone() rather than the route's own profile
                // object. The presenter becomes the item's data object, which is how
                // OnImportConnectorProfileNameChanged finds the item again later.
                foreach (var profile in CurrentRoute.ImportFolderConnectorProfiles)
                {
                    var presenter = new ImportConnectorProfilePresenter(_appContext, this, profile.DeepClone(), _logger);
                    presenter.NameChanged += OnImportConnectorProfileNameChanged;
                    _importFolderSources.Items.AddCheckBoxItem(string.Empty, profile.Name ?? string.Empty, profile.Enabled, presenter);
                }
                // The sources group is expanded and selected, so it is what the tab shows first.
                _importFolderSources.Expand();

                ImportSettings_VerticalNavbar.SelectedItem = _importFolderSources;

                // Redaction profiles can be opened only with a compliance-search licence.
                ImportRedactProfiles_Button.Enabled = _appContext.License.LicensedForComplianceSearch;

                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Finds the import source item whose data object is the presenter that raised the event
        /// and copies the new name into its caption. If the sender is another type, or no item
        /// matches, nothing changes.
        /// </summary>
        private void OnImportConnectorProfileNameChanged(object? sender, ImportConnectorProfilePresenter.NameChangedEventArgs event_args)
        {
            if (sender is ImportConnectorProfilePresenter presenter)
            {
                var item = _importFolderSources
                    .Items
                    .FirstOrDefault(i => i.DataObject == presenter);
                if (item != null)
                {
                    item.Text = event_args.Name;
                }
            }
        }

        /// <summary>
        /// Fills both enhancement property grids. Input enhancements come only from the first entry
        /// in EnhancementProfiles. If that list is empty, First() throws, the exception is logged
        /// and the method returns false.
        /// </summary>
        private bool LoadEnhancementSettings()
        {
            try
            {
                var enhancements = CurrentRoute.EnhancementProfiles.First();
                // The enum's integer value indexes the options array, so a value outside the array
                // throws and is caught below.
                InputEnhancements_PropertyGrid["ReorderPages"].Value = ApplicationConstants.PAGE_ORDER_OPTIONS[(int)enhancements.PageOrder];
                InputEnhancements_PropertyGrid["CropBorder"].Checked = enhancements.CropBorder;
                InputEnhancements_PropertyGrid["CropPixels"].Value = enhancements.CropBorderPixels.ToString();
                InputEnhancements_PropertyGrid["AutoCropBorderMinimumFillPercent"].Value = enhancements.AutoCropBorderMinimumFillPercent.ToString();
                InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked = enhancements.EraseBorder;
                InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Value = enhancements.EraseBorderPixels.ToString();
                InputEnhancements_PropertyGrid[ADJUST_BRIGHTNESS_ID].Value = enhancements.AdjustBrightness.ToString();
                InputEnhancements_PropertyGrid["DeskewType"].Value = DeskewTypeToName(enhancements.DeskewType);
                InputEnhancements_PropertyGrid[BINARISE_ID].Value = _binariseValueNamingMapper[enhancements.BinariseImage];
                InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Value = enhancements.AutoBinariseThreshold.ToString();
                InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked = enhancements.Despeckle1;
                InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked = enhancements.Despeckle3;
                InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Checked = enhancements.DespeckleBitonalImagesOnly;
                InputEnhancements_PropertyGrid[NEGATE_ID].Checked = enhancements.Negate;
                InputEnhancements_PropertyGrid[MIRROR_ID].Checked = enhancements.Mirror;
                InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Checked = enhancements.RemoveExtraSeparators;

                InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked = enhancements.Resize;
                // Kept in a field so later resize edits can start from these settings; the grid
                // shows only their formatted text.
                _currentResizeSettings = enhancements.CurrentResizeSettings();
                InputEnhancements_PropertyGrid[RESIZE_OPTIONS_ID].Value = new ResizeSettingsStringFormatter(_currentResizeSettings).Format();

                InputEnhancements_PropertyGrid[ROTATE_ID].Value = RotationMethodStringFromValue(enhancements.RotationMethod);
                InputEnhancements_PropertyGrid["UseAutoRotateEnhanced"].Checked = enhancements.UseAutoRotateEnhanced;
                InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value = PagesRangeName(enhancements.RotatePagesRange);
                InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Value = enhancements.RotateFirstPageCount.ToString();

                InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked = enhancements.DeleteBlankPages;
                InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Checked = enhancements.ImproveBlankColouredPageDeletion;
                InputEnhancements_PropertyGrid["PercentWhiteFill"].Value = enhancements.BlankPageWhitePercent.ToString();
                InputEnhancements_PropertyGrid["HorizontalSearchArea"].Value = enhancements.BlankPageHorizontalAreaPercent.ToString();
                InputEnhancements_PropertyGrid["VerticalSearchArea"].Value = enhancements.BlankPageVerticalAreaPercent.ToString();

                InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked = enhancements.SplitImage;
                // Null split lists are replaced with empty lists, so the formatter and any later
                // edits always have a list to work with.
                _rowSplits = enhancements.RowSplits ?? new List<decimal>();
                _columnSplits = enhancements.ColumnSplits ?? new List<decimal>();
                InputEnhancements_PropertyGrid[SPLIT_OPTIONS_ID].Value = new SplitSettingsStringFormatter(_columnSplits, _rowSplits).Format();

                // Output settings come from route-level properties, not from the enhancement
                // profile.
                OutputEnhancements_PropertyGrid["DiscardPageType"].Value = _discardPagesTypeMapper[CurrentRoute.DiscardPagesOptions.DiscardType];
                OutputEnhancements_PropertyGrid["PagesToDiscard"].Value = CurrentRoute.DiscardPagesOptions.PagesToDiscard.ToString();
                // The page count can be edited only when a discard type other than None is
                // selected.
                OutputEnhancements_PropertyGrid["PagesToDiscard"].Enabled = CurrentRoute.DiscardPagesOptions.DiscardType != DiscardPagesType.None;

                OutputEnhancements_PropertyGrid["HorizontalResolution"].Value = CurrentRoute.OutputDensityH.ToString();
                OutputEnhancements_PropertyGrid["VerticalResolution"].Value = CurrentRoute.OutputDensityV.ToString();
                OutputEnhancements_PropertyGrid["JpegLuminanceFactor"].Value = CurrentRoute.JpegLuminance.ToString();
                OutputEnhancements_PropertyGrid["JpegChrominanceFactor"].Value = CurrentRoute.JpegChrominance.ToString();
                OutputEnhancements_PropertyGrid["UseUncompressedColourPages"].Checked = CurrentRoute.UseUncompressedColourPages;
                OutputEnhancements_PropertyGrid["JpegQuality"].Value = CurrentRoute.PdfJpegQuality.ToString();

                // Runs after every grid value is set, so enabling follows the loaded values.
                EnableEnhancementTabControls();

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Fills the profiling tab. Each radio is set from an equality test, so a SeparatorType
        /// that matches none of the four values leaves every radio unchecked.
        /// </summary>
        private bool LoadProfilingSettings()
        {
            try
            {
                DetectionFixedPageCount_RadioButton.Checked = CurrentRoute.SeparatorType == SeparatorTypes.SeparateFixedPageCounts;
                DetectionSeparatorPages_RadioButton.Checked = CurrentRoute.SeparatorType == SeparatorTypes.SeperatorPages;
                DetectionBarcode_RadioButton.Checked = CurrentRoute.SeparatorType == SeparatorTypes.Barcode;
                DetectionNone_RadioButton.Checked = CurrentRoute.SeparatorType == SeparatorTypes.None;
                // The stored value is divided by 100 before display, so a stored 9500 shows as 95.
                SeparatorWhitePercent_NumericUpDown.Value = (decimal)(CurrentRoute.SeparatorPageWhitePercent / 100);
                SeparatorPageSearchPercent_NumericUpDown.Value = CurrentRoute.SeparatorPageSearchArea;
                FixedPageCount_TextBox.Text = CurrentRoute.FixedPageCount.ToString();

                // Runs after the radios and values are set, so enabling follows the loaded
                // separator type.
                EnableProfilingTabControls();

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Maps a page range to its display text for the rotate range grid row. It is the inverse
        /// of PagesRangeFromName, so both switches must list the same three pairs. An unknown value
        /// throws an ArgumentException that gives both its name and its integer value.
        /// </summary>
        private string PagesRangeName(EnhancePagesRanges range)
        {
            return range switch
            {
                EnhancePagesRanges.AllPages => ROTATE_ALL_PAGES,
                EnhancePagesRanges.FirstPages => ROTATE_FIRST_PAGES,
                EnhancePagesRanges.FollowingPages => ROTATE_FOLLOWING_PAGES,
                _ => throw new ArgumentException($@"Unknown {nameof(EnhancePagesRanges)} value of {range} ({(int)range} as int)", nameof(range))
            };
        }

        /// <summary>
        /// Turns rotate range display text back into the enum by exact string match against the
        /// same three constants. Any other text, including a difference in case, throws an
        /// ArgumentException.
        /// </summary>
        private EnhancePagesRanges PagesRangeFromName(string name)
        {
            return name switch {
                ROTATE_ALL_PAGES => EnhancePagesRanges.AllPages,
                ROTATE_FIRST_PAGES => EnhancePagesRanges.FirstPages,
                ROTATE_FOLLOWING_PAGES => EnhancePagesRanges.FollowingPages,
                _ => throw new ArgumentException($@"Unknown {nameof(EnhancePagesRanges)} name of '{name}' does not match any known value", nameof(name))
            };
        }

        /// <summary>
        /// Fills the rule name list and picks CurrentRuleName, ignoring case, with DEFAULT_RULE
        /// passed as the alternative. LoadRuleSettings catches its own exceptions, so only a
        /// failure while filling or selecting makes this method return false.
        /// </summary>
        private bool LoadRulesSettings()
        {
            var success = true;
            try
            {
                _logger.LogDebug("Filling RuleNames_ComboBox");

                RuleNames_ComboBox.FillComboBox(CurrentRoute.RoutingRules.Names(), true, false);
                RuleNames_ComboBox.SafeComboBoxTextSelect_Deprecated(CurrentRoute.CurrentRuleName, ApplicationConstants.DEFAULT_RULE, comparison: StringComparison.CurrentCultureIgnoreCase);

                // trigger load of first item - initial value of combobox pre event subscription,
                // so selected index changed event delegate does not trigger on first individual item
                LoadRuleSettings(RuleNames_ComboBox.Text);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Rebuilds the rules navbar and keyword lists for one rule. The fixed Output Settings and
        /// Rule Keywords items come first, then an Output Destinations collection holding fixed
        /// folder and email items followed by one item per output connector profile.
        /// UpdateKeywordControls and EnableRulesTabControls run in the finally block, so they run
        /// even when loading fails partway.
        /// </summary>
        private void LoadRuleSettings(string rule_name)
        {
            try
            {
                _logger.LogInformation($"Loading Rule '{rule_name}'");
                RuleSettings_VerticalNavbar.Clear();
                RuleSettings_VerticalNavbar.Items.Add(RULE_OUTPUT_SETTINGS_ID, "Output Settings");
                RuleSettings_VerticalNavbar.Items.Add(RULE_KEYWORDS_SETTINGS_ID, "Rule Keywords");
                _outputDestinationsItem = RuleSettings_VerticalNavbar.Items.AddCollectionItem(RULE_OUTPUT_DESTINATIONS_SETTINGS_ID, "Output Destinations");

                var rule = CurrentRoute.RoutingRules.ItemByName(rule_name);

                // OutputOption index 0 drives the folder item and index 1 the email item.
                // ElementAtOrDefault gives false when the list is shorter, so a missing entry
                // leaves the item unchecked instead of throwing.
                _outputToFolderItem = _outputDestinationsItem.Items.AddCheckBoxItem(RULE_FOLDER_SETTINGS_ID, RULE_FOLDER_SETTINGS_ID, rule.OutputOption.ElementAtOrDefault(index: 0));
                // The built-in folder and email destinations cannot be moved or removed, unlike
                // the profile items added below.
                _outputToFolderItem.CanMove = false;
                _outputToFolderItem.CanRemove = false;

                _outputToEmailItem = _outputDestinationsItem.Items.AddCheckBoxItem(RULE_EMAIL_SETTINGS_ID, RULE_EMAIL_SETTINGS_ID, rule.OutputOption.ElementAtOrDefault(index: 1));
                _outputToEmailItem.CanMove = false;
                _outputToEmailItem.CanRemove = false;

                foreach (var profile in rule.OutputConnectorProfiles)
                {
                    // Unlike import sources, each output presenter receives the rule's profile
                    // object itself. It is stored as the item's data object for the name-change
                    // lookup.
                    var presenter = new OutputConnectorProfilePresenter(_appContext, this, profile, _logger);
                    presenter.NameChanged += OnOutputConnectorProfileNameChanged;
                    _outputDestinationsItem.Items.AddCheckBoxItem(string.Empty, profile.Name ?? string.Empty, profile.Enabled, presenter);
                }
                _outputDestinationsItem.Expand();


                // Set only after the navbar is built, so an exception earlier in this method
                // leaves the previous CurrentRuleName in place.
                CurrentRoute.CurrentRuleName = rule_name;
                DisableRule_CheckBox.Checked = rule.DisableRule;

                _logger.LogDebug("Filling KeywordMatch_ListBox");
                // Null keyword lists become empty lists and are sorted naturally, ignoring case,
                // before they fill the list box.
                var includes = (rule.IncludeKeyWords ?? new List<string>()).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                KeywordMatch_ListBox.Fill(includes, true, false);
                // The keyword entry boxes are cleared so text typed for the previous rule does not
                // carry over.
                IncludeKeyword_TextBox.Text = string.Empty;
                KeywordMatchThreshold_TextBox.Text = rule.IncludeMinMatch.ToString();

                _logger.LogDebug("Filling KeywordExclusion_ListBox");
                var excludes = (rule.ExcludeKeyWords ?? new List<string>()).NaturalSort(StringComparison.CurrentCultureIgnoreCase);
                KeywordExclusion_ListBox.Fill(excludes, true, false);
                ExcludeKeyword_TextBox.Text = string.Empty;
                KeywordExclusionThreshold_TextBox.Text = rule.ExcludeMinMatch.ToString();

                // The grid is cleared, then the Output Settings item is selected and loaded
                // explicitly, so the grid shows this rule's values.
                RuleOutputOptions_PropertyGrid.Clear();
                RuleSettings_VerticalNavbar.SelectedItem = RuleSettings_VerticalNavbar.Items[RULE_OUTPUT_SETTINGS_ID];
                LoadRuleSettingsItem(RuleSettings_VerticalNavbar.Items[RULE_OUTPUT_SETTINGS_ID]);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex);
            }
            finally
            {
                UpdateKeywordControls();
                EnableRulesTabControls();
            }
        }


        /// <summary>
        /// Same lookup as the import handler, but over the output destinations collection: the item
        /// whose data object is the sending presenter gets the new name as its caption. Any other
        /// sender, or no match, is ignored.
        /// </summary>
        private void OnOutputConnectorProfileNameChanged(object? sender, OutputConnectorProfilePresenter.NameChangedEventArgs event_args)
        {
            if (sender is OutputConnectorProfilePresenter presenter)
            {
                var item = _outputDestinationsItem
                    .Items
                    .FirstOrDefault(i => i.DataObject == presenter);
                if (item != null)
                {
                    item.Text = event_args.Name;
                }
            }
        }


        #endregion
    }
}
