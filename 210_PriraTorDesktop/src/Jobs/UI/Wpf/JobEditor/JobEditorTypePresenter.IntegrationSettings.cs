/*
 * Loads the job editor's Integration, OCR and Output tabs from `_job` into their view models, and
 * saves them back into `_job`. Integration settings flow through `_outputIntegration` and the
 * action providers it exposes, and each provider call gets its own new `IntegrationContext`.
 * Events from the settings presenters are forwarded to the integration or provider, and any
 * changed value or cancel flag is copied back to the event. On the Output tab, property changes go
 * through `OutputViewModel_PropertyChanged`, which updates `_job` and then calls
 * `UpdateOutputNamingOptions` to recompute which naming controls are enabled.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using Common;
using Common.Extensions;

using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.FileSystem;
using PriraTor.Core.Common.Naming;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Abstractions;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Wpf.Framework;
using PriraTor.Desktop.UI.Wpf.Shell;
using PriraTor.Documents.Processing.Abstractions;
using PriraTor.Primitives.Extensions.Strings;
using PriraTor.UI.Wpf.Framework;

using Configuration.Models;

using Microsoft.Extensions.Logging;

using System.Windows.Controls;

using ValueBackedComboBoxItem = PriraTor.Desktop.Common.ValueBackedComboBoxItem<string>;

internal partial class JobEditorTypePresenter : PresenterBaseDeprecated<JobTypeViewModel, UserControl>,
                                        IJobEditorTypePresenter
{
  /// <summary>
  /// Rebuilds the output action section. It clears the presenter and provider, and only when an
  /// output integration exists does it resolve the provider, fill the combo items and load that
  /// provider's settings from the job's output container. With no integration, the tab keeps an
  /// empty type list and an empty name.
  /// </summary>
  private void LoadOutputActionType(string action_type_id)
  {
    // `_selectingActionType` stays set for the whole rebuild, and the `finally` block clears it
    // even when a provider call throws.
    _selectingActionType = true;

    try
    {
      OutputSettingsPresenter.Clear();
      _outputActionProvider = null;

      IntegrationViewModel.OutputActionTypes = new List<PriraTor.Desktop.Common.ValueBackedComboBoxItem<string>>();
      IntegrationViewModel.OutputActionTypeName = string.Empty;

      if (_outputIntegration != null)
      {
        var context = CreateIntegrationContext();
        var action_providers = _outputIntegration.JobOutputProviders;

        // The id is passed by ref, so after this call `action_type_id` holds the value the manager
        // settled on. That value marks the combo item and is stored in `OutputActionTypeId` below.
        // The provider may be null, which is why later lines use `?.`.
        _outputActionProvider = IntegrationManager.GetActionProviderByName(action_providers, ref action_type_id, _logger);
        IntegrationViewModel.OutputActionTypes = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(action_providers, action_type_id);

        var job_action_settings_container = new ActionSettingsContainerBuilder().ForJobOutput(_job);
        // With no provider, `action_settings` is null, and `null` is what the presenter receives.
        var action_settings = _outputActionProvider?.LoadSettings(context, job_action_settings_container);
        OutputSettingsPresenter.LoadSettings(action_settings);

        IntegrationViewModel.OutputActionTypeId = action_type_id;
        // Falls back to "Output Document" when no provider was found or the provider's `Name` is
        // null or empty.
        IntegrationViewModel.OutputActionTypeName = string.IsNullOrEmpty(_outputActionProvider?.Name) ? "Output Document" : _outputActionProvider.Name;
      }
    }
    finally
    {
      _selectingActionType = false;
    }
  }

  /// <summary>
  /// Import settings load only when the integration reports legacy EDRMS import support and the
  /// user has turned it on. Otherwise the presenter stays cleared and `_legacyImportProvider` stays
  /// null, so `SaveIntegrationTabSettings` skips saving import settings.
  /// </summary>
  private void LoadLegacyImportSettings()
  {
    LegacyImportSettingsPresenter.Clear();
    _legacyImportProvider = null;

    IntegrationViewModel.AllowsImportFromEdrms = false;

    if (_outputIntegration != null)
    {
      IntegrationViewModel.AllowsImportFromEdrms = _outputIntegration.SupportsLegacyImportFromEdrms();

      if (IntegrationViewModel.UseImportFromEdrms && IntegrationViewModel.AllowsImportFromEdrms)
      {
        var context = CreateIntegrationContext();

        // Only the first import provider is used. An empty list gives null, and the presenter then
        // receives null settings.
        _legacyImportProvider = _outputIntegration.JobImportProviders.FirstOrDefault();

        var job_action_settings_container = new ActionSettingsContainerBuilder().ForJobLegacyImport(_job);
        var action_settings = _legacyImportProvider?.LoadSettings(context, job_action_settings_container);
        LegacyImportSettingsPresenter.LoadSettings(action_settings);
      }
    }
  }

  /// <summary>
  /// Writes the integration tab back into `_job`. The reference is replaced with a new empty one
  /// first, so with no integration the job ends up with an empty reference. The method returns true
  /// whenever it finishes, and exceptions are not caught here.
  /// </summary>
  private bool SaveIntegrationTabSettings()
  {
    // SAVE INTEGRATION
    _job.OutputConnectionProfileReference = new ConnectionProfileReference();
    _job.ConnectorOutputActionId = IntegrationViewModel.OutputActionTypeId;
    _job.ImportFromEdrms = IntegrationViewModel.UseImportFromEdrms;

    if (_outputIntegration != null)
    {
      var context = CreateIntegrationContext();

      // find the connection profile
      var connection_profile_id = IntegrationViewModel.SelectedConnectionProfileId;
      // `First` throws unless a profile whose `Uid` matches the selected id exists. The match
      // ignores case under the current culture.
      var selected_item = IntegrationViewModel.ConnectionProfiles.First(p => string.Equals(p.Uid, connection_profile_id, StringComparison.CurrentCultureIgnoreCase));
      _job.OutputConnectionProfileReference = _connectionProfilesHelper.GetReferenceFromSelection(selected_item, IntegrationViewModel.DynamicConnectionProfileName);

      // SAVE CONNECTION SETTINGS
      if (ConnectionSettingsPresenter.Settings != null)
      {
        // Connection, output and import settings are each saved only when their settings object or
        // provider is non-null, and all three share the one context created above.
        var job_connection_settings_container = new ConnectionSettingsContainerBuilder().ForJob(_job);
        _outputIntegration.SaveConnectionSettings(context, job_connection_settings_container, ConnectionSettingsPresenter.Settings);
      }

      // SAVE OUTPUT ACTION SETTINGS
      if (_outputActionProvider != null)
      {
        var job_action_settings_container = new ActionSettingsContainerBuilder().ForJobOutput(_job);
        _outputActionProvider.SaveSettings(context, job_action_settings_container, OutputSettingsPresenter.Settings);
      }

      // SAVE IMPORT ACTION SETTINGS
      if (_legacyImportProvider != null)
      {
        var job_import_settings_container = new ActionSettingsContainerBuilder().ForJobLegacyImport(_job);
        _legacyImportProvider.SaveSettings(context, job_import_settings_container, LegacyImportSettingsPresenter.Settings);
      }
    }

    return true;
  }

  private void OutputSettingsPresenter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    switch (e.PropertyName)
    {
      case "SettingViewModels":
        IntegrationViewModel.OutputSettings = OutputSettingsPresenter.SettingViewModels;
        break;
      case "HasVisibleSettings":
        IntegrationViewModel.HasVisibleOutputSettings = OutputSettingsPresenter.HasVisibleSettings;
        break;
    }
  }

  private void ConnectionSettingsPresenter_SettingBrowsing(object sender, SettingBrowsingEventArgs e)
  {
    // This is a reference comparison. When the presenter holds the connection profile's own
    // settings object, browsing is refused before the integration is asked.
    if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
    {
      e.Cancel = true;
      return;
    }

    var cancel = false;
    var value = e.CurrentValue;
    // Value and cancel flag are passed by ref. Both are copied back into the event args, so the
    // presenter sees any replaced value or veto from the integration.
    _outputIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, e.SettingId, ref value, ref cancel);

    e.Cancel = cancel;
    e.CurrentValue = value;
  }

  private void ConnectionSettingsPresenter_SettingChanging(object sender, SettingChangingEventArgs e)
  {
    // Changes are refused under the same rule as browsing: the settings object belonging to the
    // connection profile is not edited here.
    if (ConnectionSettingsPresenter.Settings == _connectionProfileSettings)
    {
      e.Cancel = true;
      return;
    }

    var cancel = false;
    var value = e.NewValue;
    // Both the previous and the proposed value reach the integration. Only the proposed value and
    // the cancel flag can come back.
    _outputIntegration.ConnectionSettingChanging(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, e.SettingId, e.PreviousValue, ref value, ref cancel);

    e.Cancel = cancel;
    e.NewValue = value;
  }

  private void ConnectionSettingsPresenter_SettingChanged(object sender, SettingChangedEventArgs e)
  {
    // If an authentication setting has changed then we need to refresh the list of integration authentications available for the user to select

    RefreshIntegrationAuthenticationOptions();
  }

  /// <summary>
  /// Copies the two presenter properties the view binds to onto `IntegrationViewModel`; other
  /// property names are ignored.
  /// </summary>
  private void LegacyImportSettingsPresenter_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs? e)
  {
    switch (e.PropertyName)
    {
      case "SettingViewModels":
        IntegrationViewModel.ImportSettings = LegacyImportSettingsPresenter.SettingViewModels;
        break;
      case "HasVisibleSettings":
        IntegrationViewModel.HasVisibleImportSettings = LegacyImportSettingsPresenter.HasVisibleSettings;
        break;
    }
  }

  private void LegacyImportSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs? e)
  {
    var cancel = false;
    var value = e.CurrentValue;
    // Unlike the connection handlers, there is no profile check here. The import provider receives
    // the current connection settings alongside the import settings, and its value and cancel
    // results are copied back to the event.
    _legacyImportProvider.OnSettingBrowsing(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, LegacyImportSettingsPresenter.Settings, null, e.SettingId, ref value, ref cancel);

    e.Cancel = cancel;
    e.CurrentValue = value;
  }

  private void LegacyImportSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs? e)
  {
    var cancel = false;
    var value = e.NewValue;
    // Same ref round-trip as browsing; the provider sees the old value and may replace the new one
    // or cancel the change.
    _legacyImportProvider.OnSettingChanging(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, LegacyImportSettingsPresenter.Settings, null, e.SettingId, e.PreviousValue, ref value, ref cancel);

    e.Cancel = cancel;
    e.NewValue = value;
  }

  private void ConnectionSettingsPresenter_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs? e)
  {
    // The connection presenter's setting list and visibility flag are mirrored the same way as for
    // output and import.
    switch (e.PropertyName)
    {
      case "SettingViewModels":
        IntegrationViewModel.ConnectionSettings = ConnectionSettingsPresenter.SettingViewModels;
        break;
      case "HasVisibleSettings":
        IntegrationViewModel.HasVisibleConnectionSettings = ConnectionSettingsPresenter.HasVisibleSettings;
        break;
    }
  }

  private void OutputSettingsPresenter_SettingBrowsing(object? sender, SettingBrowsingEventArgs? e)
  {
    var cancel = false;
    var value = e.CurrentValue;
    // Output browsing uses the same pattern as import browsing, routed to the output action
    // provider with the output settings.
    _outputActionProvider.OnSettingBrowsing(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, OutputSettingsPresenter.Settings, null, e.SettingId, ref value, ref cancel);

    e.Cancel = cancel;
    e.CurrentValue = value;
  }

  private void OutputSettingsPresenter_SettingChanging(object? sender, SettingChangingEventArgs? e)
  {
    var cancel = false;
    var value = e.NewValue;
    // The provider may rewrite `NewValue` or set `Cancel`, and both results are written back to
    // the event args.
    _outputActionProvider.OnSettingChanging(CreateIntegrationContext(), ConnectionSettingsPresenter.Settings, OutputSettingsPresenter.Settings, null, e.SettingId, e.PreviousValue, ref value, ref cancel);

    e.Cancel = cancel;
    e.NewValue = value;
  }

  private void ShowIntegrationTab()
  {
    _logger.LogDebug("Showing Integration Tab");

    IntegrationViewModel.TabVisible = true;
    // Showing the tab makes it visible before navigating to it.
    _jobEditor.GoToTab(JobEditorTabs.Integration);
  }

  private void CloseIntegrationTab()
  {
    _logger.LogDebug("Closing Integration Tab");

    IntegrationViewModel.TabVisible = false;
    // Closing hides the Integration tab and returns the editor to the Output tab.
    _jobEditor.GoToTab(JobEditorTabs.Output);
  }

  /// <summary>
  /// Builds a new context on each call, so it captures the editor's current window handle and a
  /// placeholder replacer built from `_job` at that moment. When no window handle is available, the
  /// progress factory gets `IntPtr.Zero`.
  /// </summary>
  private IntegrationContext CreateIntegrationContext()
  {
    var context = new IntegrationContext(
      _appContext,
      new WrappedWindowReference(_jobEditor.GetWindowHandle()),
      new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, _jobEditor.GetWindowHandle()?.Handle ?? System.IntPtr.Zero, _logger),
      JobUtil.JobPlaceholderReplacer(_job, _appContext, _logger),
      false)
    {
      // Plugin ad hoc settings are taken from the job's plugin system properties each time the
      // context is built.
      PluginAdhocSettings = _job.PluginSettings.SystemProperties
    };

    return context;
  }

  private void LoadOcrTabSettings()
  {
    try
    {
      OcrViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

      // A stored threshold of zero is treated as unset and shows 90. For example, 0 loads as 90,
      // and 75 loads as 75.
      if (_job.OcrConfidenceThreshold == 0)
      {
        OcrViewModel.ConfidenceThreshold = 90;
      }
      else
      {
        OcrViewModel.ConfidenceThreshold = _job.OcrConfidenceThreshold;
      }

      // The stored language string is split on semicolons, so "eng;deu" becomes two entries before
      // `OcrLanguagesOrDefault` is applied. Each language option is then ticked when its `Name`
      // matches an entry exactly.
      var languages = _job.OcrLanguage.Split(new char[] { ';' }).OcrLanguagesOrDefault().ToArray();

      foreach (LanguageOption option in OcrViewModel.LanguageOptions)
      {
        option.Value = languages.Contains(option.Name);
      }

      // Only `UseIfAvailable` ticks the box. Any other stored mode shows as unticked.
      OcrViewModel.UseExistingPdfText = _job.ExtractPdfText == ExtractPdfTextModes.UseIfAvailable;
      OcrViewModel.DiscardPageOcrOnBadCharacters = _job.DiscardQuestionablePages;
      OcrViewModel.DiscardQuestionableWords = _job.DiscardQuestionableWords;

      // As with the threshold, zero means unset and shows a bad-character limit of 20.
      if (_job.QuestionablePagePercentage == 0)
      {
        OcrViewModel.BadCharacterLimit = 20;
      }
      else
      {
        OcrViewModel.BadCharacterLimit = _job.QuestionablePagePercentage;
      }

      OcrViewModel.UseImageCleanup = _job.UseImageCleanupForOcr;
      // The image cleanup option is offered only when the application is not started with the
      // legacy OCR engine.
      OcrViewModel.UseImageCleanupAvailable = !_appContext.Startup.UseLegacyOcrEngine;
    }
    catch (Exception ex)
    {
      // Errors are logged and swallowed, so the tab can be left partly loaded.
      _logger.LogError("{ex}", ex);
    }
  }

  private bool SaveOcrTabSettings()
  {
    try
    {
      _job.OcrConfidenceThreshold = (int)OcrViewModel.ConfidenceThreshold;
      // The ticked language names go through `OcrLanguagesOrDefault` and are joined with
      // semicolons, the same form the load method splits.
      var ocrLanguages = OcrViewModel.LanguageOptions.Where(x => x.Value).Select(x => x.Name).OcrLanguagesOrDefault();

      _job.OcrLanguage = string.Join(";", ocrLanguages);
      // Only two modes are ever written, so an unticked box saves `Never`.
      _job.ExtractPdfText = OcrViewModel.UseExistingPdfText ? ExtractPdfTextModes.UseIfAvailable : ExtractPdfTextModes.Never;
      _job.DiscardQuestionablePages = OcrViewModel.DiscardPageOcrOnBadCharacters;
      _job.DiscardQuestionableWords = OcrViewModel.DiscardQuestionableWords;
      _job.QuestionablePagePercentage = (int)OcrViewModel.BadCharacterLimit;
      _job.UseImageCleanupForOcr = OcrViewModel.UseImageCleanup;

      return true;
    }
    catch (Exception ex)
    {
      // On failure the method returns false, but any assignments made before the exception remain
      // on `_job`.
      _logger.LogError("{ex}", ex);
    }

    return false;
  }

  private void OutputViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    // The base view model handler runs before the output-specific handling.
    base.OnViewModelPropertyChanged(sender, e);

    switch (e.PropertyName)
    {
      case "AdvancedCommandEnabled":
        OutputViewModel.AdvancedCommand.RaiseCanExecuteChanged();
        break;
      case "SelectedFiletype":
        // A null stored file type counts as empty, so the first real selection always counts as a
        // change.
        var previousFiletype = _job.ProfileFileType ?? string.Empty;
        // Only an actual change resets colour TIF, searchable PDF, OCR text correction and the OCR
        // page range, then sets `MultiPage`. `MultiPage` is true for the listed types and false
        // for any other. Storing the new type in `ProfileFileType` means reselecting the same type
        // resets nothing, though `RefreshFileOptionsBox` runs either way.
        if (previousFiletype != OutputViewModel.SelectedFiletype)
        {
          _job.UseUncompressedColourTIFS = false;
          _job.UseTextSearchablePdf = false;
          _job.CorrectPdfOcrText = false;
          _job.OcrStartPage = 0;
          _job.OcrEndPage = 0;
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

          previousFiletype = OutputViewModel.SelectedFiletype;
          _job.ProfileFileType = previousFiletype;
        }

        RefreshFileOptionsBox();
        break;
      case "SelectedOutputTarget":
        // Applies the new target, then recomputes naming options, because `APPEND` and `PREPEND`
        // targets disable auto naming.
        this.SelectOutputTarget(OutputViewModel.SelectedOutputTarget.Id);
        
        UpdateOutputNamingOptions();
        break;
      case "UseAutoNaming":
      case "PromptForSettings":
        UpdateOutputNamingOptions();
        break;
      case "RetainImportFilename":
      case "UseMd5Hash":
        // Both properties reach this branch, but it tests only `UseMd5Hash`. Turning MD5 on saves
        // the base filename and clears it; any other case here restores the saved name.
        if (OutputViewModel.UseMd5Hash) 
        {
          _previousImageBaseFilename = OutputViewModel.BaseFilename;
          OutputViewModel.BaseFilename = string.Empty;
        } 
        else 
        {
          OutputViewModel.BaseFilename = _previousImageBaseFilename;
        }
        UpdateOutputNamingOptions();
        break;
      case "UseDateAsBaseFileName":
        // Turning date naming on saves the current base filename and replaces it with today's date
        // as eight digits followed by an underscore. Turning it off restores the saved name.
        if (OutputViewModel.UseDateAsBaseFileName)
        {
          _previousImageBaseFilename = OutputViewModel.BaseFilename;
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

  /// <summary>
  /// Recomputes the enabled state of every naming control from the current values. MD5, date-based
  /// and retain-import naming each disable the others. For example, with `UseAutoNaming` on and
  /// `UseMd5Hash` on, retain import, date, title case, file naming options and base filename are
  /// all disabled. Next number stays enabled unless retain import filename is set.
  /// </summary>
  private void UpdateOutputNamingOptions()
  {
    var outputTargetId = OutputViewModel.SelectedOutputTarget?.Id;


    // Only the auto-naming checkbox's enabled state depends on the target. The flags below read
    // `UseAutoNaming` itself.
    if (outputTargetId == "APPEND" || outputTargetId == "PREPEND")
    {
      OutputViewModel.UseAutoNamingEnabled = false;
    }
    else
    {
      OutputViewModel.UseAutoNamingEnabled = true;
    }

    OutputViewModel.UseMd5HashEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseDateAsBaseFileName && !OutputViewModel.RetainImportFilename;
    OutputViewModel.PromptForSettingsEnabled = OutputViewModel.UseAutoNaming;
    OutputViewModel.RetainImportFilenameEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseMd5Hash && !OutputViewModel.UseDateAsBaseFileName;
    OutputViewModel.UseDateAsBaseFileNameEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseMd5Hash && !OutputViewModel.RetainImportFilename;
    OutputViewModel.UseTitleCaseEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseMd5Hash;
    OutputViewModel.FilenamingOptionsEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseMd5Hash;

    OutputViewModel.BaseFilenameEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.UseDateAsBaseFileName && !OutputViewModel.UseMd5Hash && !OutputViewModel.RetainImportFilename;
    OutputViewModel.NextNumberEnabled = OutputViewModel.UseAutoNaming && !OutputViewModel.RetainImportFilename;

    // Deleting the local copy is enabled exactly when the advanced command is.
    OutputViewModel.DeleteLocalCopyAfterSavingEnabled = OutputViewModel.AdvancedCommandEnabled;
  }

  private void LoadOutputTabSettings()
  {
    try
    {
      // Like the OCR tab, this tab is hidden when only the restricted scan tab should be shown.
      OutputViewModel.TabVisible = !_jobEditor.SetupParams.OnlyShowRestrictedScanTab;

      var outputTargets = AvailableOutputTargets(_appContext);

      // The comparison ignores case under the current culture. When the job's integration type is
      // not among the available targets, it is appended as a `NotFound` option, so the job's
      // current target can still be shown and selected.
      if (!outputTargets.Any(i => string.Equals(_job.IntegrationType, i.Id, StringComparison.CurrentCultureIgnoreCase)))
      {
        outputTargets.Add(new OutputTargetOption
        {
          Id = _job.IntegrationType,
          Name = _job.IntegrationType,
          NotFound = true
        });
      }
      OutputViewModel.OutputTargets = outputTargets;

      // A Lite license gets the shorter file type list, which the file type check below relies on.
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

      OutputViewModel.OutputFolder = new JobDefaultValues(_appContext).ExpandOutputDirectoryOrDefault(_job.DefOutputDirectory);

      this.SelectOutputTarget(_job.IntegrationType);

      OutputViewModel.UseAutoNaming = _job.UseAutoNaming;
      OutputViewModel.RetainImportFilename = _job.RetainImportFilename;
      OutputViewModel.PromptForSettings = _job.PromptForJobOutputSettings;

      OutputViewModel.UseMd5Hash = _job.UseMD5_AsFilename;
      OutputViewModel.UseSubdirectoryToo = _job.RetainImportSubdirectory;
      OutputViewModel.UseDateAsBaseFileName = _job.UseDateAsBaseFileName;
      OutputViewModel.UseTitleCase = _job.ForceTitleCaseFilename;
      OutputViewModel.SelectedFilenamingOption = _job.ExistingFileAction;
      OutputViewModel.NextNumber = _job.ImageBaseNumber;
      OutputViewModel.FillZeros = _job.ImageBaseNumberFillZeros;
      // With date naming, the base filename is recomputed from today. If the stored name is
      // non-empty and differs from today's prefix, `NextNumber` restarts at 1; an empty stored
      // name keeps the stored number. `_previousImageBaseFilename` is emptied, so turning date
      // naming off clears the base filename.
      if (_job.UseDateAsBaseFileName)
      {
        _previousImageBaseFilename = string.Empty;
        OutputViewModel.BaseFilename = DateTime.Now.ToString("yyyyMMdd_");

        if (!string.IsNullOrEmpty(_job.ImageBaseFilename))
        {
          if (_job.ImageBaseFilename != DateTime.Now.ToString("yyyyMMdd_"))
          {
            OutputViewModel.NextNumber = 1;
          }
        }
      }
      else if (_job.UseMD5_AsFilename || _job.RetainImportFilename)
      {
        // MD5 and retain-import naming use no base filename, so both the field and the saved copy
        // are blank.
        _previousImageBaseFilename = string.Empty;
        OutputViewModel.BaseFilename = string.Empty;
      }
      else
      {
        _previousImageBaseFilename = _job.ImageBaseFilename;
        OutputViewModel.BaseFilename = _job.ImageBaseFilename;
      }

      // check whether the filetype is valid for this license

      if (!string.IsNullOrEmpty(_job.ProfileFileType) && OutputViewModel.Filetypes.Contains(_job.ProfileFileType))
      {
        OutputViewModel.SelectedFiletype = _job.ProfileFileType;
      }
      else
      {
        _logger.LogWarning("Profile file type {job_ProfileFileType:l} is not available, using {FILE_TYPE_TIF:l} instead", _job.ProfileFileType, FILE_TYPE_TIF);
        OutputViewModel.SelectedFiletype = FILE_TYPE_TIF;
      }

      OutputViewModel.DiscardBatchHeaderPage = _job.DiscardBatchHeaderPage;
      // `First` throws if the job's discard type has no matching entry in
      // `AvailableDiscardPagesTypes`. The catch below would then log it and leave the rest of the
      // tab unloaded.
      OutputViewModel.SelectedDiscardPagesType = OutputViewModel.AvailableDiscardPagesTypes.First(v => v.DiscardPagesType == _job.DiscardPagesOptions.DiscardType);
      OutputViewModel.NumberOfPagesToDiscard = _job.DiscardPagesOptions.PagesToDiscard;

      OutputViewModel.DeleteLocalCopyAfterSaving = _job.DeleteAfterSave;

      OutputViewModel.HorizontalResolution = _job.OutputDensityH;
      OutputViewModel.VerticalResolution = _job.OutputDensityV;

      OutputViewModel.SelectOutputFolderCommand = new DelegateCommand(OutputFolderSelect);
      OutputViewModel.ResetOutputFolderCommand = new DelegateCommand(ResetImportAndOutputFolder);
      // The advanced command can execute only while `AdvancedCommandEnabled` is true. The property
      // handler raises `CanExecuteChanged` when that flag changes.
      OutputViewModel.AdvancedCommand = new DelegateCommand(OutputAdvanced, () => OutputViewModel.AdvancedCommandEnabled);
      OutputViewModel.FiletypeOptionsCommand = new DelegateCommand(OutputFileTypeOptions);

      // Naming options and file options are recomputed once, after every value above has been set.
      UpdateOutputNamingOptions();
      RefreshFileOptionsBox();

      base.ViewModel.CommitEnabled = _job.OutputCommitDocument;

      // The handler is attached only after all values are loaded. That way, the assignments above
      // do not pass through it, for example the file type change that would reset the OCR flags.
      OutputViewModel.PropertyChanged += OutputViewModel_PropertyChanged;
    }
    catch (Exception ex)
    {
      // Load errors are logged and swallowed, which can leave the tab partly populated and the
      // handler unsubscribed.
      _logger.LogError("{ex}", ex);
    }
  }
}
