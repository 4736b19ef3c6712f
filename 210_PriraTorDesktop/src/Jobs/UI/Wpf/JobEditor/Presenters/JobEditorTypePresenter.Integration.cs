/*
 * Connects a job editor's integration, OCR and output tabs to the job being edited. It loads an
 * output integration's connection, action and legacy-import settings from the job into three
 * settings sub-presenters and the integration view model. It passes their browse and change events
 * on to the integration or its providers, and on save writes the settings back into the job.
 * Loading runs LoadOutputIntegration, then LoadConnectionSettings, then
 * RefreshIntegrationAuthenticationOptions, then LoadOutputActionType and LoadLegacyImportSettings.
 * Each step clears its own fields first, and the save and event handlers read those fields. The
 * OCR region maps job OCR fields to and from OcrViewModel. The output region reacts to output view
 * model changes by resetting file-type options and enabling or disabling naming options.
 */
using System.ComponentModel;

using System;
using System.Linq;
using System.Windows.Controls;

using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Services;
using PriraTor.Core.Recognition.Text;

using Microsoft.Extensions.Logging;

using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;

using PriraTor.Desktop.UI;
using PriraTor.Desktop.Security;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;

using PriraTor.Configuration.Models.Extensions;

using PriraTor.UI.Wpf.Framework;

using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    /// <summary>
    /// Job Editor Form PO.
    /// </summary>
    internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>, IJobEditorTypePresenter
    {
        /// <summary>
        /// Runs when the user picks another connection profile. It looks up the item whose Uid
        /// matches the selected id, ignoring case under the current culture; First throws if no
        /// listed item matches, so the selected id must come from ConnectionProfiles.
        /// </summary>
        private void OnConnectionProfileSelectionChanged()
        {
            string connection_profile_id = IntegrationViewModel.SelectedConnectionProfileId;

            var connection_profile_item =
                IntegrationViewModel.ConnectionProfiles.First(p =>
                    string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

            // Both settings objects are dropped before reloading. Otherwise a stale
            // _connectionProfileSettings from the previous profile could still match the presenter
            // in the identity checks used by the browse and change handlers.
            // LoadConnectionSettings refills _localConnectionSettings every time, but fills
            // _connectionProfileSettings only for a named profile that resolves.
            _localConnectionSettings = null;
            _connectionProfileSettings = null;

            ConnectionSettingsPresenter.Clear();
            IntegrationViewModel.AuthenticationPresenter.Clear();
            // Set before LoadConnectionSettings, which reads IsNone and IsDynamic again from the
            // same item to choose the settings and the edit permission.
            IntegrationViewModel.IsDynamicConnectionProfile = connection_profile_item.IsDynamic;

            LoadConnectionSettings(connection_profile_item);
        }

        /// <summary>
        /// Rebuilds the whole integration tab for one integration id. A null or empty id, or an id
        /// that does not exist under the Output filter, leaves every field below in its cleared
        /// state with _outputIntegration null. The action-type and legacy-import loaders then see
        /// null and leave their parts empty.
        /// </summary>
        private void LoadOutputIntegration(string integration_id)
        {
            try
            {
                // Stays true for the whole reload and is reset in the finally block, even when an
                // integration call throws part way through.
                _selectingIntegration = true;

                // Everything is cleared before the lookup, so a missing or invalid integration
                // never leaves connection, action or import settings from the previously selected
                // integration on screen.
                ConnectionSettingsPresenter.Clear();
                OutputSettingsPresenter.Clear();
                LegacyImportSettingsPresenter.Clear();
                IntegrationViewModel.AuthenticationPresenter.Clear();

                _outputIntegration = null;

                _localConnectionSettings = null;
                _connectionProfileSettings = null;

                _outputActionProvider = null;
                _legacyImportProvider = null;

                IntegrationViewModel.IntegrationName = null;
                IntegrationViewModel.IntegrationIsValid = false;
                IntegrationViewModel.ConnectionProfiles = null;
                IntegrationViewModel.SelectedConnectionProfileId = null;
                IntegrationViewModel.DynamicConnectionProfileName = null;
                IntegrationViewModel.IsDynamicConnectionProfile = false;
                IntegrationViewModel.EnableConnectionSettings = false;

                if (!string.IsNullOrEmpty(integration_id))
                {
                    if (_appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.Output))
                    {
                        var context = CreateIntegrationContext();

                        _outputIntegration = _appContext.Integrations.GetIntegration(_appContext, integration_id, context, IntegrationFilters.Output);

                        // Item1 is the list of profiles offered for this integration, and Item2 is
                        // the entry chosen from the job's saved reference. When that entry is
                        // dynamic, its display name comes from the reference's Name rather than
                        // from the list.
                        var profiles_and_selection = _connectionProfilesHelper.GetProfilesAndSelectionForTarget(
                            integration_id,
                            _job.OutputConnectionProfileReference);

                        IntegrationViewModel.IntegrationName = _outputIntegration.Name;
                        IntegrationViewModel.IntegrationIsValid = true;
                        IntegrationViewModel.ConnectionProfiles = profiles_and_selection.Item1;
                        IntegrationViewModel.SelectedConnectionProfileId = profiles_and_selection.Item2.Uid;
                        IntegrationViewModel.IsDynamicConnectionProfile = profiles_and_selection.Item2.IsDynamic;
                        IntegrationViewModel.DynamicConnectionProfileName = profiles_and_selection.Item2.IsDynamic ? _job.OutputConnectionProfileReference.Name : null;

                        // Must come after _outputIntegration is assigned, because
                        // LoadConnectionSettings calls it without a null check.
                        LoadConnectionSettings(profiles_and_selection.Item2);
                    }
                }

                // Runs even when no integration was found, using the action id stored on the job,
                // so the action and import parts are always reset to match the current
                // integration.
                LoadOutputActionType(_job.ConnectorOutputActionId);
                LoadLegacyImportSettings();
            }
            finally
            {
                _selectingIntegration = false;
            }
        }

        /// <summary>
        /// Always loads the job's own connection settings first and keeps them in
        /// _localConnectionSettings, then decides what the presenter shows. The None and dynamic
        /// items show the local settings. A named profile that resolves through the app
        /// configuration shows its own settings, which the change handlers treat as read-only. A
        /// named profile that cannot be resolved falls back to the local settings. For example, a
        /// dynamic item shows local settings with editing disabled, while the None item shows them
        /// editable.
        /// </summary>
        private void LoadConnectionSettings(ConnectionProfileItem connection_profile_item)
        {
            var context = CreateIntegrationContext();

            var settings_container = new ConnectionSettingsContainerBuilder()
                .ForJob(_job);

            _localConnectionSettings = _outputIntegration.LoadConnectionSettings(
                context,
                settings_container, true);

            IIntegrationSettings selected_settings;

            if (connection_profile_item.IsNone || connection_profile_item.IsDynamic)
            {
                selected_settings = _localConnectionSettings;
            }
            else
            {
                // FindAndResolveAlias looks the Uid up in the configured connection profiles and
                // may follow an alias to another profile. The result is tested against null after
                // a cast to object, which forces a reference comparison whatever equality
                // operators the profile type defines.
                var connection_profile = new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles)
                    .FindAndResolveAlias(connection_profile_item.Uid);

                if ((object)connection_profile != null)
                {
                    var profile_settings_container = new ConnectionSettingsContainerBuilder()
                        .ForConnectionProfile(connection_profile);

                    _connectionProfileSettings = _outputIntegration.LoadConnectionSettings(
                        context,
                        profile_settings_container, true);

                    selected_settings = _connectionProfileSettings;
                }
                else
                {
                    selected_settings = _localConnectionSettings;
                }
            }

            // The presenter keeps a reference to the chosen settings object, and later code
            // compares that reference against the two settings fields to work out which source is
            // shown.
            ConnectionSettingsPresenter.LoadSettings(selected_settings);

            IntegrationViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
            // Only the None item allows editing. Dynamic items and unresolved profiles also show
            // local settings, but they are displayed disabled.
            IntegrationViewModel.EnableConnectionSettings = connection_profile_item.IsNone;

            // Has to run after LoadSettings, because it decides visibility by comparing the
            // presenter's current Settings with _localConnectionSettings.
            RefreshIntegrationAuthenticationOptions();
        }

        /// <summary>
        /// Authentication options are rebuilt whenever the presenter holds the job-local settings
        /// object itself. That is the case for None, dynamic and unresolved profiles. Any other
        /// state, including no integration, clears them.
        /// </summary>
        private void RefreshIntegrationAuthenticationOptions()
        {
            if (_outputIntegration != null && ConnectionSettingsPresenter.Settings == _localConnectionSettings)
            {
                // nb: local connection settings selected -> show authentication options
                IntegrationViewModel.AuthenticationPresenter.Load(_outputIntegration, CreateIntegrationContext(), _localConnectionSettings);
            }
            else
            {
                // nb: connection profile selected -> hide authentication options
                IntegrationViewModel.AuthenticationPresenter.Clear();
            }
        }

        /// <summary>
        /// Loads the output action for the current integration. GetActionProviderByName takes the
        /// id by ref and may replace it. The possibly adjusted id then selects the combo box item
        /// and is stored in OutputActionTypeId, so a later save writes the corrected id back to the
        /// job.
        /// </summary>
        private void LoadOutputActionType(string action_type_id)
        {
            try
            {
                _selectingActionType = true;

                OutputSettingsPresenter.Clear();
                _outputActionProvider = null;

                IntegrationViewModel.OutputActionTypes = null;
                IntegrationViewModel.OutputActionTypeName = null;

                if (_outputIntegration != null)
                {
                    var context = CreateIntegrationContext();

                    var providers = _outputIntegration.JobOutputProviders;

                    _outputActionProvider = IntegrationManager.GetActionProviderByName(
                        providers, ref action_type_id, _logger);

                    IntegrationViewModel.OutputActionTypes =
                        IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(
                            providers, action_type_id);

                    var settings_container = new ActionSettingsContainerBuilder()
                        .ForJobOutput(_job);

                    // The provider may be null when no provider matches. The presenter is then
                    // given null settings, and the name shown falls back to "Output Document", as
                    // it also does when the provider's name is empty.
                    var action_settings = _outputActionProvider?.LoadSettings(
                        context,
                        settings_container, null);

                    OutputSettingsPresenter.LoadSettings(action_settings);

                    IntegrationViewModel.OutputActionTypeId = action_type_id;
                    IntegrationViewModel.OutputActionTypeName = string.IsNullOrEmpty(_outputActionProvider?.Name)
                        ? "Output Document"
                        : _outputActionProvider?.Name;
                }
            }
            finally
            {
                _selectingActionType = false;
            }
        }

        /// <summary>
        /// Loads legacy EDRMS import settings only when the integration reports support and the
        /// user has turned on UseImportFromEdrms. It uses the first import provider the integration
        /// exposes. If there is none, the provider stays null and the presenter gets null settings.
        /// </summary>
        private void LoadLegacyImportSettings()
        {
            LegacyImportSettingsPresenter.Clear();
            _legacyImportProvider = null;

            // Reset to false first, so the option is reported as unavailable whenever no
            // integration is loaded.
            IntegrationViewModel.AllowsImportFromEdrms = false;

            if (_outputIntegration != null)
            {
                IntegrationViewModel.AllowsImportFromEdrms = _outputIntegration.SupportsLegacyImportFromEdrms();

                if (IntegrationViewModel.UseImportFromEdrms && IntegrationViewModel.AllowsImportFromEdrms)
                {
                    var context = CreateIntegrationContext();
                    _legacyImportProvider = _outputIntegration.JobImportProviders.FirstOrDefault();

                    var settings_container = new ActionSettingsContainerBuilder()
                        .ForJobLegacyImport(_job);

                    var import_settings = _legacyImportProvider?.LoadSettings(
                        context,
                        settings_container, null);

                    LegacyImportSettingsPresenter.LoadSettings(import_settings);
                }
            }
        }

        /// <summary>
        /// Copies the integration tab back into the job. It always returns true, and an exception
        /// from an integration call propagates to the caller instead of being reported through the
        /// return value.
        /// </summary>
        private bool SaveIntegrationTabSettings()
        {
            #region Basics

            // Starts from an empty reference so that a job with no loaded integration is saved
            // without any connection profile. The real reference is assigned further down only
            // when an integration exists.
            _job.OutputConnectionProfileReference = new ConnectionProfileReference();
            _job.ConnectorOutputActionId = IntegrationViewModel.OutputActionTypeId;

            // Legacy settings
            _job.ImportFromEdrms = IntegrationViewModel.UseImportFromEdrms;

            #endregion Basics

            if (_outputIntegration != null)
            {
                var context = CreateIntegrationContext();

                string connection_profile_id = IntegrationViewModel.SelectedConnectionProfileId;
                // Repeats the lookup used on selection change, and likewise throws if the selected
                // id is not in the list.
                var item = IntegrationViewModel.ConnectionProfiles.First(p =>
                    string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));

                _job.OutputConnectionProfileReference =
                    _connectionProfilesHelper.GetReferenceFromSelection(item, IntegrationViewModel.DynamicConnectionProfileName);

                // Saves whichever settings object the connection presenter holds, either the
                // job-local settings or the resolved profile's settings, into a container built
                // for this job.
                if (ConnectionSettingsPresenter.Settings != null)
                {
                    var output_settings_container = new ConnectionSettingsContainerBuilder()
                        .ForJob(_job);

                    _outputIntegration.SaveConnectionSettings(
                        context,
                        output_settings_container, ConnectionSettingsPresenter.Settings);
                }

                // The action and import settings are saved only when their providers were loaded.
                // This means import settings are written only if legacy import was enabled and
                // supported when the tab was last loaded.
                if (_outputActionProvider != null)
                {
                    var action_settings_container = new ActionSettingsContainerBuilder()
                        .ForJobOutput(_job);

                    _outputActionProvider.SaveSettings(
                        context,
                        action_settings_container, OutputSettingsPresenter.Settings);
                }

                if (_legacyImportProvider != null)
                {
                    var import_settings_container = new ActionSettingsContainerBuilder()
                        .ForJobLegacyImport(_job);

                    _legacyImportProvider.SaveSettings(
                        context,
                        import_settings_container, LegacyImportSettingsPresenter.Settings);
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors the output action presenter's setting rows and visibility flag into the view
        /// model; other property names are ignored.
        /// </summary>
        private void OutputSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(OutputSettingsPresenter.SettingViewModels):
                    IntegrationViewModel.OutputSettings = OutputSettingsPresenter.SettingViewModels;
                    break;

                case nameof(OutputSettingsPresenter.HasVisibleSettings):
                    IntegrationViewModel.HasVisibleOutputSettings = OutputSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        /// <summary>
        /// Lets the integration handle a browse request on a connection setting. Because the check
        /// compares references, it also cancels when both the presenter's settings and
        /// _connectionProfileSettings are null.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // connection profile settings are immuatable in client
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
            {
                e.Cancel = true;
                return;
            }

            // The integration receives a cancel flag starting at false and a value starting at the
            // current one. An integration that changes neither leaves the setting as it was, and
            // whatever it returns is copied back onto the event.
            bool cancel = false;
            string new_value = e.CurrentValue;

            _outputIntegration.ConnectionSettingBrowsing(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings, e.SettingId,
                ref new_value, ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = new_value;
        }

        /// <summary>
        /// Same pattern as browsing, but the integration also receives the previous value and may
        /// rewrite or veto the new value before it is applied.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            // connection profile settings are immuatable in client
            if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
            {
                e.Cancel = true;
                return;
            }

            bool cancel = false;
            string new_value = e.NewValue;

            _outputIntegration.ConnectionSettingChanging(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings, e.SettingId,
                e.PreviousValue,
                ref new_value, ref cancel);

            e.Cancel = cancel;
            e.NewValue = new_value;
        }

        /// <summary>
        /// After an accepted change this reloads the authentication options from the local
        /// settings, so they reflect the new value. When profile settings are shown it just clears
        /// them again.
        /// </summary>
        private void ConnectionSettingsPresenter_SettingChanged(object sender, SettingChangedEventArgs e)
        {
            RefreshIntegrationAuthenticationOptions();
        }


        /// <summary>
        /// Mirrors the legacy import presenter's setting rows and visibility flag into the view
        /// model.
        /// </summary>
        private void LegacyImportSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(LegacyImportSettingsPresenter.SettingViewModels):
                    IntegrationViewModel.ImportSettings = LegacyImportSettingsPresenter.SettingViewModels;
                    break;

                case nameof(LegacyImportSettingsPresenter.HasVisibleSettings):
                    IntegrationViewModel.HasVisibleImportSettings = LegacyImportSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        /// <summary>
        /// Passes the browse request to the legacy import provider, along with both the current
        /// connection settings and the import settings. Unlike the connection handlers, there is no
        /// read-only check here, and the result is copied back onto the event.
        /// </summary>
        private void LegacyImportSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            bool cancel = false;
            string new_value = e.CurrentValue;

            _legacyImportProvider.OnSettingBrowsing(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                LegacyImportSettingsPresenter.Settings, null,
                e.SettingId, ref new_value, ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = new_value;
        }

        /// <summary>
        /// Lets the legacy import provider rewrite or cancel a pending change, given the previous
        /// value and the current connection settings.
        /// </summary>
        private void LegacyImportSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            bool cancel = false;
            string new_value = e.NewValue;

            _legacyImportProvider.OnSettingChanging(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                LegacyImportSettingsPresenter.Settings, null,
                e.SettingId, e.PreviousValue,
                ref new_value, ref cancel);

            e.Cancel = cancel;
            e.NewValue = new_value;
        }

        /// <summary>
        /// Mirrors the connection presenter's setting rows and visibility flag into the view model.
        /// </summary>
        private void ConnectionSettingsPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ConnectionSettingsPresenter.SettingViewModels):
                    IntegrationViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels;
                    break;

                case nameof(ConnectionSettingsPresenter.HasVisibleSettings):
                    IntegrationViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
                    break;
            }
        }

        /// <summary>
        /// Passes a browse request on an output action setting to the action provider, with the
        /// connection settings as context, and copies back the returned value and cancel flag.
        /// </summary>
        private void OutputSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            bool cancel = false;
            string new_value = e.CurrentValue;

            _outputActionProvider.OnSettingBrowsing(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                OutputSettingsPresenter.Settings, null,
                e.SettingId, ref new_value, ref cancel);

            e.Cancel = cancel;
            e.CurrentValue = new_value;
        }

        /// <summary>
        /// Lets the output action provider rewrite or cancel a pending change to an action setting,
        /// using the previous value and the current connection settings.
        /// </summary>
        private void OutputSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            bool cancel = false;
            string new_value = e.NewValue;

            _outputActionProvider.OnSettingChanging(
                CreateIntegrationContext(),
                ConnectionSettingsPresenter.Settings,
                OutputSettingsPresenter.Settings, null,
                e.SettingId, e.PreviousValue,
                ref new_value, ref cancel);

            e.Cancel = cancel;
            e.NewValue = new_value;
        }

        /// <summary>
        /// Makes the integration tab visible before switching to it.
        /// </summary>
        private void ShowIntegrationTab()
        {
            _logger.LogDebug("Showing Integration Tab");
            IntegrationViewModel.TabVisible = true;

            _jobEditor.GoToTab(JobEditorTabs.Integration);
        }

        /// <summary>
        /// Hides the integration tab and returns the editor to the Output tab.
        /// </summary>
        private void CloseIntegrationTab()
        {
            _logger.LogDebug("Closing Integration Tab");
            IntegrationViewModel.TabVisible = false;

            _jobEditor.GoToTab(JobEditorTabs.Output);
        }

        /// <summary>
        /// Builds a new context on every call from the current state of the job and editor window.
        /// The progress factory gets the raw window handle, or IntPtr.Zero when GetWindowHandle
        /// returns null. The placeholder replacer is bound to this job, and the job's plugin system
        /// properties are passed in as ad-hoc settings.
        /// </summary>
        private IntegrationContext CreateIntegrationContext()
        {
            var context = new IntegrationContext(
                _appContext,
                new WrappedWindowReference(_jobEditor.GetWindowHandle()),
                new WinFormsItemProgressFactory(
                    WinFormsProgressManager.Instance, _jobEditor.GetWindowHandle()?.Handle ?? IntPtr.Zero, _logger),
                placeholderReplacer: JobUtil.JobPlaceholderReplacer(
                    _job, _appContext, _logger))
            {
                PluginAdhocSettings = _job.PluginSettings.SystemProperties
            };

            return context;
        }

        #region Ocr Settings

        /// <summary>
        /// Fills the OCR view model from the job. Any exception is logged and swallowed, which can
        /// leave the view model partly filled.
        /// </summary>
        private void LoadOcrTabSettings()
        {
            try
            {
                OcrViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

                // A stored threshold of 0 counts as unset and is shown as 90. For example, a
                // stored 75 is shown as 75.
                if (_job.OcrConfidenceThreshold == 0)
                    OcrViewModel.ConfidenceThreshold = 90;
                else
                    OcrViewModel.ConfidenceThreshold = _job.OcrConfidenceThreshold;

                // The stored language list is separated by semicolons, so "eng;deu" splits into
                // two names, and the result is passed through
                // OcrLanguageNames.OcrLanguagesOrDefault. Each language option is then ticked only
                // if its Name exactly matches one of the resulting entries.
                string[] ocr_languages = OcrLanguageNames.OcrLanguagesOrDefault(_job.OcrLanguage.Split(new char[] { ';' })).ToArray();

                foreach (var model in OcrViewModel.LanguageOptions)
                    model.Value = ocr_languages.Contains(model.Name);

                // Only the Use mode shows as ticked; any other stored mode shows as unticked.
                OcrViewModel.UseExistingPdfText = _job.ExtractPdfText == ExtractPdfTextModes.Use;

                OcrViewModel.DiscardPageOcrOnBadCharacters = _job.DiscardQuestionablePages;
                OcrViewModel.DiscardQuestionableWords = _job.DiscardQuestionableWords;

                // A stored percentage of 0 counts as unset and is shown as 20.
                if (_job.QuestionablePagePercentage == 0)
                    OcrViewModel.BadCharacterLimit = 20;
                else
                    OcrViewModel.BadCharacterLimit = _job.QuestionablePagePercentage;

                OcrViewModel.UseImageCleanup = _job.UseImageCleanupForOcr;
                // Image cleanup can be chosen only when the legacy OCR engine is not in use at
                // startup.
                OcrViewModel.UseImageCleanupAvailable = !_appContext.Startup.UseLegacyOcrEngine;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Writes the OCR view model back into the job. It returns false after logging if anything
        /// throws, and fields assigned before the exception stay changed.
        /// </summary>
        private bool SaveOcrTabSettings()
        {
            try
            {
                // The int cast drops any fractional part, so 89.7 would be stored as 89.
                _job.OcrConfidenceThreshold = (int)OcrViewModel.ConfidenceThreshold;

                var ocr_languages = OcrLanguageNames
                    .OcrLanguagesOrDefault(OcrViewModel.LanguageOptions.Where(x => x.Value).Select(x => x.Name));

                // Joined with the same separator the loader splits on, so ticked eng and deu are
                // saved as "eng;deu".
                _job.OcrLanguage = string.Join(";", ocr_languages);

                // Saving with the box unticked stores DoNotUse, so any stored mode other than Use
                // becomes DoNotUse after a load and save.
                _job.ExtractPdfText = OcrViewModel.UseExistingPdfText ? ExtractPdfTextModes.Use : ExtractPdfTextModes.DoNotUse;

                _job.DiscardQuestionablePages = OcrViewModel.DiscardPageOcrOnBadCharacters;
                _job.DiscardQuestionableWords = OcrViewModel.DiscardQuestionableWords;
                _job.QuestionablePagePercentage = (int)OcrViewModel.BadCharacterLimit;
                _job.UseImageCleanupForOcr = OcrViewModel.UseImageCleanup;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return false;
        }

        #endregion

        #region Output Settings

        /// <summary>
        /// Reacts to output tab edits after first passing the event to the base view-model handler.
        /// </summary>
        private void OutputViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(OutputViewModel.AdvancedCommandEnabled):
                    {
                        OutputViewModel.AdvancedCommand.RaiseCanExecuteChanged();
                        break;
                    }
                case nameof(OutputViewModel.SelectedFiletype):
                    {
                        // A null stored file type is compared as an empty string. The options
                        // below are reset only when the selection really differs from what the job
                        // holds.
                        string old_filetype = _job.ProfileFileType ?? String.Empty;

                        if (old_filetype != OutputViewModel.SelectedFiletype)
                        {
                            // When the file extension is changed, some options
                            // are incompatible and should be cancelled

                            _job.UseUncompressedColourTIFS = false;
                            _job.UseTextSearchablePdf = false;
                            _job.CorrectPdfOcrText = false;
                            _job.OcrStartPage = 0;
                            _job.OcrEndPage = 0;

                            // PDF and the listed image and document types make the job multi-page.
                            // Any other file type turns multi-page off.
                            switch (OutputViewModel.SelectedFiletype)
                            {
                                case FILE_TYPE_PDF:
                                    _job.MultiPage = true;
                                    break;

                                case FILE_TYPE_TIF:
                                case FILE_TYPE_RTF:
                                case FILE_TYPE_TXT:
                                case FILE_TYPE_XLS:
                                case FILE_TYPE_DOC:
                                case FILE_TYPE_XLSX:
                                case FILE_TYPE_DOCX:
                                    _job.MultiPage = true;
                                    break;

                                default:
                                    _job.MultiPage = false;
                                    break;
                            }

                            // Recording the new type means a repeated event for the same type
                            // skips the reset above.
                            _job.ProfileFileType = OutputViewModel.SelectedFiletype;
                        }

                        // Runs whether or not the type changed, so the file options box always
                        // matches the current selection.
                        RefreshFileOptionsBox();
                        break;
                    }
                case nameof(OutputViewModel.SelectedOutputTarget):
                    {
                        // Selecting a target also changes which naming options are allowed, since
                        // APPEND and PREPEND disable auto naming.
                        SelectOutputTarget(OutputViewModel.SelectedOutputTarget.Id);
                        UpdateOutputNamingOptions();
                        break;
                    }

                case nameof(OutputViewModel.UseAutoNaming):
                case nameof(OutputViewModel.PromptForSettings):
                    {
                        UpdateOutputNamingOptions();
                        break;
                    }

                // Both properties run the same branch, but the branch depends only on UseMd5Hash.
                // Turning the hash on saves the base filename and blanks it, and any event here
                // with the hash off restores the saved name.
                case nameof(OutputViewModel.RetainImportFilename):
                case nameof(OutputViewModel.UseMd5Hash):
                    {
                        if (OutputViewModel.UseMd5Hash)
                        {
                            _previousImageBaseFilename = OutputViewModel.BaseFilename;
                            OutputViewModel.BaseFilename = null;
                        }
                        else
                        {
                            OutputViewModel.BaseFilename = _previousImageBaseFilename;
                        }

                        UpdateOutputNamingOptions();

                        break;
                    }

                case nameof(OutputViewModel.UseDateAsBaseFileName):
                    {
                        if (OutputViewModel.UseDateAsBaseFileName)
                        {
                            _previousImageBaseFilename = OutputViewModel.BaseFilename;
                            // Saves the current base name, then replaces it with today's local
                            // date as eight digits (year, month, day) followed by an underscore.
                            // Turning the option off restores the saved name.
                            OutputViewModel.BaseFilename = DateTime.Now.ToString("yyyyMMdd_");
                        }
                        else
                        {
                            OutputViewModel.BaseFilename = _previousImageBaseFilename;
                        }

                        UpdateOutputNamingOptions();
                        break;
                    }
            }
        }

        /// <summary>
        /// Works out which naming controls are enabled. APPEND and PREPEND targets disable auto
        /// naming, while any other target, or none, enables it. Every other naming control needs
        /// UseAutoNaming. MD5 hash, date base name and retained import filename are kept mutually
        /// exclusive. For example, with auto naming and MD5 on, the date, retain, title-case,
        /// naming-options and base-filename controls are all disabled, but next number stays
        /// enabled.
        /// </summary>
        private void UpdateOutputNamingOptions()
        {
            var target_id = OutputViewModel.SelectedOutputTarget?.Id;

            if (target_id == "APPEND" || target_id == "PREPEND")
            {
                OutputViewModel.UseAutoNamingEnabled = false;
            }
            else
            {
                OutputViewModel.UseAutoNamingEnabled = true;
            }

            OutputViewModel.UseMd5HashEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseDateAsBaseFileName
                && !OutputViewModel.RetainImportFilename;

            OutputViewModel.PromptForSettingsEnabled = OutputViewModel.UseAutoNaming;

            OutputViewModel.RetainImportFilenameEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseMd5Hash
                && !OutputViewModel.UseDateAsBaseFileName;

            OutputViewModel.UseDateAsBaseFileNameEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseMd5Hash
                && !OutputViewModel.RetainImportFilename;

            OutputViewModel.UseTitleCaseEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseMd5Hash;

            OutputViewModel.FilenamingOptionsEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseMd5Hash;

            OutputViewModel.BaseFilenameEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.UseDateAsBaseFileName
                && !OutputViewModel.UseMd5Hash
                && !OutputViewModel.RetainImportFilename;

            OutputViewModel.NextNumberEnabled = OutputViewModel.UseAutoNaming
                && !OutputViewModel.RetainImportFilename;

            // Depends only on AdvancedCommandEnabled, not on any naming choice.
            OutputViewModel.DeleteLocalCopyAfterSavingEnabled = OutputViewModel.AdvancedCommandEnabled;
        }

        #endregion

    }
}
