/*
 * Loads the logging and cascading tabs from the current route, checks the route editor's inputs,
 * and writes them back into the in-memory route before the application settings are saved.
 * SaveRouteSettings drives the flow: ValidateRouteSettings runs first, then each Save step copies
 * one tab's controls into CurrentRoute, and only then are settings serialised. Nearly every method
 * catches its own exceptions, logs them and returns false, so failures travel as booleans rather
 * than exceptions. In folder mode the list of rules to drop is worked out on a deep clone during
 * validation, shown to the user, and computed again on a fresh clone when rules are actually
 * removed.
 */
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Exceptions;
using PriraTor.Core.Routing;
using PriraTor.Core.Routing.Handlers;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.External;
using PriraTor.Desktop.Routing.References;
using PriraTor.Desktop.Routing.RuleSuggestions;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Scanning.Services.ScanSource;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Exceptions;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions.NullableExtensions;
using PriraTor.UI.Wpf.Dialogs.NamingConvention;
using PriraTor.UI.Wpf.Dialogs.NamingConvention.Placeholders;
using PriraTor.WebServices.Hosting;
using PriraTor.WebServices.Hosting.TempFiles;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.ClientApi.Remote;
using PriraTor.Connectors;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Models;
using PriraTor.Core.BackInfo;
using PriraTor.Core.Interact;
using PriraTor.Core.Recognition.Validation;
using PriraTor.Core.Files;
using PriraTor.Core.IO;
using PriraTor.Core.Payload;
using PriraTor.Core.Preprocessing;
using PriraTor.Core.Profiling;
using PriraTor.Core.Recognition.Regions;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Routing.Converters;
using PriraTor.Core.Routing.Dtos;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.Connectors;
using PriraTor.Desktop.Connectors.Wpf.Common;
using PriraTor.Desktop.IO;
using PriraTor.Desktop.Routing.Services;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor.References;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor.Services;
using PriraTor.Desktop.Scanning.Services.ScanSource.Resolvers;
using PriraTor.Desktop.Settings.Dto;
using PriraTor.Desktop.Settings.Serialisers;
using PriraTor.Desktop.UI.WinForms.ErrorProviders;
using PriraTor.Desktop.UI.WinForms.Navbar;
using PriraTor.Desktop.UI.WinForms.Navbar.PageManager;
using PriraTor.Desktop.UI.Wpf.Common;
using PriraTor.Desktop.UI.Wpf.Dialogs.FIlePatternMatching;
using PriraTor.Desktop.UI.Wpf.RulesTester;
using PriraTor.Desktop.UI.Wpf.Services;
using PriraTor.Drawing.Image.Drarivan;
using PriraTor.Exceptions;
using PriraTor.Integrations.Xml;
using PriraTor.IO;
using PriraTor.Json.Application;
using PriraTor.Primitives.Extensions.ListExtensions;
using PriraTor.Primitives.Extensions.NumericExtensions;
using static PriraTor.Primitives.Extensions.StringExtensions;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers;
using PriraTor.UI.Wpf.Dialogs.Messages;
using PriraTor.Uploads;
using PriraTor.WebServices.Hosting;
using PriraTor.Windows.Common;
using PriraTor.Windows.Config;
using PriraTor.Windows.Logging;
using PriraTor.Windows.Printing.Static;
using PriraTor.Windows.Services;
using PriraTor.Windows.WinForms.Extensions.ControlExtensions;
using PriraTor.Xml;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using PriraTor.AuthorityServer.Services;
using PriraTor.Core.Persistence.Models;
using PriraTor.Data.SqlServer.Repositories;
using PriraTor.Integrations;
using PriraTor.Integrations.Calmevia.Kofax;
using PriraTor.Integrations.XPlore;
using PriraTor.Windows.WinForms.Extensions.ProcessExtensions;
using PriraTor.Server.Web;
using FluentResults;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
{
    /// <summary>
    /// Fills the logging tab's controls from CurrentRoute and returns true, or logs the exception
    /// and returns false if any step throws, leaving controls set up to that point unchanged after
    /// it.
    /// </summary>
    private bool LoadLoggingSettings()
    {
        bool result;

        try
        {
            // Audit and error folders go through the default-value helper, which expands the
            // stored path or supplies the default folder, so the text boxes show the folder used
            // at run time rather than what is stored.
            LoggingPath_TextBox.Text = _routeDefaultValues.ExpandAuditFolderOrDefault(CurrentRoute.AuditPath);
            ErrorPath_TextBox.Text = _routeDefaultValues.ExpandErrorFolderOrDefault(CurrentRoute.ErrorPath);
            EnableAuditLog_CheckBox.Checked = CurrentRoute.EnableAuditLog;
            ErrorFileNaming_ComboBox.Text = _errorFileNamingMapper[CurrentRoute.ExceptionFileNamingAction];
            BackupAuditImages_CheckBox.Checked = CurrentRoute.BackupAuditImages;
            BackupOcrOutputText_CheckBox.Checked = CurrentRoute.BackupOcrOutputText;
            PrintEachDocument_CheckBox.Checked = CurrentRoute.PrintEachDocument;
            // Without an audit licence the checkbox is not touched and keeps whatever state it
            // already had.
            if (_appContext.License.LicensedForAudit)
            {
                UpdateAuditDatabase_CheckBox.Checked = CurrentRoute.UpdateAuditDatabase;
            }
            // The three exception-rule combos are selected by text through SafeComboBoxTextSelect
            // rather than by assigning Text directly.
            FormUtil.SafeComboBoxTextSelect(GeneralExceptionsRule_ComboBox, CurrentRoute.GeneralExceptionsRule);
            FormUtil.SafeComboBoxTextSelect(KfiExceptionRules_ComboBox, CurrentRoute.KfiExceptionsRule);
            FormUtil.SafeComboBoxTextSelect(UploadExceptionRules_ComboBox, CurrentRoute.UploadExceptionsRule);
            DisableAfterConsecutiveErrorCount_OINumericUpDown.Value = CurrentRoute.DisableAfterConsecutiveErrorCount;
            DisablingSendEmail_CheckBox.Checked = CurrentRoute.DisablingSendEmail;
            DisablingEmailAddresses_TextBox.Text = CurrentRoute.DisablingEmailAddresses;
            DisablingEmailSubject_TextBox.Text = CurrentRoute.DisablingEmailSubject;
            DisablingEmailMessage_TextBox.Text = CurrentRoute.DisablingEmailMessage;

            // The list is cleared before refilling so repeated loads do not add the three entries
            // again; the items must exist before SelectedIndex is set below.
            KfiExceptionOutput_ComboBox.Items.Clear();
            KfiExceptionOutput_ComboBox.Items.AddRange(
                new object[]
                {
                    "(nothing)",
                    "Index File",
                    "Index and Zone Exception Files"
                });
            // The stored enum value is used as a list index, so enum value 0 selects "(nothing)",
            // 1 "Index File" and 2 the zone option; a value outside 0–2 makes the ComboBox throw,
            // which the catch turns into false.
            KfiExceptionOutput_ComboBox.SelectedIndex = (int)CurrentRoute.KfiExceptionOutput;

            // Runs after every value is in place so the enable logic sees the loaded checkbox
            // states.
            EnableLoggingTabControls();

            result = true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Fills the cascading tab from CurrentRoute; like the other loaders it reports any exception
    /// as false after logging it.
    /// </summary>
    private bool LoadCascadingSettings()
    {
        bool result;

        try
        {
            FormUtil.SafeComboBoxTextSelect(CascadedRoutes_ComboBox, CurrentRoute.CascadedRoute.Name);
            // The route is the initial service route when the names match ignoring case under the
            // current culture, e.g. "Invoices" and "INVOICES" both tick the box.
            InitialServiceRoute_CheckBox.Checked = string.Equals(_appContext.AppConfig.InitialServiceRoute.Name, CurrentRoute.Name, StringComparison.CurrentCultureIgnoreCase);
            ImportDocumentLimit_Textbox.Text = CurrentRoute.CascadedRouteImportDocLimit.ToString();

            UpdateInitialServiceRouteCheckBox();

            result = true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Runs the checks in order and lets the first failure decide: each later check is guarded by
    /// result, so the user sees at most one error dialog per save attempt. An exception anywhere is
    /// logged and counts as a failure.
    /// </summary>
    private bool ValidateRouteSettings()
    {
        bool result = true;

        try
        {
            if (SelectedRouteMode == RoutingModes.ByFolder)
            {
                _logger.LogTrace("Check the number of rules");

                // The clone takes the exception-rule mappings so the route being edited stays
                // unchanged if the user cancels; the real removal happens later in
                // SaveRulesSettings.
                RouteConfiguration current_clone = CurrentRoute.DeepClone();
                SaveExceptionRuleMappingsToRoute(current_clone);

                IEnumerable<RouteRuleConfiguration> rules_to_be_deleted =
                    RuleQueries
                        .RulesThatAreNotUnmatchedOrForExceptions(current_clone);

                if (rules_to_be_deleted.Any())
                {
                    string rule_names =
                        string.Join(", ",
                            rules_to_be_deleted
                                .Select(r => $"'{r.Name}'"));

                    // Choosing Cancel sets result to false, which skips every later check and
                    // stops the save before anything is written.
                    result = MessageBox
                        .Show(
                            $"Only the 'Unmatched' and any exception rules will be saved when using Folder based routing\n\nThe following unused rules will be deleted - {rule_names}",
                            ApplicationInstance.ApplicationInfo.ApplicationName + " - Deleting Unused Rules",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
                }
            }

            string logging_name = "Route: " + RouteName_ComboBox.Text;

            // The replacer is built from CurrentRoute as stored, not from the edited controls, and
            // is shared by the three path checks below.
            PlaceholderReplacer placeholder_replacer =
                new RoutePlaceholderReplacerFactory(_appContext, _logger)
                    .Create(CurrentRoute);

            if (result)
            {
                _logger.LogDebug("Validating field: Inbound Directory");
                result = IsPathValid(ImportPath_TextBox.Text, "Inbound Directory", _routeDefaultValues.SourcePath, placeholder_replacer);
            }

            if (result)
            {
                _logger.LogDebug("Validating field: Audit Logging Directory");
                result = IsPathValid(LoggingPath_TextBox.Text, "Audit Logging Directory", _routeDefaultValues.AuditFolder, placeholder_replacer);
            }

            if (result)
            {
                _logger.LogDebug("Validating field: Error Logging Directory");
                result = IsPathValid(ErrorPath_TextBox.Text, "Error Logging Directory", _routeDefaultValues.ErrorFolder, placeholder_replacer);
            }

            // Only upload-mode routes need an upload; other modes pass this check even with the
            // combo empty.
            if (result && SelectedRouteMode == RoutingModes.ByUpload && string.IsNullOrEmpty(Upload_ComboBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser(
                    "No Upload is set. Routing via an Upload requires a valid Upload to be chosen",
                    ApplicationInstance.ApplicationInfo.ApplicationName);

                result = false;
            }

            if (result && !ValidateRuleSettings())
            {
                _logger.LogWarning("ValidateRuleSettings failed");
                result = false;
            }

            if (result)
            {
                // Last step: the current import source item is checked under a "Route: name" label
                // built from the route combo text.
                result = ValidateCurrentImportSettingsItem(logging_name);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Returns true only when the folder passes the folder validator and is not on a mapped drive;
    /// any exception is logged and gives false.
    /// </summary>
    public bool IsPathValid(string folder_path, string path_type, string default_path, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogDebug("Replacing placeholders on path: {folder_path}", folder_path);
            // The choice compares the raw text before placeholders are replaced: a path equal to
            // the default, e.g. the default audit folder, is handled silently, while any other
            // path gets a prompt.
            IMissingFolderAction missing_folder_action = folder_path != default_path
                ? _missingFolderActionFactory.CreatePrompt()
                : _missingFolderActionFactory.CreateSilent();

            // Placeholders are resolved here so the validator and the drive check see the real
            // path, not the template text.
            folder_path = placeholder_replacer.Replace(folder_path, null, null);

            if (_folderValidator.IsValid(folder_path, path_type, missing_folder_action).IsFailed)
            {
                return false;
            }

            // A folder that passes validation is still rejected when the check reports a mapped
            // drive, since the message asks the user for a UNC path for service use.
            if (ExceptionHandler.Ignore(() => PathUtil.IsOnMappedDrive(folder_path), false))
            {
                LoggingNotification.LogInformationAndShowUser(
                    $"{path_type} is using a mapped drive. Running as a Service will require a UNC path. Please change this to a UNC path", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);

                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Checks the rule on screen; the output destinations come first, then leftover keyword text,
    /// then the rule item itself, each step skipped once one has failed.
    /// </summary>
    private bool ValidateRuleSettings()
    {
        bool result = true;

        try
        {
            string logging_name = $"Rule: {RuleNames_ComboBox.Text}";

            result = ValidateRuleOutputDestinations();

            // Text still typed in the keyword box has not been added to its list and would not be
            // saved with the rule, so saving is blocked until the user deals with it.
            if (result && !string.IsNullOrEmpty(IncludeKeyword_TextBox.Text))
            {
                MessageBox
                    .Show("A Match Keyword was not added to the Match List.", logging_name, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                result = false;
            }

            if (result && !string.IsNullOrEmpty(ExcludeKeyword_TextBox.Text))
            {
                MessageBox
                    .Show("An Exclude Keyword was not added to the Exclude List.", logging_name, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                result = false;
            }

            if (result && !ValidateCurrentRuleSettingsItem())
            {
                result = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Shows the wait cursor for the whole validate-and-save run; because every exception is
    /// caught, the cursor reset at the end runs on success and on failure alike.
    /// </summary>
    private bool SaveRouteSettings()
    {
        Cursor = System.Windows.Forms.Cursors.WaitCursor;
        UseWaitCursor = true;
        bool result;

        try
        {
            if (ValidateRouteSettings())
            {
                _logger.LogInformation($"Saving Route '{RouteName_ComboBox.Text}', Uid={CurrentRoute.Meta.Uid}");

                // The Save steps run in order and stop at the first that fails. A failed step logs
                // its error and nothing is serialised, though earlier steps have already changed
                // the in-memory route.
                bool saved = SaveModeSettings()
                    && SaveOcrSettings()
                    && SaveImportSettings()
                    && SaveProfilingSettings()
                    && SaveEnhancementSettings()
                    && SaveRulesSettings()
                    && SaveLoggingSettings()
                    && SaveCascadingSettings()
                    && SaveScheduleSettings()
                    && SaveIdentifiersSettings();
                
                // LastRouteTab is stored only after a full successful save, just before
                // serialising, so it is written together with the rest of the route.
                if (saved)
                {
                    _logger.LogDebug("Setting LastRouteTab=" + GetSelectedTab());
                    CurrentRoute.LastRouteTab = (int) GetSelectedTab();

                    _logger.LogInformation("Saving route settings");
                    // Serialises the whole application settings held by _appContext, not just this
                    // route; until this call every change lives only in memory.
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    result = true;
                }
                else
                {
                    // Validation passed but a Save step failed; that step has already logged the
                    // cause, so the user is pointed to the log.
                    LoggingNotification.LogWarningAndShowUser(
                        "The route settings could not be saved. Please check the values entered and the log for details",
                        ApplicationInstance.ApplicationInfo.ApplicationName);

                    result = false;
                }
            }
            else
            {
                _logger.LogDebug("ValidateRouteSettings failed");
                result = false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        UseWaitCursor = false;
        Cursor = System.Windows.Forms.Cursors.Default;

        return result;
    }

    /// <summary>
    /// Copies the mode tab into CurrentRoute; the KFI and upload references are rebuilt as new
    /// objects holding a name and a Uid.
    /// </summary>
    private bool SaveModeSettings()
    {
        bool result = false;

        try
        {
            CurrentRoute.Enabled = Enabled_CheckBox.Checked;
            CurrentRoute.RoutingType = SelectedRouteMode;
            // The Uid is looked up by the combo text; when no entry is found the reference keeps
            // the name with an empty Uid.
            CurrentRoute.Kfi = new()
            {
                Name = KFI_ComboBox.Text,
                Uid = _appContext.AppConfig.Kfis[KFI_ComboBox.Text]?.Meta.Uid ?? string.Empty
            };

            // Upload mode takes the upload from Upload_ComboBox, every other mode from
            // KfiUpload_ComboBox, so one Upload field serves both tabs.
            string upload_name = SelectedRouteMode == RoutingModes.ByUpload ? Upload_ComboBox.Text : KfiUpload_ComboBox.Text;
            
            CurrentRoute.Upload = new()
            {
                Name = upload_name,
                Uid = _appContext.AppConfig.Uploads.ItemOrNullByName(upload_name)?.Meta.Uid ?? string.Empty
            };

            CurrentRoute.FormsRecognitionMatchedRule = MatchedRule_ComboBox.Text;
            
            // The PDF action grid has a fixed row order: row 0 for documents needing OCR, 1 for
            // ones with text, 2 for password-protected and 3 for errors; an empty or non-string
            // cell stores an empty string.
            CurrentRoute.PdfRouteActions.RuleWhenRequiresOcr = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 0].Value as string ?? string.Empty;
            CurrentRoute.PdfRouteActions.RuleWhenAlreadyHasText = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 1].Value as string ?? string.Empty;
            CurrentRoute.PdfRouteActions.RuleWhenPasswordProtected = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 2].Value as string ?? string.Empty;
            CurrentRoute.PdfRouteActions.RuleWhenHasError = PdfRoutingActions_DataGridView[PdfTargetRule_Column.Index, 3].Value as string ?? string.Empty;

            CurrentRoute.HaltOnError = HaltOnError_CheckBox.Checked;
            CurrentRoute.ForceTIFOnly = ForceTifOnly_CheckBox.Checked;
            CurrentRoute.MaintainCreatedDate = MaintainDate_CheckBox.Checked;
            CurrentRoute.OverrideKfiFieldProcessing = OverrideKfiFieldProcessing_CheckBox.Checked;
            
            result = true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Copies the OCR tab; any exception is logged and falls through to the final false.
    /// </summary>
    private bool SaveOcrSettings()
    {
        try
        {
            IEnumerable<string> ocr_languages =
                OcrLanguages_ListView
                    .GetCheckedValues()
                    .OcrLanguagesOrDefault();

            // Checked languages are joined with semicolons, e.g. languages A and B become "A;B".
            CurrentRoute.OcrLanguage = string.Join(";", ocr_languages);
            CurrentRoute.ExtractPdfText = ExtractPdfText_CheckBox.Checked ? ExtractPdfTextModes.Enabled : ExtractPdfTextModes.Disabled;
            // Convert.ToInt32 on a decimal rounds to the nearest whole number with halves going to
            // the even one, so 2.5 gives 2 and 3.5 gives 4.
            CurrentRoute.OcrConfidenceThreshold = Convert.ToInt32(OCRConfidenceThreshold_UpDown.Value);
            CurrentRoute.DiscardQuestionableWords = DiscardQuestionableWords_CheckBox.Checked;
            CurrentRoute.QuestionablePagePercentage = Convert.ToInt32(QuestionablePagePercentage_UpDown.Value);
            CurrentRoute.DiscardQuestionablePages = DiscardQuestionablePages_CheckBox.Checked;
            CurrentRoute.UseImageCleanupForOcr = UseImageCleanupForOcr_CheckBox.Checked;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Copies the import tab and rebuilds the list of import connector profiles; a parse failure or
    /// a profile that fails to save returns false.
    /// </summary>
    private bool SaveImportSettings()
    {
        try
        {
            // A blank polling box is first filled with "0" on screen so int.Parse below does not
            // fail on empty text; non-numeric text still throws and returns false.
            FormUtil.SetTextBoxIfBlank(PollingInterval_TextBox, "0");

            // A path equal to the default is stored as empty, the reverse of the expansion used
            // when the tab is loaded.
            CurrentRoute.SourcePath = _routeDefaultValues.CollapseSourcePathOrEmptyIfDefault(ImportPath_TextBox.Text);
            CurrentRoute.InputSource = StringToSourceType(InputSource_ComboBox.Text);
            CurrentRoute.ImportFileTextDelimiter = IndexDelimiter_TextBox.Text;
            CurrentRoute.MaximumFolderImportDepth = GetSelectedImportFolderDepthOption();
            CurrentRoute.RemoveSubDirs = RemoveEmptySubfolders_CheckBox.Checked;
            CurrentRoute.PollingInterval = int.Parse(PollingInterval_TextBox.Text);
            CurrentRoute.ImportFolderFileCacheLimit = (int) ImportFileCacheLimit_NumericUpDown.Value;
            CurrentRoute.ImportFolderFileSortMode = FileSortModesConverter.ConvertFromName(FileSortMode_ComboBox.Text);
            CurrentRoute.ImportFolderFolderSortMode = FileSortModesConverter.ConvertFromName(FolderSortMode_ComboBox.Text);
            CurrentRoute.LargeDocumentHandling.MoveLargeFiles = MoveLargeFiles_CheckBox.Checked;
            // Size and page-count limits that do not parse are stored as 0.
            CurrentRoute.LargeDocumentHandling.MoveFilesLargerThanSizeInKB = ToInt32(MaxFileSize_TextBox.Text, default_value: 0);
            CurrentRoute.LargeDocumentHandling.MoveBatchesWithHighPageCount = MoveHighPageCount_CheckBox.Checked;
            CurrentRoute.LargeDocumentHandling.MoveBatchesWithPageCountLargerThan = ToInt32(MaxPageCount_TextBox.Text, default_value: 0);
            CurrentRoute.LargeDocumentHandling.MoveLargeFilesTo = new(MoveLargeFilesTo_TextBox.Text);

            CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget = _largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text];

            // The rule name is refreshed when the target is Rule, or when a rule name was already
            // stored; otherwise the stored rule name is left as it was.
            if (CurrentRoute.LargeDocumentHandling.MoveLargeFilesTarget == MoveLargeFilesTarget.Rule ||
                !string.IsNullOrEmpty(CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule))
            {
                CurrentRoute.LargeDocumentHandling.MoveLargeFilesUsingRule = MoveLargeFilesTargetRule_ComboBox.Text;
            }

            // The profile list is rebuilt from the navbar in display order; if one presenter
            // fails, the list holds only the profiles saved before it.
            CurrentRoute.ImportFolderConnectorProfiles.Clear();

            foreach (NavbarItem navbar_item in _importFolderSources.Items)
            {
                (bool ok, ImportConnectorProfile profile) = ((ImportConnectorProfilePresenter)navbar_item.DataObject).Save();

                if (ok)
                {
                    // The navbar checkbox, not the presenter, decides whether each profile is
                    // enabled.
                    profile.Enabled = navbar_item.Checked;
                    CurrentRoute.ImportFolderConnectorProfiles.Add(profile);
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
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Copies the enhancement grids into the route's first enhancement profile and its output
    /// settings; an empty profile list, or any value that int.Parse rejects, throws and returns
    /// false.
    /// </summary>
    private bool SaveEnhancementSettings()
    {
        try
        {
            // Only one profile supported/used.
            EnhanceProfileConfiguration profile = CurrentRoute.EnhancementProfiles.First();
            // A fresh profile supplies the fallback values for fields whose grid text does not
            // parse.
            EnhanceProfileConfiguration default_profile = new();

            // Sorting
            profile.PageOrder = (PageOrderTypes)Math.Max(0,
                Array.FindIndex(
                    ApplicationConstants.PAGE_ORDER_OPTIONS,
                    v => string.Equals(v, InputEnhancements_PropertyGrid["ReorderPages"].Value,
                        StringComparison.CurrentCultureIgnoreCase)
                )
            );

            // Enhancements Limitations
            profile.BinariseImage =
                _binariseValueNamingMapper[InputEnhancements_PropertyGrid[BINARISE_ID].Value];

            // Parsed thresholds are passed through Clamp with 0 and 100,000, so 150000 becomes
            // 100000; text that does not parse gets the default profile's value.
            profile.AutoBinariseThreshold =
                int.TryParse(InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Value, out int auto_binarise_threshold)
                    ? auto_binarise_threshold.Clamp(min: 0, max: 100_000)
                    : default_profile.AutoBinariseThreshold;

            profile.CropBorder = InputEnhancements_PropertyGrid["CropBorder"].Checked;
            // Crop pixels use int.Parse, so blank or non-numeric text fails the whole save, unlike
            // the TryParse fields around it.
            profile.CropBorderPixels = int.Parse(InputEnhancements_PropertyGrid["CropPixels"].Value);
            profile.AutoCropBorderMinimumFillPercent = ToDecimal(InputEnhancements_PropertyGrid["AutoCropBorderMinimumFillPercent"].Value, default_value: 70.0M);
            
            profile.EraseBorder = InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked;

            // Erase-border pixels are taken as parsed, with no range applied.
            profile.EraseBorderPixels =
                int.TryParse(InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Value, out int erase_border_pixels)
                    ? erase_border_pixels
                    : default_profile.EraseBorderPixels;

            // Brightness is passed through Clamp with -100 and 100, so 250 becomes 100.
            profile.AdjustBrightness =
                int.TryParse(InputEnhancements_PropertyGrid[ADJUST_BRIGHTNESS_ID].Value, out int adjust_brightness)
                    ? adjust_brightness.Clamp(min: -100, max: 100)
                    : default_profile.AdjustBrightness;

            profile.DeskewType = DeskewTypeFromName(InputEnhancements_PropertyGrid["DeskewType"].Value);
            profile.Despeckle1 = InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked;
            profile.Despeckle3 = InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked;
            profile.DespeckleBitonalImagesOnly = InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Checked;
            profile.Negate = InputEnhancements_PropertyGrid[NEGATE_ID].Checked;
            profile.Mirror = InputEnhancements_PropertyGrid[MIRROR_ID].Checked;
            profile.RemoveExtraSeparators = InputEnhancements_PropertyGrid["RemoveExtraSeparators"].Checked;

            profile.RotationMethod =
                RotationMethodValueFromString(InputEnhancements_PropertyGrid[ROTATE_ID].Value);

            profile.UseAutoRotateEnhanced = InputEnhancements_PropertyGrid["UseAutoRotateEnhanced"].Checked;

            profile.RotatePagesRange =
                PagesRangeFromName(InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value);

            // A page count that does not parse becomes 1, and a negative one becomes 0.
            profile.RotateFirstPageCount =
                Math.Max(0, ToInt32(InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Value, default_value: 1));

            profile.DeleteBlankPages = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
            profile.ImproveBlankColouredPageDeletion = InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Checked;
            // Blank-page percentages that do not parse get their defaults: 99.9 for white fill and
            // 97.0 for each search area.
            profile.BlankPageWhitePercent = ToDecimal(InputEnhancements_PropertyGrid["PercentWhiteFill"].Value, default_value: 99.9M);
            profile.BlankPageHorizontalAreaPercent = ToDecimal(InputEnhancements_PropertyGrid["HorizontalSearchArea"].Value, default_value: 97.0M);
            profile.BlankPageVerticalAreaPercent = ToDecimal(InputEnhancements_PropertyGrid["VerticalSearchArea"].Value, default_value: 97.0M);

            // Image Size / Scaling
            profile.Resize = InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked;
            // Apart from the Resize flag, the size and DPI values come from
            // _currentResizeSettings, not from the grid.
            profile.ResizeImageMode = _currentResizeSettings.ResizeMode;
            profile.ResizeImagePaperSize = _currentResizeSettings.PaperSize;            
            profile.ResizeImageLockRatio = _currentResizeSettings.ResizeLockRatio;
            profile.ResizeImageWidth = _currentResizeSettings.ResizeWidth;
            profile.ResizeImageHeight = _currentResizeSettings.ResizeHeight;
            profile.RescaleDPI = _currentResizeSettings.RescaleDpi;
            profile.RescaleDPIHorizontal = _currentResizeSettings.RescaleDpiHorizontal;
            profile.RescaleDPIVertical = _currentResizeSettings.RescaleDpiVertical;

            // Splitting
            profile.SplitImage = InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked;
            // The profile takes the form's _rowSplits and _columnSplits as they stand.
            profile.RowSplits = _rowSplits;
            profile.ColumnSplits = _columnSplits;


            // Output Enhancements

            CurrentRoute.DiscardPagesOptions.DiscardType =
                _discardPagesTypeMapper[OutputEnhancements_PropertyGrid["DiscardPageType"].Value];


            // The discard count and both output resolutions use int.Parse, so non-numeric text
            // throws and the save fails.
            CurrentRoute.DiscardPagesOptions.PagesToDiscard =
                int.Parse(OutputEnhancements_PropertyGrid["PagesToDiscard"].Value);


            // Create the Output Density settings
            CurrentRoute.OutputDensityH = int.Parse(OutputEnhancements_PropertyGrid["HorizontalResolution"].Value);
            CurrentRoute.OutputDensityV = int.Parse(OutputEnhancements_PropertyGrid["VerticalResolution"].Value);

            // Create the JPEG Compression settings
            CurrentRoute.JpegLuminance = Math.Min(ToInt32(OutputEnhancements_PropertyGrid["JpegLuminanceFactor"].Value, default_value: 10), 255);
            CurrentRoute.JpegChrominance = Math.Min(ToInt32(OutputEnhancements_PropertyGrid["JpegChrominanceFactor"].Value, default_value: 10), 255);
            CurrentRoute.UseUncompressedColourPages = OutputEnhancements_PropertyGrid["UseUncompressedColourPages"].Checked;
            CurrentRoute.PdfJpegQuality = int.Parse(OutputEnhancements_PropertyGrid["JpegQuality"].Value);

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Copies the profiling tab; a non-numeric fixed page count throws and returns false.
    /// </summary>
    private bool SaveProfilingSettings()
    {
        try
        {
            // A blank fixed page count is written back as "1" before parsing.
            FormUtil.SetTextBoxIfBlank(FixedPageCount_TextBox, "1");

            CurrentRoute.SeparatorType = GetSelectedSeparatorMethodOption();
            // The white percentage is stored scaled by 100 and truncated, e.g. 99.5 becomes 9950
            // and 99.555 becomes 9955.
            CurrentRoute.SeparatorPageWhitePercent = (int)(SeparatorWhitePercent_NumericUpDown.Value * 100);
            CurrentRoute.SeparatorPageSearchArea = SeparatorPageSearchPercent_NumericUpDown.Value;
            CurrentRoute.FixedPageCount = int.Parse(FixedPageCount_TextBox.Text);

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Parses with the current culture and returns default_value on any failure, so "12.5", blank
    /// or null all give the default.
    /// </summary>
    private int ToInt32(string value, int default_value)
    {
        if (!int.TryParse(value, out int result))
        {
            return default_value;
        }

        return result;
    }

    /// <summary>
    /// Same as ToInt32 but for decimals; the current culture decides the decimal separator.
    /// </summary>
    private decimal ToDecimal(string value, decimal default_value)
    {
        if (!decimal.TryParse(value, out decimal result))
        {
            return default_value;
        }

        return result;
    }

    private bool SaveRulesSettings()
    {
        try
        {
            // The rule on screen is written back first, so the folder-mode pruning below sees its
            // latest values; a rule that fails to save stops here.
            if (!SaveRuleSettings(CurrentRoute.CurrentRule())) return false;

            // In folder mode the clone and query match the ones in ValidateRouteSettings, so the
            // rules removed here are the ones the user was shown and accepted.
            if (SelectedRouteMode == RoutingModes.ByFolder)
            {
                //make a copy of the current route
                RouteConfiguration current_clone = CurrentRoute.DeepClone();
                SaveExceptionRuleMappingsToRoute(current_clone);

                // ToArray fixes the list once, so the loop below and the Any check work on the
                // same set of rules.
                RouteRuleConfiguration[] rules_to_be_deleted =
                    RuleQueries
                        .RulesThatAreNotUnmatchedOrForExceptions(current_clone)
                        .ToArray();

                //Check if there are any rules in the route clone that will be deleted
                if (rules_to_be_deleted.Any())
                {
                    _logger.LogInformation("Deleting any rules except for UNMATCHED and Exception rules");

                    //delete any rules except for the UNMATCHED rule and any exception rules
                    foreach (RouteRuleConfiguration rule in rules_to_be_deleted)
                    {
                        _logger.LogDebug("Deleting Rule: " + rule.Name);
                        // Each listed rule, taken from the clone, is passed to Remove on the live
                        // route's rule list.
                        CurrentRoute.RoutingRules.Remove(rule);
                    }

                    //We have changed the running copy of the route that is now used by the rest of the app make sure RulesTab reflects this
                    if (rules_to_be_deleted.Any())
                    {
                        _logger.LogDebug("Re-loading RulesTab settings to reflect changes");

                        // _isLoading is raised around the reload and cleared after it, so the
                        // Rules tab is rebuilt from the pruned rule list while the flag is set.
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
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
