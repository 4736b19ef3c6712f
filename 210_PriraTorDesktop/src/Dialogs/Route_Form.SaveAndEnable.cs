/*
 * Copies the route editor dialog's control values into the current route configuration, with one
 * save method per settings tab, and keeps the dialog's enabled, visible and labelled state in step
 * with the user's choices. Each save method writes fields of CurrentRoute, and the cascading save
 * also writes the application-wide primary service route. Each reports success as a bool, logging
 * any exception and returning false. The rules and logging saves share
 * SaveExceptionRuleMappingsToRoute, and the rules save in full routing mode removes rules and
 * reloads the rules tab with the _isLoading flag raised. Mapping helpers translate between
 * combo-box text or radio buttons and the enum or int values stored on the route, while the UI
 * update methods use license flags and the selected route mode to decide what the user can edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Models.Extensions;
using PriraTor.Core.IO;
using PriraTor.Core.License.Extensions;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Dialogs.Models.Extensions;
using PriraTor.Desktop.Policies;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Routing.UI.Wpf.Routing.Models.Extensions;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Extensions.Strings;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

using static PriraTor.Desktop.Common.FormUtil;
using static PriraTor.Windows.WinForms.Extensions.ListBoxExtensions;

using Path = System.IO.Path;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter
    {
        #region Save Settings

        /// <summary>
        /// Writes the import tab into CurrentRoute and rebuilds its import connector profiles from
        /// the navigation list. It returns false when a strict parse throws or a connector
        /// presenter reports a failed save. Nothing is rolled back, so assignments made before the
        /// failure stay on the route.
        /// </summary>
        private bool SaveImportSettings()
        {
            try
            {
                // int.Parse below throws on an empty string, so a blank polling interval is turned
                // into "0" first.
                SetTextBoxIfBlank(PollingInterval_TextBox, "0");

                // Import
                CurrentRoute.SetSourcePathOrEmptyIfDefault(_appContext, ImportPath_TextBox.Text);
                CurrentRoute.InputSource = StringToSourceType(InputSource_ComboBox.Text);
                CurrentRoute.ImportFileTextDelimiter = IndexDelimiter_TextBox.Text;
                // Depth comes from the subfolder radio buttons: 0 for none, 1 for the first level,
                // -1 for all.
                CurrentRoute.MaximumFolderImportDepth = GetSelectedImportFolderDepthOption();
                CurrentRoute.RemoveSubDirs = RemoveEmptySubfolders_CheckBox.Checked;
                // Non-numeric text other than blank still throws here and ends in the catch, so
                // the whole import save reports false.
                CurrentRoute.PollingInterval = int.Parse(PollingInterval_TextBox.Text);
                CurrentRoute.ImportFolderFileCacheLimit = (int)ImportFileCacheLimit_NumericUpDown.Value;
                CurrentRoute.ImportFolderFileSortMode = FileSortModesConverter.ConvertFromName(FileSortMode_ComboBox.Text);
                CurrentRoute.ImportFolderFolderSortMode = FileSortModesConverter.ConvertFromName(FolderSortMode_ComboBox.Text);
                CurrentRoute.LargeDocumentHandling.MoveLargeFiles = MoveLargeFiles_CheckBox.Checked;
                // Non-numeric size or page-count text falls back to 0 instead of failing the save,
                // unlike the polling interval above.
                CurrentRoute.LargeDocumentHandling.MoveFilesLargerThanSizeInKB = ToInt32(MaxFileSize_TextBox.Text, 0);
                CurrentRoute.LargeDocumentHandling.MoveBatchesWithHighPageCount = MoveHighPageCount_CheckBox.Checked;
                CurrentRoute.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan = ToInt32(MaxPageCount_TextBox.Text, 0);
                CurrentRoute.LargeDocumentHandling.MoveLargeFilesTo = new PathSetting(MoveLargeFilesTo_TextBox.Text);
                CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget = _largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text];
                // The rule name is copied when the target is a rule, and also whenever a rule name
                // was already stored. Once it is set, it keeps following the rule combo even after
                // the target changes to something else. SaveExceptionRuleMappingsToRoute repeats
                // this same logic.
                if (CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget == MoveLargeFilesTarget.Rule ||
                    !string.IsNullOrEmpty(CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule))
                {
                    CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule = MoveLargeFilesTargetRule_ComboBox.Text;
                }

                // Import connectors
                CurrentRoute.ImportFolderConnectorProfiles.Clear();
                // The stored list is cleared above and refilled in list order, so the saved
                // profiles mirror the navigation items, and each item's check state becomes the
                // profile's Enabled flag. A failed presenter save returns at once, leaving only
                // the profiles before it in the list.
                foreach (NavbarItem destination in _importFolderSources.Items)
                {
                    // The cast expects every item's DataObject to be an import connector
                    // presenter; any other object throws InvalidCastException and lands in the
                    // catch.
                    var save_response = ((ImportConnectorProfilePresenter)destination.DataObject).Save();
                    if (save_response.success)
                    {
                        save_response.profile.Enabled = destination.Checked;
                        CurrentRoute.ImportFolderConnectorProfiles.Add(save_response.profile);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every save method logs the exception and converts it to false, so the caller
                // decides whether to stop saving.
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the input enhancements grid into the route's first enhancement profile and the
        /// output enhancements grid into route-level fields. Fields use three parse styles: strict
        /// int.Parse, where blank or bad text fails the whole save; TryParse with a fallback; and
        /// TryParse with clamping.
        /// </summary>
        private bool SaveEnhancementSettings()
        {
            try
            {
                // First() throws when the route has no enhancement profiles, which becomes a false
                // result; only this first profile is edited.
                var default_profile = CurrentRoute.EnhancementProfiles.First();
                // The defaults object supplies fallbacks for unparseable entries below. The
                // page-order text just after is matched, ignoring case, against
                // PAGE_ORDER_OPTIONS, and FindIndex's -1 for no match is raised to 0 by Math.Max,
                // so unknown text maps to enum value 0.
                var defaults = new EnhanceProfileConfiguration();

                // Enhancements
                default_profile.PageOrder = (PageOrderTypes)Math.Max(
                    0,
                    Array.FindIndex(ApplicationConstants.PAGE_ORDER_OPTIONS, v => string.Equals(v, InputEnhancements_PropertyGrid["ReorderPages"].Value, StringComparison.CurrentCultureIgnoreCase)));
                default_profile.BinariseImage = _binariseValueNamingMapper[InputEnhancements_PropertyGrid[BINARISE_ID].Value];
                // The threshold is clamped to 0..100000, so "250000" is stored as 100000. Text
                // that isn't an integer takes the value from a fresh EnhanceProfileConfiguration,
                // not the previously saved value.
                default_profile.AutoBinariseThreshold = int.TryParse(InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Value, out var auto_binarise_threshold)
                    ? auto_binarise_threshold.Clamp(0, 100000)
                    : defaults.AutoBinariseThreshold;
                default_profile.CropBorder = InputEnhancements_PropertyGrid["CropBorder"].Checked;
                // Strict parse: a blank or non-numeric crop pixel count throws and the method
                // returns false.
                default_profile.CropBorderPixels = int.Parse(InputEnhancements_PropertyGrid["CropPixels"].Value);
                // The fallback 70.0 is used when the text isn't a decimal; no range is applied to
                // the parsed value.
                default_profile.AutoCropBorderMinimumFillPercent = ToDecimal(InputEnhancements_PropertyGrid["AutoCropBorderMinimumFillPercent"].Value, 70.0M);
                default_profile.EraseBorder = InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked;
                default_profile.EraseBorderPixels = int.TryParse(InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Value, out var erase_border_pixels)
                    ? erase_border_pixels
                    : defaults.EraseBorderPixels;
                // Brightness is clamped to -100..100, so "150" becomes 100 and "-250" becomes
                // -100.
                default_profile.AdjustBrightness = int.TryParse(InputEnhancements_PropertyGrid[ADJUST_BRIGHTNESS_ID].Value, out var adjust_brightness) ? adjust_brightness.Clamp(-100, 100) : defaults.AdjustBrightness;
                default_profile.DeskewType = DeskewTypeFromName(InputEnhancements_PropertyGrid["DeskewType"].Value);
                default_profile.Despeckle1 = InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked;
                default_profile.Despeckle3 = InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked;
                default_profile.DespeckleBitonalImagesOnly = InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Checked;
                default_profile.Negate = InputEnhancements_PropertyGrid[NEGATE_ID].Checked;
                default_profile.Mirror = InputEnhancements_PropertyGrid[MIRROR_ID].Checked;
                default_profile.RemoveExtraSeparators = InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Checked;

                // The grid text is mapped through RotationMethodValueFromString, so text that
                // isn't one of the rotate labels is saved as None.
                default_profile.RotationMethod = RotationMethodValueFromString(InputEnhancements_PropertyGrid[ROTATE_ID].Value);
                default_profile.UseAutoRotateEnhanced = InputEnhancements_PropertyGrid["UseAutoRotateEnhanced"].Checked;
                default_profile.RotatePagesRange = PagesRangeFromName(InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value);
                // Unparseable text gives 1, and negative numbers are raised to 0, so "-3" stores
                // 0.
                default_profile.RotateFirstPageCount = Math.Max(0, ToInt32(InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Value, 1));

                default_profile.DeleteBlankPages = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
                default_profile.ImproveBlankColouredPageDeletion = InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Checked;
                // Blank-page thresholds fall back to 99.90, 97.0 and 97.0 percent when the text is
                // not a decimal.
                default_profile.BlankPageWhitePercent = ToDecimal(InputEnhancements_PropertyGrid["PercentWhiteFill"].Value, 99.90m);
                default_profile.BlankPageHorizontalAreaPercent = ToDecimal(InputEnhancements_PropertyGrid["HorizontalSearchArea"].Value, 97.0m);
                default_profile.BlankPageVerticalAreaPercent = ToDecimal(InputEnhancements_PropertyGrid["VerticalSearchArea"].Value, 97.0m);

                default_profile.Resize = InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked;
                // The resize details come from the _currentResizeSettings field rather than the
                // grid; only the on/off flag is read from the grid. That field must therefore be
                // current before saving.
                default_profile.ResizeImageMode = _currentResizeSettings.ResizeMode;
                default_profile.ResizeImagePaperSize = _currentResizeSettings.PaperSize;
                default_profile.ResizeImageLockRatio = _currentResizeSettings.ResizeLockRatio;
                default_profile.ResizeImageWidth = _currentResizeSettings.ResizeWidth;
                default_profile.ResizeImageHeight = _currentResizeSettings.ResizeHeight;
                default_profile.RescaleDPI = _currentResizeSettings.RescaleDpi;
                default_profile.RescaleDPIHorizontal = _currentResizeSettings.RescaleDpiHorizontal;
                default_profile.RescaleDPIVertical = _currentResizeSettings.RescaleDpiVertical;
                default_profile.SplitImage = InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked;
                // Split counts likewise come from the _rowSplits and _columnSplits fields, not
                // from the grid.
                default_profile.RowSplits = _rowSplits;
                default_profile.ColumnSplits = _columnSplits;

                // Discard, resolution and JPEG quality values use strict parsing. A blank entry in
                // the output grid therefore fails the save after the input profile has already
                // been updated.
                CurrentRoute.DiscardPagesOptions.DiscardType = _discardPagesTypeMapper[OutputEnhancements_PropertyGrid["DiscardPageType"].Value];
                CurrentRoute.DiscardPagesOptions.PagesToDiscard = int.Parse(OutputEnhancements_PropertyGrid["PagesToDiscard"].Value);
                CurrentRoute.OutputDensityH = int.Parse(OutputEnhancements_PropertyGrid["HorizontalResolution"].Value);
                CurrentRoute.OutputDensityV = int.Parse(OutputEnhancements_PropertyGrid["VerticalResolution"].Value);
                // Luminance and chrominance factors fall back to 10 on bad text and are capped at
                // 255, so "300" stores 255 and "x" stores 10.
                CurrentRoute.JpegLuminance = Math.Min(ToInt32(OutputEnhancements_PropertyGrid["JpegLuminanceFactor"].Value, 10), 255);
                CurrentRoute.JpegChrominance = Math.Min(ToInt32(OutputEnhancements_PropertyGrid["JpegChrominanceFactor"].Value, 10), 255);
                CurrentRoute.UseUncompressedColourPages = OutputEnhancements_PropertyGrid["UseUncompressedColourPages"].Checked;
                CurrentRoute.PdfJpegQuality = int.Parse(OutputEnhancements_PropertyGrid["JpegQuality"].Value);
                
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the profiling tab: page detection method, separator page thresholds and fixed
        /// page count.
        /// </summary>
        private bool SaveProfilingSettings()
        {
            try
            {
                // A blank fixed page count becomes "1" so int.Parse below succeeds. The separator
                // type comes from the first checked detection radio button.
                SetTextBoxIfBlank(FixedPageCount_TextBox, "1");

                // Profiling
                CurrentRoute.SeparatorType = GetSelectedSeparatorMethodOption();
                // The white percentage is scaled by 100 and truncated to an int, so 99.95 stores
                // 9995 and 99.957 also stores 9995. The search area is kept as the raw decimal.
                CurrentRoute.SeparatorPageWhitePercent = (int)(SeparatorWhitePercent_NumericUpDown.Value * 100);
                CurrentRoute.SeparatorPageSearchArea = SeparatorPageSearchPercent_NumericUpDown.Value;
                CurrentRoute.FixedPageCount = int.Parse(FixedPageCount_TextBox.Text);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Uses int.TryParse under the current culture and returns default_value for null, blank or
        /// non-integer text, and for numbers outside the int range.
        /// </summary>
        private int ToInt32(string value, int default_value)
        {
            return int.TryParse(value, out var result) ? result : default_value;
        }

        /// <summary>
        /// Same as ToInt32 for decimals. The current culture decides the decimal separator, so
        /// whether "99,9" or "99.9" parses depends on the locale.
        /// </summary>
        private decimal ToDecimal(string value, decimal default_value)
        {
            return decimal.TryParse(value, out var result) ? result : default_value;
        }

        /// <summary>
        /// Saves the rule currently shown in the rules tab. Then, only in full routing mode, it
        /// removes every rule that the clone reports as neither unmatched nor an exception rule.
        /// </summary>
        private bool SaveRulesSettings()
        {
            try
            {
                // A failure saving the current rule stops here, before any rules are removed.
                if (!SaveRuleSettings(CurrentRoute.CurrentRule())) return false;

                if (SelectedRouteMode == RoutingModes.Full)
                {
                    // The exception rule mappings are applied to a deep clone, so the current
                    // combo selections decide which rules count as exception rules without writing
                    // those selections to CurrentRoute here. SaveLoggingSettings writes them to
                    // the route itself.
                    var clone = CurrentRoute.DeepClone();
                    SaveExceptionRuleMappingsToRoute(clone);

                    // ToArray evaluates the query once, so the Any checks and the removal loop all
                    // see the same set of rules.
                    var rules_to_delete = clone.RulesThatAreNotUnmatchedOrForExceptions().ToArray();
                    if (rules_to_delete.Any())
                    {
                        _logger.LogInformation($"Deleting any rules except for UNMATCHED and Exception rules");
                        foreach (var rule in rules_to_delete)
                        {
                            _logger.LogDebug($"Deleting Rule: {rule.Name}");
                            CurrentRoute.RoutingRules.Remove(rule);
                        }

                        if (rules_to_delete.Any())
                        {
                            _logger.LogDebug($"Re-loading RulesTab settings to reflect changes");
                            // _isLoading is raised while the rules tab reloads so that handlers
                            // checking it, such as UpdateKfiCascadedUploadTextBox, skip their
                            // follow-up work during the reload.
                            _isLoading = true;
                            LoadRulesSettings();
                            _isLoading = false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the rules tab controls into the given rule and rebuilds its output connector
        /// profiles. Blank keyword thresholds become "0" before strict parsing.
        /// </summary>
        private bool SaveRuleSettings(RouteRuleConfiguration rule)
        {
            try
            {
                _logger.LogInformation($"Saving Rule '{rule.Name}'");

                // Handle blank text boxes
                SetTextBoxIfBlank(KeywordMatchThreshold_TextBox, "0");
                SetTextBoxIfBlank(KeywordExclusionThreshold_TextBox, "0");

                // Rules
                rule.DisableRule = DisableRule_CheckBox.Checked;
                // Keyword lists are replaced with new lists built from the list boxes' values, not
                // merged with the previous lists.
                rule.IncludeKeyWords = KeywordMatch_ListBox.Values().ToList();
                rule.IncludeMinMatch = int.Parse(KeywordMatchThreshold_TextBox.Text);
                rule.ExcludeKeyWords = KeywordExclusion_ListBox.Values().ToList();
                rule.ExcludeMinMatch = int.Parse(KeywordExclusionThreshold_TextBox.Text);

                SaveCurrentRuleSettingsItem();

                rule.OutputConnectorProfiles.Clear();
                // The folder and email entries are skipped. Every other item's presenter is saved
                // in list order and its check state becomes Enabled. The first failed save returns
                // false, and later profiles are not added.
                foreach (NavbarItem destination in _outputDestinationsItem.Items)
                {
                    if (destination != _outputToFolderItem && destination != _outputToEmailItem)
                    {
                        // With the as cast, a DataObject of another type gives null and the Save
                        // call throws, which the catch turns into false.
                        var save_response = (destination.DataObject as OutputConnectorProfilePresenter).Save();
                        if (save_response.success)
                        {
                            save_response.profile.Enabled = destination.Checked;
                            rule.OutputConnectorProfiles.Add(save_response.profile);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the logging tab, including the exception rule mappings and the settings for the
        /// email sent when a route is disabled.
        /// </summary>
        private bool SaveLoggingSettings()
        {
            try
            {
                CurrentRoute.SetAuditPathOrEmptyIfDefault(_appContext, LoggingPath_TextBox.Text);
                CurrentRoute.SetErrorPathOrEmptyIfDefault(_appContext, ErrorPath_TextBox.Text);

                // Logging
                CurrentRoute.EnableAuditLog = EnableAuditLog_CheckBox.Checked;
                CurrentRoute.ExceptionFileNamingAction = _errorFileNamingMapper[ErrorFileNaming_ComboBox.Text];
                CurrentRoute.BackupAuditImages = BackupAuditImages_CheckBox.Checked;
                CurrentRoute.BackupOcrOutputText = BackupOcrOutputText_CheckBox.Checked;
                CurrentRoute.PrintEachDocument = PrintEachDocument_CheckBox.Checked;
                CurrentRoute.UpdateAuditDatabase = UpdateAuditDatabase_CheckBox.Checked;
                SaveExceptionRuleMappingsToRoute(CurrentRoute);
                // The combo's selected index is cast straight to the enum, so the item order in
                // KfiExceptionOutput_ComboBox must match the enum's numeric values.
                CurrentRoute.KfiExceptionOutput = (KfiExceptionFiles)KfiExceptionOutput_ComboBox.SelectedIndex;
                // Convert.ToInt32 rounds a decimal to the nearest even integer on a tie, so 2.5
                // becomes 2.
                CurrentRoute.DisableAfterConsecutiveErrorCount = Convert.ToInt32(DisableAfterConsecutiveErrorCount_OINumericUpDown.Value);
                CurrentRoute.DisablingSendEmail = DisablingSendEmail_CheckBox.Checked;
                CurrentRoute.DisablingEmailAddresses = DisablingEmailAddresses_TextBox.Text;
                CurrentRoute.DisablingEmailSubject = DisablingEmailSubject_TextBox.Text;
                CurrentRoute.DisablingEmailMessage = DisablingEmailMessage_TextBox.Text;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the exception rule names and the large-file target onto the given route. It is
        /// called both with CurrentRoute and with the clone in SaveRulesSettings.
        /// </summary>
        private void SaveExceptionRuleMappingsToRoute(RouteConfiguration route)
        {
            // Index 0 (the first entry) and -1 (no selection) both store null. The KFI and upload
            // rule combos store their text as it is, even when empty.
            route.GeneralExceptionsRule = GeneralExceptionsRule_ComboBox.SelectedIndex <= 0 ? null : GeneralExceptionsRule_ComboBox.Text;
            route.KfiExceptionsRule = KfiExceptionRules_ComboBox.Text;
            route.UploadExceptionsRule = UploadExceptionRules_ComboBox.Text;

            route.LargeDocumentHandling.MoveLargeFilesTarget = _largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text];
            if (route.LargeDocumentHandling.MoveLargeFilesTarget == MoveLargeFilesTarget.Rule ||
                !string.IsNullOrEmpty(route.LargeDocumentHandling.MoveLargeFilesUsingRule))
            {
                route.LargeDocumentHandling.MoveLargeFilesUsingRule = MoveLargeFilesTargetRule_ComboBox.Text;
            }
        }

        /// <summary>
        /// Writes the cascaded route reference and import limit, then updates the application-wide
        /// primary service route. It sets the primary route to this route when the box is checked
        /// and it isn't already, clears it when the box is unchecked and it points here, and
        /// otherwise leaves another route's setting alone.
        /// </summary>
        private bool SaveCascadingSettings()
        {
            var success = false;
            try
            {
                // A blank limit becomes "0" for int.Parse. A cascaded route name that matches no
                // configured route gives a reference with an empty name and Uid.
                SetTextBoxIfBlank(ImportDocumentLimit_Textbox, "0");

                // Cascading //
                var cascaded_route = _appContext.AppConfig.Routes.ItemOrNullByName(CascadedRoutes_ComboBox.Text);
                CurrentRoute.CascadedRoute = new NamedObjectReference<RouteConfiguration>
                {
                    Name = cascaded_route?.Name ?? string.Empty,
                    Uid = cascaded_route?.Meta.Uid ?? string.Empty
                };
                CurrentRoute.CascadedRouteImportDocLimit = int.Parse(ImportDocumentLimit_Textbox.Text);

                // Update value
                if (InitialServiceRoute_CheckBox.Checked)
                {
                    // The reference is only rewritten when it doesn't already point here by name
                    // or Uid.
                    if (!IsInitialServiceRoute(CurrentRoute))
                    {
                        _logger.LogInformation($"Setting primary service route = {CurrentRoute.Name}");
                        _appContext.AppConfig.InitialServiceRoute = new NamedObjectReference<RouteConfiguration>
                        {
                            Name = CurrentRoute.Name ?? string.Empty,
                            Uid = CurrentRoute.Meta.Uid ?? string.Empty
                        };
                    }
                }
                else
                {
                    if (IsInitialServiceRoute(CurrentRoute))
                    {
                        _logger.LogInformation($"Clearing primary service route setting");
                        _appContext.AppConfig.InitialServiceRoute = NamedObjectReference<RouteConfiguration>.EmptyReference;
                    }
                }

                // success is set only after every step has finished, so any exception leaves it
                // false.
                success = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return success;
        }

        /// <summary>
        /// Compares CurrentRoute to the configured primary service route by name or by Uid,
        /// ignoring case. A route whose name differs from the stored one therefore still matches
        /// through its Uid.
        /// </summary>
        private bool IsInitialServiceRoute(RouteConfiguration route)
        {
            return string.Equals(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, StringComparison.CurrentCultureIgnoreCase)
                   || string.Equals(_appContext.AppConfig.InitialServiceRoute.Uid, CurrentRoute.Meta.Uid, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region Mappings

        /// <summary>
        /// Builds the rotation choices: eight fixed entries in a set order, then the OCR and BCR
        /// options, each only when the license allows it. The labels must match the cases in
        /// RotationMethodValueFromString.
        /// </summary>
        private string[] GetLicensedRotateOptions()
        {
            var result = new List<string> { "(None)", ROTATE_90, ROTATE_180, ROTATE_270, ROTATE_PORTRAIT_LEFT, ROTATE_PORTRAIT_RIGHT, ROTATE_LANDSCAPE_LEFT, ROTATE_LANDSCAPE_RIGHT };
            if (_appContext.License.LicensedForAdvancedOcr) result.Add(ROTATE_OCR);
            if (_appContext.License.LicensedForBcr) result.Add(ROTATE_BCR);
            return result.ToArray();
        }

        /// <summary>
        /// Maps a stored rotation to its grid label; None and any value without a case both show as
        /// "(None)". RotationMethodValueFromString is its inverse, so the two switches must stay in
        /// step.
        /// </summary>
        private static string RotationMethodStringFromValue(RotationMethods rotate_type)
        {
            switch (rotate_type)
            {
                case RotationMethods.None: return "(None)";
                case RotationMethods.Rotate_90: return ROTATE_90;
                case RotationMethods.Rotate_180: return ROTATE_180;
                case RotationMethods.Rotate_270: return ROTATE_270;
                case RotationMethods.Rotate_PortraitLeft: return ROTATE_PORTRAIT_LEFT;
                case RotationMethods.Rotate_PortraitRight: return ROTATE_PORTRAIT_RIGHT;
                case RotationMethods.Rotate_LandscapeLeft: return ROTATE_LANDSCAPE_LEFT;
                case RotationMethods.Rotate_LandscapeRight: return ROTATE_LANDSCAPE_RIGHT;
                case RotationMethods.Rotate_OCR_Text: return ROTATE_OCR;
                case RotationMethods.Rotate_BCR_Text: return ROTATE_BCR;
                default: return "(None)";
            }
        }

        /// <summary>
        /// A string switch is case-sensitive, so a label that differs only in case falls to the
        /// default and is saved as None.
        /// </summary>
        private static RotationMethods RotationMethodValueFromString(string rotate_type_name)
        {
            switch (rotate_type_name)
            {
                case "(None)": return RotationMethods.None;
                case ROTATE_90: return RotationMethods.Rotate_90;
                case ROTATE_180: return RotationMethods.Rotate_180;
                case ROTATE_270: return RotationMethods.Rotate_270;
                case ROTATE_PORTRAIT_LEFT: return RotationMethods.Rotate_PortraitLeft;
                case ROTATE_PORTRAIT_RIGHT: return RotationMethods.Rotate_PortraitRight;
                case ROTATE_LANDSCAPE_LEFT: return RotationMethods.Rotate_LandscapeLeft;
                case ROTATE_LANDSCAPE_RIGHT: return RotationMethods.Rotate_LandscapeRight;
                case ROTATE_OCR: return RotationMethods.Rotate_OCR_Text;
                case ROTATE_BCR: return RotationMethods.Rotate_BCR_Text;
                default: return RotationMethods.None;
            }
        }

        /// <summary>
        /// The radio buttons are checked in order and the first checked one wins; if none is
        /// checked the result is 0, the same as no subfolders.
        /// </summary>
        private int GetSelectedImportFolderDepthOption()
        {
            if (IncludeSubfoldersNone_RadioButton.Checked) return 0;
            if (IncludeSubfoldersFirstLevel_RadioButton.Checked) return 1;
            if (IncludeSubfoldersAll_RadioButton.Checked) return -1;
            return 0;
        }

        /// <summary>
        /// Returns the detection method as an int, testing fixed count, then separator pages, then
        /// barcode; if none is checked it returns Undefined.
        /// </summary>
        private int GetSelectedSeparatorMethodOption()
        {
            if (DetectionFixedPageCount_RadioButton.Checked) return (int)PageDetectionMethods.ByFixedPageCount;
            if (DetectionSeparatorPages_RadioButton.Checked) return (int)PageDetectionMethods.BySeparatorPages;
            if (DetectionBarcode_RadioButton.Checked) return (int)PageDetectionMethods.ByBarcode;
            return (int)PageDetectionMethods.Undefined;
        }

        #endregion

        #region UI Update
        /// <summary>
        /// Shows which other route is primary. When a primary route name is set and the box is
        /// unchecked, the label names that route if its name differs from this one, ignoring case.
        /// If the names match, the label is left as it was; in every other case the label is the
        /// plain text.
        /// </summary>
        private void UpdateInitialServiceRouteCheckBox()
        {
            if (!string.IsNullOrEmpty(_appContext.AppConfig.InitialServiceRoute.Name) &&
                !InitialServiceRoute_CheckBox.Checked)
            {
                if (string.Compare(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, true) != 0)
                    InitialServiceRoute_CheckBox.Text = $"Primary Service Route (currently set to {_appContext.AppConfig.InitialServiceRoute.Name})";
            }
            else
            {
                InitialServiceRoute_CheckBox.Text = $"Primary Service Route";
            }
        }

        /// <summary>
        /// Shows the upload that the selected KFI cascades to, then refreshes the mode tab, whose
        /// cascaded upload controls appear only when this text box is non-empty. When the KFI
        /// lookup returns null, the text box keeps its previous text.
        /// </summary>
        private void UpdateKfiCascadedUploadTextBox()
        {
            try
            {
                var kfi_name = KFI_ComboBox.Text;
                var definition = _appContext.AppConfig.Kfis[kfi_name];
                if (definition != null)
                {
                    _logger.LogDebug($"Updating KfiCascadedUpload_Textbox value");
                    KfiCascadedUpload_Textbox.Text = definition.Upload.Name;
                }

                // Skipped while loading, so a bulk reload doesn't refresh the mode tab controls
                // after each change.
                if (!_isLoading)
                {
                    EnableModeTabControls();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Rename and delete are both disabled while the default route entry is selected.
        /// </summary>
        private void EnableMainControls()
        {
            try
            {
                RenameRoute_Button.Enabled = RouteName_ComboBox.Text != ApplicationConstants.DEFAULT_ITEM;
                DeleteRoute_Button.Enabled = RouteName_ComboBox.Text != ApplicationConstants.DEFAULT_ITEM;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Selects the mode item's tab page, disables it and shows the not-licensed label for
        /// unlicensed modes, and sets the tooltip. Upload controls follow the upload routing
        /// license, and cascaded upload controls appear only when a cascaded upload name is
        /// present. The field processing override is enabled only in KFI mode.
        /// </summary>
        private void EnableModeTabControls()
        {
            try
            {
                if (RoutingMode_ComboBox.SelectedItem is RoutingModeComboBoxItem item)
                {
                    RouteModes_TabControl.SelectedTab = item.TabPage;
                    RouteModes_TabControl.Enabled = item.IsLicensed;
                    RouteModeNotLicensed_Label.Visible = !item.IsLicensed;
                    Main_ToolTip.SetToolTip(RouteModes_TabControl, item.Tooltip);

                    var has_upload_lic = _appContext.License.LicensedForUploadRouting;
                    KfiUpload_Label.Enabled = has_upload_lic;
                    KfiUpload_ComboBox.Enabled = has_upload_lic;

                    var has_cascaded_upload = !string.IsNullOrEmpty(KfiCascadedUpload_Textbox.Text);
                    KfiCascadedUpload_Label.Visible = has_cascaded_upload;
                    KfiCascadedUpload_Textbox.Visible = has_cascaded_upload;

                    OverrideKfiFieldProcessing_CheckBox.Enabled = SelectedRouteMode == RoutingModes.ByKfi;
                }
                else
                {
                    // With no mode item selected, no tab is shown, the tab control is disabled and
                    // the tooltip asks the user to pick a mode.
                    RouteModes_TabControl.SelectedTab = null;
                    RouteModes_TabControl.Enabled = false;
                    RouteModeNotLicensed_Label.Visible = true;
                    Main_ToolTip.SetToolTip(RouteModes_TabControl, "Select a route mode.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Displays all TabPages and adjusts their size based on the text they contain
        /// </summary>
        private void ShowTabPages()
        {
            // Drawing is suspended while tabs are shown and resized. ResumeDrawing sits after the
            // catch, so it also runs when an exception was logged.
            SuspendDrawing();
            try
            {
                // Make all tab pages visible
                Main_TabControl.ShowTab(Mode_TabPage);
                Main_TabControl.ShowTab(Ocr_TabPage);
                Main_TabControl.ShowTab(Import_TabPage);
                Main_TabControl.ShowTab(Enhancement_TabPage);
                Main_TabControl.ShowTab(Profiling_TabPage);
                Main_TabControl.ShowTab(Rules_TabPage);
                Main_TabControl.ShowTab(Logging_TabPage);
                Main_TabControl.ShowTab(Cascading_TabPage);
                Main_TabControl.ShowTab(Processing_TabPage);
                Main_TabControl.ShowTab(Schedule_TabPage);
                Main_TabControl.ShowTab(Identifiers_TabPage);

                // get the width of the tab pages
                foreach (TabPage tab_page in Main_TabControl.TabPages)
                {
                    // Each tab's text is measured in its own font, and the shared ItemSize grows
                    // to about 1.35 times the largest width and height found; it never shrinks.
                    // For example, text 100 pixels wide sets the width to 135 if the current width
                    // is smaller.
                    var text_size = tab_page.CreateGraphics().MeasureString(tab_page.Text, tab_page.Font);
                    if ((int)text_size.Height * 1.35 > Main_TabControl.ItemSize.Height)
                        Main_TabControl.ItemSize = new Size(Main_TabControl.ItemSize.Width, (int)(text_size.Height * 1.35));
                    if ((int)text_size.Width * 1.35 > Main_TabControl.ItemSize.Width)
                        Main_TabControl.ItemSize = new Size((int)(text_size.Width * 1.35), Main_TabControl.ItemSize.Height);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            ResumeDrawing();
        }
        #endregion

        #region Tab Pages

        /// <summary>
        /// The remove-extra-separators option is enabled only while separator page detection is
        /// chosen on the profiling tab.
        /// </summary>
        private void EnableEnhancementTabControls()
        {
            try
            {
                // Enable/disable enhancement controls
                InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Enabled = DetectionSeparatorPages_RadioButton.Checked;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Enables/disables controls based on their values and settings
        /// </summary>
        private void EnableProfilingTabControls()
        {
            // Each detection radio button enables only its own settings: the separator
            // percentages, the fixed page count box or the barcode settings button.
            try
            {
                //Separator Page Detection - Page White Percentage
                SeparatorWhitePercent_Label.Enabled = DetectionSeparatorPages_RadioButton.Checked;
                SeparatorWhitePercent_NumericUpDown.Enabled = DetectionSeparatorPages_RadioButton.Checked;
                SeparatorPageSearchPercent_Label.Enabled = DetectionSeparatorPages_RadioButton.Checked;
                SeparatorPageSearchPercent_NumericUpDown.Enabled = DetectionSeparatorPages_RadioButton.Checked;
                FixedPageCount_TextBox.Enabled = DetectionFixedPageCount_RadioButton.Checked;
                BarcodeDetectionSettings_Button.Enabled = DetectionBarcode_RadioButton.Checked;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
        #endregion
    }
}
