/*
 * Runs the workstation options window. OnInitialise copies the live application configuration held
 * by the shared app context into a new OptionsViewModel, and wires each button to a command that
 * is disabled while the view model's IsBusy flag is set. Once the view has loaded, server ID
 * counter names are fetched. Once content has rendered, a connection profiles presenter is built
 * over a deep clone of the connection profiles, and the identifier previews are refreshed. Saving
 * checks a few inputs, writes each section back into the same configuration object, serialises it,
 * and then rebuilds lookup sources if their options changed. Service maintenance relaunches the
 * current executable with command-line switches, asking for elevation when the user lacks admin
 * rights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Progress;
using PriraTor.Core.Common.Utils;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Email;
using PriraTor.Core.Integrations;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Scheduling;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Migrations;
using PriraTor.Desktop.Auditing.UI;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.IO.Windows;
using PriraTor.Desktop.JobButtons;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Options;
using PriraTor.Environment.Windows;
using PriraTor.Integrations;
using PriraTor.IO;
using PriraTor.Scanning;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.WebServices.Utils.Http;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using FluentResults;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using NodaTime;
using Forms = System.Windows.Forms;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// Presenter for OptionsView. It also gives child presenters a native window handle and runs their
/// waitable tasks; the routing web, integration services and connection profiles presenters each
/// receive this instance in their constructors.
/// </summary>
internal class OptionsPresenter
  : PresenterWindow<
      OptionsViewModel,
      OptionsView>
    , IPresenterWindowHandle
    , IUserWaitableTaskExecutor {
  /// <summary>
  /// Shared context whose AppConfig is both the source the form is filled from and the object every
  /// save section writes into. Changes are made to this live instance before anything is
  /// serialised.
  /// </summary>
  readonly Core.Common.AppContext _appContext;
  readonly ILogger _logger;
  /// <summary>
  /// Child presenters for the routing web and integration services sections. They are built in the
  /// constructor, initialised at the end of OnInitialise, validated in ValidateServerSettings and
  /// saved in SaveServerSettings.
  /// </summary>
  readonly RoutingWebPresenter _routingWebPresenter;
  readonly IntegrationServicesPresenter _integrationServicesPresenter;
  (bool, int) GetAuthorityServerLookupTableOptions(Core.Common.AppContext app_context)
    => (app_context.AppConfig.UseAuthorityServerTables
      , app_context.AppConfig.AuthorityServerLookupTablesCacheExpirationTimeInSeconds);

  readonly IGlobalCountersService _globalCounters;
  /// <summary>
  /// Null until LoadIntegrationSettings first succeeds. It is replaced after every successful
  /// migration and read by SaveIntegrationSettings. If building it throws, the error is only logged
  /// and the field keeps its earlier value.
  /// </summary>
  ConnectionProfilesPresenter _connectionProfilesPresenter;
  /// <summary>
  /// Cached WinForms wrapper around the WPF window handle, filled on first use of the WindowHandle
  /// property.
  /// </summary>
  Forms.IWin32Window? _windowHandle;
  /// <summary>
  /// Holds a source only while IUserWaitableTaskExecutor.ExecuteAsync is running; otherwise it is
  /// null, which CancelCurrentTask checks for.
  /// </summary>
  CancellationTokenSource? _cancellationTokenSource;

  /// <summary>
  /// Builds the two child presenters from the ServerSettings and IntegrationServices sections of
  /// the configuration. It does not touch the view; that happens in OnInitialise and the view event
  /// handlers.
  /// </summary>
  public OptionsPresenter(
    Core.Common.AppContext app_context,
    IWindowPositioner window_positioner,
    IGlobalCountersService global_counters,
    ILogger logger)
    : base(window_positioner) {
    _appContext = app_context;
    _logger = logger;
    _routingWebPresenter = new RoutingWebPresenter(logger, app_context.AppConfig.ServerSettings, app_context, this);
    _integrationServicesPresenter = new IntegrationServicesPresenter(logger, app_context.AppConfig.IntegrationServices, app_context, this);
    _globalCounters = global_counters;
  }

  /// <summary>
  /// Fills a new view model from the configuration and creates every command. Commands passed to
  /// Register are tied to property names, so their enabled state is re-checked whenever one of
  /// those properties changes.
  /// </summary>
  protected override void OnInitialise() {
    var config = _appContext.AppConfig;

    // The can_execute lambdas below read ViewModel only when they are evaluated. By then the
    // finished object has been assigned, so referring to ViewModel inside this initializer is only
    // valid within those lambdas.
    ViewModel = new OptionsViewModel {
      // License
      IsProLicensed = _appContext.License.IsPro,
      IsKfiLicensed = _appContext.License.LicensedForKfi,
      AuditEnabled = _appContext.License.LicensedForAudit,
      // Audit
      AuditDatabaseType = config.AuditDatabaseType == Configuration.Models.AuditDatabaseType.Microsoft ?
        AuditDatabaseType.Network :
        AuditDatabaseType.Local,
      AuditCalculatedDirectory = new AuditDirectoryQuery(_appContext).Execute(),
      AuditCustomDirectory = new AuditDirectoryQuery(_appContext).Execute(),
      AuditOdbcDsn = config.AuditOdbcDsn ?? string.Empty,
      AuditOdbcUser = config.AuditOdbcUser ?? string.Empty,
      AuditOdbcPassword = config.AuditOdbcPassword is not null ? (string)config.AuditOdbcPassword : string.Empty,
      AuditOdbcUsingAccessDatabase = config.AuditOdbcUsingAccessDatabase,
      AuditInitialiseDatabase = CreateAndRegisterWithBusy(InitialiseAuditDatabase, "Initialise Audit Database"),
      AuditBrowseLocalDirectory = CreateAndRegisterWithBusy(BrowseAuditDirectory, "Browse Audit Directory"),
      AuditBrowseNetworkDsn = CreateAndRegisterWithBusy(BrowseAuditDsn, "Browse Audit ODBC DSN"),
      // Configuration
      ApplicationDataDirectory = _appContext.CommonDataFolder,
      ExploreApplicationDataDirectory = CreateAndRegisterWithBusy(ExploreCommonDataFolder, "Explore Common Data Folder"),
      // Authority Server
      AuthorityServerIsEditable = _appContext.AuthorityServer.SettingsSource != Core.AuthorityServer.AuthorityServerSettingsSource.Concurrent,
      AuthorityServerUrl = _appContext.AuthorityServer.ServerEndpoint?.BaseAddress?.ToString() ?? string.Empty,
      AuthorityServerApiKey = _appContext.AuthorityServer.ServerEndpoint?.ApiKey ?? string.Empty,
      AuthorityServerTenantId = _appContext.AuthorityServer.ServerEndpoint?.TenantId ?? string.Empty,
      TestAuthorityServerConnection = Register(
        new AsyncDelegateCommand(
          () => LoggedBusyAsyncActionWrapper(ConfigTestAuthorityServer, "Test Authority Server Connection"),
          () => !ViewModel.IsBusy
            && (!string.IsNullOrEmpty(ViewModel.AuthorityServerUrl)))
        , nameof(OptionsViewModel.IsBusy), nameof(OptionsViewModel.AuthorityServerUrl)),
      OpenEasInDefaultWebBrowser = Register(
        new DelegateCommand(action: () => LoggedBusyActionWrapper(OpenEasInDefaultWebBrowser, "Open EAS in Default Web Browser"), () => !ViewModel.IsBusy && (!string.IsNullOrEmpty(ViewModel.AuthorityServerUrl))), nameof(OptionsViewModel.IsBusy), nameof(OptionsViewModel.AuthorityServerUrl)),
      AuthorityServerUrlDetails = _appContext.AuthorityServer.SettingsSource == Core.AuthorityServer.AuthorityServerSettingsSource.Concurrent
        ? "*This address is set by your concurrent license and cannot be changed"
        : string.Empty,
      AuthorityServerTables = config.UseAuthorityServerTables,
      LookupTablesCacheExpirationTime = config.AuthorityServerLookupTablesCacheExpirationTimeInSeconds,
      DiscoveryProfileCacheUpdateInterval = config.AuthorityServerDiscoveryProfileCacheUpdateInterval,
      // Notifications
      SmtpHost = config.SmtpHost,
      SmtpPort = config.SmtpPort.ToString(),
      SmtpLogin = config.SmtpLogin,
      SmtpPassword = (string)config.SmtpPassword,
      SmtpSendersName = config.SmtpSendersName,
      SmtpReplyAddress = config.SmtpReplyAddress,
      SmtpReturnReceipt = config.SmtpReturnReceipt,
      TestSmtp = CreateAndRegisterWithBusy(TestSmtp, "Test SMTP"),
      RoutingEmailOnAbort = config.RoutingEmailOnAbort,
      RoutingAbortEmailAddress = config.RoutingAbortEmailAddress,
      RoutingAbortAttachLog = config.RoutingAbortAttachLog,
      RoutingTimeoutMinutes = config.RouteTimeout.LimitMinutes,
      RoutingTimeoutEmailNotification = config.RouteTimeout.EmailNotification,
      RoutingTimeoutEmailAddresses = config.RouteTimeout.EmailAddresses,
      // Common Job Settings
      CreateInputJobSubfolders = config.CreateInputJobFolders,
      CreateOutputJobSubfolders = config.CreateOutputJobFolders,
      PromptToCreateKfiAndUpload = config.PromptToCreateKfiAndUpload,
      UseJobButtonInterface = config.UseJobButtonInterface,
      MoveToNextJobButton = config.JobButtons.MoveToNextJobButton,
      ShowMenuPage = config.JobButtons.UseJobButtonMenuPage,
      ShowScanForm = config.JobButtons.ShowInitialScanForm,
      ClearJobButtons = CreateAndRegisterWithBusy(ClearJobButtons, "Clear Job Buttons"),
      AssignJobButtons = CreateAndRegisterWithBusy(AssignJobButtons, "Assign Job Buttons"),
      // Identifiers
      GenerateBatchIdentifiers = config.BatchIdentifierSource != BatchIdentifierSources.None,
      BatchPrefix = config.BatchPrefix ?? string.Empty,
      LocalBatchIdentifierPadding = config.BatchIdentifierPadding,
      DisplayIdentifiersAtBatchStart = config.DisplayBatchIdentifiersAtScanBatchStart,
      GenerateDocumentIdentifiers = config.DocumentIdentifierSource != BatchIdentifierSources.None,
      LocalDocumentIdentifierPadding = config.DocumentIdentifierPadding,
      LocalDailyDocumentIdentifierPadding = config.DailyDocumentIdentifierPadding,
      // Scanning
      SelectScanner = CreateAndRegisterWithBusy(SelectScanner, "Select Scanner"),
      RefreshLocalBatchIdentifierPreview = CreateAndRegisterWithBusy(RefreshLocalBatchIdentifierPreview, "Refresh Local Batch Identifier Preview"),
      RefreshLocalDocumentIdentifierPreview = CreateAndRegisterWithBusy(RefreshLocalDocumentIdentifierPreview, "Refresh Local Document Identifier Preview"),
      RefreshLocalDailyDocumentIdentifierPreview = CreateAndRegisterWithBusy(RefreshLocalDailyDocumentIdentifierPreview, "Refresh Local Daily Document Identifier Preview"),
      SetLocalBatchIdentifierValue = CreateAndRegisterWithBusy(SetLocalBatchIdentifierValue, "Set Local Batch Identifier Value"),
      SetLocalDocumentIdentifierValue = CreateAndRegisterWithBusy(SetLocalDocumentIdentifierValue, "Set Local Document Identifier Value"),
      SetLocalDailyDocumentIdentifierValue = CreateAndRegisterWithBusy(SetLocalDailyDocumentIdentifierValue, "Set Local Daily Document Identifier Value"),
      DefaultPagesToScan = config.PagesToScanDefault,
      UseScanProfiles = config.UseScanProfiles,
      UseDefaultScanner = config.UseDefaultScanner,
      DefaultScanner = config.DefaultScanner ?? string.Empty,
      ScanViewerLayout = new() {
        ColumnCount = config.ScanViewerLayout.ColumnCount,
        RowCount = config.ScanViewerLayout.RowCount,
        LastPageHoldDelay = config.ScanViewerLayout.LastPageHoldDelay
      },
      // Security
      ChangeSystemPasswords = CreateAndRegisterWithBusy(ChangeSystemPasswords, "Change System Passwords"),
      LocalLogin = config.LocalLogin,
      LocalUserAdmin = CreateAndRegisterWithBusy(LocalUserAdmin, "Local User Admin"),
      LdapLogin = config.LDAPLogin,
      LdapHostPort1 = config.LDAPHostPort ?? string.Empty,
      LdapHostPort2 = config.LDAPHost2Port ?? string.Empty,
      LdapBaseDn = config.LDAPBaseDN ?? string.Empty,
      TestLdapLogin = CreateAndRegisterWithBusy(TestLdapLogin, "Test LDAP Login"),
      CloseInactiveSession = config.CloseInactiveSession,
      InactivityTimeout = config.InactivityTimeout.ToString(),
      ServerName = config.ServerSettings.Name,
      ServerDescription = config.ServerSettings.Description,
      InstallRoutingService = CreateAndRegisterWithBusy(InstallRoutingService, "Install Routing Service"),
      UninstallRoutingService = CreateAndRegisterWithBusy(UninstallRoutingService, "Install Routing Service"),
      UpdateRoutingServiceDescription = CreateAndRegisterWithBusy(UpdateRoutingServiceDescription, "Update Routing Service Description"),
      InstallBrilelinService = CreateAndRegisterWithBusy(InstallBrilelinService, "Install BRILELIN Service"),
      UninstallBrilelinService = CreateAndRegisterWithBusy(UninstallBrilelinService, "Install BRILELIN Service"),
      UpdateBrilelinServiceDescription = CreateAndRegisterWithBusy(UpdateBrilelinServiceDescription, "Update BRILELIN Service Description"),
      // Viewer
      ShowStartupHintsScreen = config.ShowStartupHints,
      FitToWindow = config.FitToWindow,
      RunOtherApplicationDuringStartup = config.DisplayOtherAppOnStartup,
      OtherApplicationPath = config.OtherAppPath is not null ? (string)config.OtherAppPath : string.Empty,
      VisibilityAccessibilityMode = config.VisualAccessibilityMode,
      UseDualRoutingMode = config.UseDualRoutingMode,
      AllowNonBatchSeparators = config.AllowNonBatchSeparators,
      AllowNonBatchBcrSeparators = config.AllowNonBatchBcrSeparators,
      BrowseOtherApplicationPath = CreateAndRegisterWithBusy(BrowseOtherApplicationPath, "Browse Other Application Path"),
      MigrationTools = new ObservableCollectionPlus<MigrationToolViewModel>(new[] {
        new MigrationToolViewModel {
            // Each migration tool entry pairs a display name and description with a busy-guarded
            // command that builds a migrator and ends in RunMigration.
            Name = "Migrate Objective Plugin to Objective Nexus",
            Description =
              "Migrate from legacy Objective ECM integration to Objective Nexus",
            Command = CreateAndRegisterWithBusy(
              MigrateObjectivePluginToNexus, "Migrate Objective Plugin Settings")
          }
        , new MigrationToolViewModel {
            Name = "Migrate Objective Plugin to Objective WebTalk+",
            Description =
              "Migrate from legacy Objective ECM integration to Objective WebTalk+",
            Command = CreateAndRegisterWithBusy(
              MigrateObjectivePluginToWebTalkPlus, "Migrate Objective Plugin Settings")
          }
        , new MigrationToolViewModel {
          Name = "Migrate AlraVia Content Server Settings",
          Description =
            "Migrate all usage of AlraVia Content Server connector to AlraVia Content Server REST connector.\r\nThe original connector uses WCF services that are no longer supported by AlraVia for Content Server 23 and higher.",
          Command = CreateAndRegisterWithBusy(
            MigrateAlraViaContentServerConnectorToRest, "Migrate AlraVia Content Server Settings")
        }, new MigrationToolViewModel {
            Name = "Migrate AlraVia Content Manager (COM SDK) to AlraVia Content Manager (.NET SDK)",
            Description =
              "Migrate all usage of AlraVia Content Manager (COM SDK) connector to AlraVia Content Manager (.NET SDK) connector.",
            Command = CreateAndRegisterWithBusy(
              MigrateHPRecordsManagerConnectorToTrimNet, "Migrate AlraVia Content Manager Settings")
          }
        , new MigrationToolViewModel {
            Name = "Configure Field Enhancements for Optimal OCR Results",
            Description =
              "Configure recommended enhancements on all KFI Fields and Registration Points for optimal OCR results",
            Command = CreateAndRegisterWithBusy(
              ConfigureFieldEnhancementsForOptimalOcrResults, "Configure Field Enhancements for Optimal OCR Results")
          } })
      // Other
      , SaveAndClose = Register(new DelegateCommand(SaveSettingsAndClose, () => ViewModel.ServerIdsLoaded && !ViewModel.IsBusy),
        nameof(OptionsViewModel.ServerIdsLoaded), nameof(OptionsViewModel.IsBusy)),
      Save = Register(new DelegateCommand(
          () => LoggedBusyActionWrapper(() => SaveSettings(), "Save Settings")
        , () => ViewModel.ServerIdsLoaded && !ViewModel.IsBusy)
        , nameof(OptionsViewModel.ServerIdsLoaded), nameof(OptionsViewModel.IsBusy))
      , Cancel = CreateAndRegisterWithBusy(() => View.Close(), "Cancel")
      , CancelTask = Register(new DelegateCommand(CancelCurrentTask, () => ViewModel.ShowWaitSpinner),
        nameof(OptionsViewModel.ShowWaitSpinner))
    };

    // The title depends on ServerName set above; OnViewModelPropertyChanged recomputes it when
    // ServerName changes.
    ViewModel.WindowTitle = GenerateWindowTitle();

    // First throws if no entry matches the configured value. Every value stored in the
    // configuration for these five selections must therefore have a matching entry in the view
    // model's option lists, or the window fails to initialise.
    ViewModel.AuditDatabaseSelectedLocation = ViewModel.AuditDatabaseLocations.First(
      l => l.Location == config.AuditDatabaseLocation);
    ViewModel.SmtpSelectedAuthenticationMethod = ViewModel.EmailAuthenticationTypes.First(
      a => a.AuthenticationMethod == config.SmtpAuthMethod);
    ViewModel.SmtpSelectedSecurityType = ViewModel.EmailSecurityTypes.First(
      s => s.SecurityType == config.SmtpSecurityType);
    ViewModel.SelectedLookupsBackingDatabase = ViewModel.LookupsBackingDatabases.First(
      d => d.DatabaseType == config.LookupsBackingDatabase);
    ViewModel.SelectedKioskMode = ViewModel.KioskModes.First(k => k.Mode == config.KioskMode);
    // The child presenters are initialised after the main view model exists, and their view models
    // are attached as sub-view-models for their tabs.
    _routingWebPresenter.Initialise();
    ViewModel.RoutingWeb = _routingWebPresenter.InternalViewModel;
    _integrationServicesPresenter.Initialise();
    ViewModel.IntegrationServices = _integrationServicesPresenter.InternalViewModel;
  }

  /// <summary>
  /// Builds the connection profiles presenter over a deep clone of the configured profiles, so
  /// edits made in the form reach the configuration only through SaveIntegrationSettings. It needs
  /// the native window handle, so it is called from ContentRendered and again after a migration,
  /// not from OnInitialise. Any exception is logged and swallowed.
  /// </summary>
  void LoadIntegrationSettings() {
    try {
      // Reading WindowHandle forces the native window to be created if it does not exist yet, and
      // caches the wrapper.
      var winforms_window = WindowHandle;

      // The clone is what the presenter edits. On save, the configuration's list is emptied and
      // refilled from the presenter's result rather than updated in place.
      var connection_profiles_clone =
        _appContext.AppConfig.ConnectionProfiles.DeepClone();

      // Placeholder replacer for the current user session and the server identity taken from
      // ServerSettings; it is handed to integrations through the context below.
      var placeholder_replacer
        = PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext),
          ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger);

      // The integration context wraps the WinForms handle twice: once as a window reference for
      // dialogs and once as the owner for item progress windows.
      var integrationContext
        = new IntegrationContext(
          _appContext,
          new WrappedWindowReference(winforms_window),
          new WinFormsItemProgressFactory(
            WinFormsProgressManager.Instance,
            winforms_window.Handle,
            _logger),
          placeholder_replacer,
          false);

      // Window manager adapter handed to the connection profiles presenter for document review
      // windows.
      var review_document_window_adapter =
        new WindowManagerAdapterDeprecated(
          _appContext,
          _logger);

      _connectionProfilesPresenter =
        new ConnectionProfilesPresenter(
          _logger,
          connection_profiles_clone,
          _appContext.Integrations,
          integrationContext,
          review_document_window_adapter,
          _appContext.ConnectorServices.CreateTokenRepository(),
          this,
          winforms_window);
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
    }
  }

  /// <summary>
  /// Action overload: wraps the action in LoggedBusyActionWrapper, enables it only while not busy,
  /// and registers it against IsBusy so buttons grey out and return as the flag flips.
  /// </summary>
  IDelegateCommand CreateAndRegisterWithBusy(Action action, string action_name)
    => Register(
      new DelegateCommand(
        action: () => LoggedBusyActionWrapper(action, action_name),
        can_execute: () => !ViewModel.IsBusy), nameof(OptionsViewModel.IsBusy));

  // Creates a command testing against IsBusy and registers with the property changed so it can refresh against IsBusy
  IDelegateCommand CreateAndRegisterWithBusy(Func<Task> action, string action_name)
    => Register(
      new AsyncDelegateCommand(
        action: () => LoggedBusyAsyncActionWrapper(action, action_name),
        can_execute: () => !ViewModel.IsBusy), nameof(OptionsViewModel.IsBusy));

  /// <summary>
  /// Sets IsBusy for the duration of the action, which disables every busy-guarded command. Any
  /// exception is logged and shown in a box titled "Failed to" plus the action name. The finally
  /// block always clears IsBusy, even when the action set it itself.
  /// </summary>
  void LoggedBusyActionWrapper(Action action, string action_name) {
    ViewModel.IsBusy = true;
    try {
      action.Invoke();
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
      MessageBox.Show(
        ex.Message,
        $"Failed to {action_name}",
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }
    finally {
      ViewModel.IsBusy = false;
    }
  }

  /// <summary>
  /// Async counterpart. IsBusy stays true across the await, so other commands remain disabled until
  /// the task completes or throws.
  /// </summary>
  async Task LoggedBusyAsyncActionWrapper(Func<Task> action, string action_name) {
    ViewModel.IsBusy = true;
    try {
      await action();
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
      MessageBox.Show(
        ex.Message,
        $"Failed to {action_name}",
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }
    finally {
      ViewModel.IsBusy = false;
    }
  }

  /// <summary>
  /// This method retrieves the IDs associated with the batch and document identifier counters.
  ///
  /// It then loads the dropdown menus that display the loaded counters.
  /// </summary>
  /// <returns> True if the call is succcessful. False if an exception is thrown.</returns>
  async Task<bool> LoadServerIdNames() {
    // Counter names are read from the service after the update call whether or not it reported
    // success, so an earlier list is still shown on failure.
    try {
      // Clear any previous message in order to display only status message on last call
      ViewModel.ServerIdCounterMessage = string.Empty;
      // The success flag is returned to the caller; the service's update message is shown either
      // way.
      var success = await _appContext.IdCounterService.UpdateIDCountersFromServerAsync();

      ViewModel.ServerIdCounterMessage = _appContext.IdCounterService.IDCounterUpdateMessage;

      var batchServerIdCounterNames = _appContext.IdCounterService.IDCounterNames
        .Select(n => new ServerIdCounterModel {DisplayName = n, Name = n}).ToList();

      // Index 0 is the "(none)" choice with an empty Name. SaveCommonJobSettings treats an empty
      // Name as using a local counter instead of a server one.
      batchServerIdCounterNames.Insert(0, new ServerIdCounterModel { DisplayName = "(none)", Name = string.Empty } );

      // A separate list holding the same model instances, so a "(missing)" entry appended for one
      // dropdown does not appear in the other.
      var documentServerIdCounterNames = batchServerIdCounterNames.ToList();

      // A null configured name is compared as empty and matches "(none)". Example: a configured
      // batch counter "Invoices" that the server no longer lists yields a model with Name
      // "Invoices", DisplayName "(missing) Invoices" and IsMissing set. It is appended to the end
      // so the selection stays valid and saving keeps the original name.
      var selectedBatchServerIdCounter = batchServerIdCounterNames.FirstOrDefault(
        c => c.Name == (_appContext.AppConfig.ServerBatchIdCounterName ?? string.Empty)) ?? new ServerIdCounterModel() {
          Name = _appContext.AppConfig.ServerBatchIdCounterName,
          DisplayName = $"(missing) {_appContext.AppConfig.ServerBatchIdCounterName}",
          IsMissing = true
      };

      if (selectedBatchServerIdCounter.IsMissing) {
        batchServerIdCounterNames.Add(selectedBatchServerIdCounter);
      }

      // Same lookup for the document counter, done against its own list so a missing entry is
      // added only there.
      var selectedDocumentServerIdCounter = documentServerIdCounterNames.FirstOrDefault(
        c => c.Name == (_appContext.AppConfig.ServerDocIdCounterName ?? string.Empty)) ?? new ServerIdCounterModel() {
          Name = _appContext.AppConfig.ServerDocIdCounterName,
          DisplayName = $"(missing) {_appContext.AppConfig.ServerDocIdCounterName}",
          IsMissing = true
      };

      if (selectedDocumentServerIdCounter.IsMissing) {
        documentServerIdCounterNames.Add(selectedDocumentServerIdCounter);
      }

      ViewModel.BatchServerIdCounterNames = batchServerIdCounterNames.ToArray();
      ViewModel.DocumentServerIdCounterNames = documentServerIdCounterNames.ToArray();

      ViewModel.SelectedBatchServerIdCounter = selectedBatchServerIdCounter;
      ViewModel.SelectedDocumentServerIdCounter = selectedDocumentServerIdCounter;

      return success;
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
      return false;
    }
    finally {
      // Runs on success and on failure. Save and SaveAndClose can execute only once this flag is
      // set, so saving is possible even if the server could not be reached.
      ViewModel.ServerIdsLoaded = true;
    }
  }

  /// <summary>
  /// The title combines the server name with the fixed "Workstation Options" caption.
  /// </summary>
  string GenerateWindowTitle()
    => new AppWindowTitle(ViewModel.ServerName, "Workstation Options").Value;

  /// <summary>
  /// Loaded starts the server counter lookup; ContentRendered loads the integration settings that
  /// need a native handle and refreshes the identifier previews.
  /// </summary>
  protected override void OnAttachViewEvents() {
    WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
    FenveTiaOrWindow.AttachAnyTestingEvents(View);

    View.Loaded += View_Loaded;
    View.ContentRendered += View_ContentRendered;
  }

  /// <summary>
  /// Async void event handler. LoadServerIdNames catches its own exceptions, and its success flag
  /// is ignored here.
  /// </summary>
  async void View_Loaded(object sender, EventArgs e) {
    await LoadServerIdNames();
  }

  /// <summary>
  /// LoadIntegrationSettings must run before the presenter's view model is read. The three previews
  /// are awaited one after another, not in parallel.
  /// </summary>
  async void View_ContentRendered(object sender, EventArgs e) {
    LoadIntegrationSettings();
    ViewModel.ConnectionProfiles = _connectionProfilesPresenter.ViewModel;
    await RefreshLocalBatchIdentifierPreview();
    await RefreshLocalDocumentIdentifierPreview();
    await RefreshLocalDailyDocumentIdentifierPreview();
  }

  protected override void OnAttachViewModelEvents() { }

  /// <summary>
  /// Keeps derived values in step with edits. Example: changing LocalBatchIdentifierPadding reruns
  /// the batch preview. Toggling GenerateDocumentIdentifiers refreshes both the document and daily
  /// document previews, because both depend on IsLocalDocumentIdCounter.
  /// </summary>
  protected override async void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
    base.OnViewModelPropertyChanged(sender, e);

    switch (e.PropertyName) {
      case nameof(OptionsViewModel.GenerateBatchIdentifiers)
      or nameof(OptionsViewModel.LocalBatchIdentifierPadding):
        await RefreshLocalBatchIdentifierPreview();
        break;

      case nameof(OptionsViewModel.GenerateDocumentIdentifiers):
        await RefreshLocalDocumentIdentifierPreview();
        await RefreshLocalDailyDocumentIdentifierPreview();
        break;

      case nameof(OptionsViewModel.LocalDocumentIdentifierPadding):
        await RefreshLocalDocumentIdentifierPreview();
        break;

      case nameof(OptionsViewModel.LocalDailyDocumentIdentifierPadding):
        await RefreshLocalDailyDocumentIdentifierPreview();
        break;

      case nameof(OptionsViewModel.AuditDatabaseSelectedLocation):
        // Custom leaves the calculated directory unchanged. Local uses the machine-wide
        // application data folder and Roaming uses the per-user roaming folder, each followed by
        // the organisation and application instance names. Any other value falls back to the
        // common data folder.
        switch (ViewModel.AuditDatabaseSelectedLocation.Location) {
          case AuditDatabaseLocations.Custom:
            break;

          case AuditDatabaseLocations.Local:
            ViewModel.AuditCalculatedDirectory =
              PathUtil.Combine(
                System.Environment.GetFolderPath(
                  System.Environment.SpecialFolder.CommonApplicationData),
                ApplicationInstance.ApplicationInfo.OrganisationName,
                ApplicationInstance.ApplicationInfo.ApplicationInstanceName);

            break;

          case AuditDatabaseLocations.Roaming:
            ViewModel.AuditCalculatedDirectory =
              PathUtil.Combine(
                System.Environment.GetFolderPath(
                  System.Environment.SpecialFolder.ApplicationData),
                ApplicationInstance.ApplicationInfo.OrganisationName,
                ApplicationInstance.ApplicationInfo.ApplicationInstanceName);

            break;

          default:
            ViewModel.AuditCalculatedDirectory = _appContext.CommonDataFolder;
            break;
        }

        break;

      // Keeps the window title in step with the server name being typed.
      case nameof(OptionsViewModel.ServerName):
        ViewModel.WindowTitle = GenerateWindowTitle();
        break;
    }
  }

  /// <summary>
  /// Not routed through LoggedBusyActionWrapper; it manages IsBusy and error display itself. The
  /// window closes only when SaveSettings returns true, so a validation failure leaves it open with
  /// the user's values intact.
  /// </summary>
  void SaveSettingsAndClose() {
    ViewModel.IsBusy = true;
    try {
      if (SaveSettings()) {
        ViewModel.IsBusy = false;
        View.Close();
      }
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
      MessageBox.Show(
        ex.Message,
        "Failed to Save Settings",
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }
    finally {
      ViewModel.IsBusy = false;
    }
  }

  /// <summary>
  /// Checks run before any configuration is changed, so a rejected value leaves the configuration
  /// untouched. If SaveIntegrationSettings fails, the audit and configuration sections have already
  /// been applied to the in-memory configuration, but nothing is serialised.
  /// </summary>
  bool SaveSettings() {
    int pages_to_scan = ViewModel.DefaultPagesToScan;
    // Accepted range is 1 to 999 inclusive. For example, 0 or 1000 shows the message, logs a
    // warning and aborts the save.
    if (pages_to_scan is < 1 or > 999) {
      var message = $"Invalid number of pages to scan '{ViewModel.DefaultPagesToScan}' specified.";
      MessageBox.Show(
        message,
        ApplicationInstance.ApplicationInfo.ApplicationName,
        MessageBoxButton.OK,
        MessageBoxImage.Exclamation);
      _logger.LogWarning("{message}", message);
      return false;
    }

    // Quotes are rejected here; the prefix is trimmed later when stored.
    if (ViewModel.BatchPrefix.Contains('"') || ViewModel.BatchPrefix.Contains('\'')) {
      var message = "Batch prefix cannot contain single ' or double quotes \" - invalid value is " + ViewModel.BatchPrefix;
      MessageBox.Show(
        message,
        ApplicationInstance.ApplicationInfo.ApplicationName,
        MessageBoxButton.OK,
        MessageBoxImage.Exclamation);
      _logger.LogWarning("{message}", message);
      return false;
    }

    // Child presenter validation, which only applies when routing is licensed.
    if (!ValidateServerSettings())
      return false;

    (bool authority_server_tables, int authority_server_tables_cache_expiry)
      = GetAuthorityServerLookupTableOptions(_appContext);
    // Snapshot of the authority server table flag and cache expiry, taken before
    // SaveConfigSettings overwrites them, so OnSaved can tell whether the lookup source needs
    // rebuilding.
    var previous_authority_server_table_options
      = (authority_server_tables, authority_server_tables_cache_expiry);

    // Same snapshot for the lookups backing database, compared in OnSaved.
    var previous_lookups_backing_database = _appContext.AppConfig.LookupsBackingDatabase;

    SaveAuditSettings();
    SaveConfigSettings();
    var success = SaveIntegrationSettings();
    if (!success)
      return false;

    SaveEmailSettings();
    SaveCommonJobSettings();
    SaveSecuritySettings();
    SaveViewerSettings();
    SaveServerSettings();

    // Serialised only after every section has been applied; the post-save reactions run
    // afterwards.
    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
    OnSaved(previous_authority_server_table_options, previous_lookups_backing_database);
    return true;
  }

  /// <summary>
  /// Reacts to changed lookup options. Example: tables enabled with a 300-second expiry changed to
  /// 600 removes the authority server source and registers it again with a 600-second TimeSpan. If
  /// tables are switched off, the source is removed and not added back.
  /// </summary>
  void OnSaved(
    (bool authority_server_tables, int authority_server_tables_cache_expiry) previous_authority_server_table_options,
    LookupsBackingDatabase previous_lookups_backing_database) {
    // Lookups are reinitialised before the authority server source is removed and re-registered on
    // _appContext.Lookups.
    if (_appContext.AppConfig.LookupsBackingDatabase != previous_lookups_backing_database) {
      _appContext.InitialiseLookups();
    }

    (bool authority_server_tables, int authority_server_tables_cache_expiry)
      = GetAuthorityServerLookupTableOptions(_appContext);

    var current_authority_server_table_options
      = (authority_server_tables, authority_server_tables_cache_expiry);

    if (previous_authority_server_table_options.authority_server_tables != current_authority_server_table_options.authority_server_tables ||
        previous_authority_server_table_options.authority_server_tables_cache_expiry != current_authority_server_table_options.authority_server_tables_cache_expiry) {

      var lookups_factory = new LookupsFactory(_logger);

      lookups_factory.RemoveAuthorityServerSource(_appContext.Lookups);

      if (current_authority_server_table_options.authority_server_tables) {
        var cache_expiration_time = TimeSpan.FromSeconds(current_authority_server_table_options.authority_server_tables_cache_expiry);
        lookups_factory.RegisterAuthorityServerSource(_appContext.Lookups, _appContext.AuthorityServer, cache_expiration_time);
      }
    }
  }

  /// <summary>
  /// Checks the routing web section first, then integration services, and shows only the first
  /// failure. Without a routing licence it always returns true.
  /// </summary>
  bool ValidateServerSettings() {
    if (_appContext.License.LicensedForRouting) {
      var valid = _routingWebPresenter.Validate();
      if (!valid.IsValid) {
        MessageBox.Show(
          valid.FailReason,
          ApplicationInstance.ApplicationInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation);
        return false;
      }

      valid = _integrationServicesPresenter.Validate();
      if (!valid.IsValid) {
        MessageBox.Show(
          valid.FailReason,
          ApplicationInstance.ApplicationInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation);
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Maps the form to audit configuration: Network is stored as Microsoft and anything else as
  /// Default, mirroring the reverse mapping used when loading. A directory is stored only for the
  /// Custom location; otherwise an empty path setting is stored. InitialiseAuditDatabase also calls
  /// this.
  /// </summary>
  void SaveAuditSettings() {
    var config = _appContext.AppConfig;

    var config_database_type = ViewModel.AuditDatabaseType == AuditDatabaseType.Network
      ? Configuration.Models.AuditDatabaseType.Microsoft
      : Configuration.Models.AuditDatabaseType.Default;

    var config_directory = ViewModel.AuditDatabaseSelectedLocation.Location == AuditDatabaseLocations.Custom
      ? new PathSetting(ViewModel.AuditCustomDirectory)
      : PathSetting.Empty;

    // Must be computed before the assignments below, since it compares the old configuration
    // values with the form values.
    var audit_settings_changed
      = config.AuditDatabaseType != config_database_type
        || config.AuditDatabaseLocation != ViewModel.AuditDatabaseSelectedLocation.Location
        || config.AuditDirectory.Value != config_directory.Value
        || config.AuditOdbcDsn != ViewModel.AuditOdbcDsn
        || config.AuditOdbcUser != ViewModel.AuditOdbcUser
        || config.AuditOdbcPassword.Value != ViewModel.AuditOdbcPassword
        || config.AuditOdbcUsingAccessDatabase != ViewModel.AuditOdbcUsingAccessDatabase;

    config.AuditDatabaseType = config_database_type;
    config.AuditDatabaseLocation = ViewModel.AuditDatabaseSelectedLocation.Location;
    config.AuditDirectory = config_directory;
    config.AuditOdbcDsn = ViewModel.AuditOdbcDsn;
    config.AuditOdbcUser = ViewModel.AuditOdbcUser;
    config.AuditOdbcPassword = new SecretSetting(ViewModel.AuditOdbcPassword);
    config.AuditOdbcUsingAccessDatabase = ViewModel.AuditOdbcUsingAccessDatabase;

    // The writer's provider is rebuilt only when some audit value differs, and it is built from
    // the configuration just written.
    if (audit_settings_changed) {
      var provider = SelectAuditDatabase.ProviderFrom(_appContext, _logger);
      _appContext.AuditDatabaseWriter.UpdateProvider(provider);
    }
  }

  /// <summary>
  /// Authority server address, key and tenant are written, and pushed to the live authority server,
  /// only when they do not come from a concurrent license, matching AuthorityServerIsEditable. The
  /// table, cache and backing database options are always written.
  /// </summary>
  void SaveConfigSettings() {
    var config = _appContext.AppConfig;

    if (_appContext.AuthorityServer.SettingsSource != Core.AuthorityServer.AuthorityServerSettingsSource.Concurrent) {
      config.AuthorityServerUrl = ViewModel.AuthorityServerUrl;
      config.AuthorityServerApiKey = ViewModel.AuthorityServerApiKey;
      config.AuthorityServerTenantId = ViewModel.AuthorityServerTenantId;

      _appContext.AuthorityServer.SetAuthorityServerUrl(
        ViewModel.AuthorityServerUrl,
        ViewModel.AuthorityServerTenantId,
        ViewModel.AuthorityServerApiKey);
    }

    config.UseAuthorityServerTables = ViewModel.AuthorityServerTables;
    config.AuthorityServerLookupTablesCacheExpirationTimeInSeconds = ViewModel.LookupTablesCacheExpirationTime;
    config.AuthorityServerDiscoveryProfileCacheUpdateInterval = ViewModel.DiscoveryProfileCacheUpdateInterval;
    config.LookupsBackingDatabase = ViewModel.SelectedLookupsBackingDatabase.DatabaseType;
  }

  /// <summary>
  /// Records each existing profile's name by Uid before the list is replaced, saves the presenter's
  /// profiles, and then renames references for any profile whose name changed. Example: Uid "a1"
  /// saved as "Archive" and now named "Archive 2" has its references renamed. Any exception,
  /// including ToDictionary meeting a duplicate Uid, is logged and returns false.
  /// </summary>
  bool SaveIntegrationSettings() {
    try {
      var config = _appContext.AppConfig;


      // Build mapping of uid to name for all connection profiles
      var original_name_map = config.ConnectionProfiles
        .Where(p => !string.IsNullOrEmpty(p.Meta.Uid))  // Skip the new unsaved connections
        .ToDictionary(p => p.Meta.Uid, p => p.Name);  // Use UID as key to find original name

      // Update all of the service connection profiles
      var result = _connectionProfilesPresenter.Save();
      var success = result.success;

      if (success) {
        // The list is cleared and refilled, so the configuration keeps the same list instance.
        config.ConnectionProfiles.Clear();
        config.ConnectionProfiles.AddRange(result.newProfiles);

        // Profiles with no earlier Uid are not in the map and are skipped; names are compared
        // case-sensitively under the current culture.
        foreach (var newConnection in config.ConnectionProfiles) {
          if (original_name_map.TryGetValue(newConnection.Meta.Uid, out var originalName) &&
              !string.Equals(newConnection.Name, originalName, StringComparison.CurrentCulture)) {
            ConfigurationReferenceRenamer.RenameConnectionProfileReferences(
              config, originalName, newConnection.Name, newConnection.Meta.Uid, _logger);
          }
        }
      }

      return success;
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
      return false;
    }
  }

  /// <summary>
  /// Copies the notification fields into the configuration without serialising. TestSmtp also uses
  /// it to test the values currently in the form.
  /// </summary>
  void SaveEmailSettings() {
    var config = _appContext.AppConfig;

    config.SmtpHost = ViewModel.SmtpHost;
    // A port that does not parse, such as empty or "abc", is stored as 25.
    config.SmtpPort = int.TryParse(ViewModel.SmtpPort, out var port) ? port : 25;
    config.SmtpLogin = ViewModel.SmtpLogin;
    config.SmtpPassword = new SecretSetting(ViewModel.SmtpPassword);
    config.SmtpAuthMethod = ViewModel.SmtpSelectedAuthenticationMethod.AuthenticationMethod;
    config.SmtpSecurityType = ViewModel.SmtpSelectedSecurityType.SecurityType;
    config.SmtpSendersName = ViewModel.SmtpSendersName;
    config.SmtpReplyAddress = ViewModel.SmtpReplyAddress;
    config.SmtpReturnReceipt = ViewModel.SmtpReturnReceipt;
    config.RoutingEmailOnAbort = ViewModel.RoutingEmailOnAbort;
    config.RoutingAbortEmailAddress = ViewModel.RoutingAbortEmailAddress;
    config.RoutingAbortAttachLog = ViewModel.RoutingAbortAttachLog;
    config.RouteTimeout.LimitMinutes = ViewModel.RoutingTimeoutMinutes;
    config.RouteTimeout.EmailNotification = ViewModel.RoutingTimeoutEmailNotification;
    config.RouteTimeout.EmailAddresses = ViewModel.RoutingTimeoutEmailAddresses;
  }

  /// <summary>
  /// Identifier source rule: generation off gives None; on with the "(none)" counter, whose Name is
  /// empty, gives Local; on with any named counter, including a "(missing)" one, gives Server. The
  /// selected counter name is stored in every case.
  /// </summary>
  void SaveCommonJobSettings() {
    var config = _appContext.AppConfig;

    config.CreateInputJobFolders = ViewModel.CreateInputJobSubfolders;
    config.CreateOutputJobFolders = ViewModel.CreateOutputJobSubfolders;
    config.PromptToCreateKfiAndUpload = ViewModel.PromptToCreateKfiAndUpload;

    if (ViewModel.GenerateBatchIdentifiers) {
      config.BatchIdentifierSource = string.IsNullOrEmpty(ViewModel.SelectedBatchServerIdCounter.Name)
        ? BatchIdentifierSources.Local
        : BatchIdentifierSources.Server;
    }
    else {
      config.BatchIdentifierSource = BatchIdentifierSources.None;
    }

    config.ServerBatchIdCounterName = ViewModel.SelectedBatchServerIdCounter.Name;
    config.BatchPrefix = ViewModel.BatchPrefix.Trim();
    config.BatchIdentifierPadding = ViewModel.LocalBatchIdentifierPadding;
    config.DisplayBatchIdentifiersAtScanBatchStart = ViewModel.DisplayIdentifiersAtBatchStart;

    if (ViewModel.GenerateDocumentIdentifiers) {
      config.DocumentIdentifierSource = string.IsNullOrEmpty(ViewModel.SelectedDocumentServerIdCounter.Name)
        ? BatchIdentifierSources.Local
        : BatchIdentifierSources.Server;
    }
    else {
      config.DocumentIdentifierSource = BatchIdentifierSources.None;
    }

    config.ServerDocIdCounterName = ViewModel.SelectedDocumentServerIdCounter.Name;
    config.DocumentIdentifierPadding = ViewModel.LocalDocumentIdentifierPadding;
    config.DailyDocumentIdentifierPadding = ViewModel.LocalDailyDocumentIdentifierPadding;

    config.UseJobButtonInterface = ViewModel.UseJobButtonInterface;
    config.JobButtons.MoveToNextJobButton = ViewModel.MoveToNextJobButton;

    // Computed before the flag is overwritten, so the job button page resets to 0 only when the
    // menu page setting goes from off to on.
    var switched_to_job_buttons_display
      = !config.JobButtons.UseJobButtonMenuPage && ViewModel.ShowMenuPage;

    config.JobButtons.UseJobButtonMenuPage = ViewModel.ShowMenuPage;
    if (switched_to_job_buttons_display) {
      config.JobButtons.JobButtonPage = 0;
    }

    config.JobButtons.ShowInitialScanForm = ViewModel.ShowScanForm;

    // Scanning
    _appContext.AppConfig.PagesToScanDefault = ViewModel.DefaultPagesToScan;
    _appContext.AppConfig.UseScanProfiles = ViewModel.UseScanProfiles;
    _appContext.AppConfig.UseDefaultScanner = ViewModel.UseDefaultScanner;
    _appContext.AppConfig.DefaultScanner = ViewModel.DefaultScanner;

    // A fresh layout object is built rather than sharing the view model's instance with the
    // configuration.
    _appContext.AppConfig.ScanViewerLayout = new() {
      ColumnCount = ViewModel.ScanViewerLayout.ColumnCount,
      RowCount = ViewModel.ScanViewerLayout.RowCount,
      LastPageHoldDelay = ViewModel.ScanViewerLayout.LastPageHoldDelay
    };
  }

  /// <summary>
  /// Exceptions here are only logged, and the rest of the save continues.
  /// </summary>
  void SaveSecuritySettings() {
    try {
      var config = _appContext.AppConfig;

      config.LocalLogin = ViewModel.LocalLogin;
      config.LDAPLogin = ViewModel.LdapLogin;
      config.LDAPHostPort = ViewModel.LdapHostPort1;
      config.LDAPHost2Port = ViewModel.LdapHostPort2;
      config.LDAPBaseDN = ViewModel.LdapBaseDn;
      config.KioskMode = ViewModel.SelectedKioskMode.Mode;
      config.CloseInactiveSession = ViewModel.CloseInactiveSession;

      // The timeout changes only for an integer of at least 20. For example, "15" or "abc"
      // silently keeps the previous value.
      if (int.TryParse(ViewModel.InactivityTimeout, out var inactivity_timeout)
          && inactivity_timeout >= 20) {
        config.InactivityTimeout = inactivity_timeout;
      }
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
    }
  }

  /// <summary>
  /// The other application path is trimmed before it is wrapped in a path setting.
  /// </summary>
  void SaveViewerSettings() {
    _appContext.AppConfig.ShowStartupHints = ViewModel.ShowStartupHintsScreen;
    _appContext.AppConfig.FitToWindow = ViewModel.FitToWindow;
    _appContext.AppConfig.DisplayOtherAppOnStartup = ViewModel.RunOtherApplicationDuringStartup;
    _appContext.AppConfig.OtherAppPath = new PathSetting(ViewModel.OtherApplicationPath.Trim());
    _appContext.AppConfig.VisualAccessibilityMode = ViewModel.VisibilityAccessibilityMode;
    _appContext.AppConfig.UseDualRoutingMode = ViewModel.UseDualRoutingMode;
    _appContext.AppConfig.AllowNonBatchSeparators = ViewModel.AllowNonBatchSeparators;
    _appContext.AppConfig.AllowNonBatchBcrSeparators = ViewModel.AllowNonBatchBcrSeparators;
  }

  /// <summary>
  /// Writes the server name and description, then lets each child presenter store its own section.
  /// </summary>
  void SaveServerSettings() {
    var config = _appContext.AppConfig.ServerSettings;

    config.Name = ViewModel.ServerName;
    config.Description = ViewModel.ServerDescription;

    _routingWebPresenter.Save();
    _integrationServicesPresenter.Save();
  }

  /// <summary>
  /// Applies the form's audit settings to the in-memory configuration first, possibly replacing the
  /// writer's provider, so the directory query and initialisation use what the user entered.
  /// Nothing is serialised.
  /// </summary>
  void InitialiseAuditDatabase() {
    SaveAuditSettings();

    var config_directory = new AuditDirectoryQuery(_appContext).Execute();
    new AuditDatabaseUI(_appContext, _logger).InitialiseWithPrompts(config_directory, WindowHandle);
  }

  /// <summary>
  /// EnsureHandle creates the native window if it has not been created yet. The wrapper is cached,
  /// so later calls reuse it.
  /// </summary>
  IWin32Window WindowHandle => _windowHandle ??= SimpleNativeWindow.FromHandleOrNull(new WindowInteropHelper(View).EnsureHandle());
  IWin32Window IPresenterWindowHandle.WindowHandle => WindowHandle;

  /// <summary>
  /// The starting folder is the custom directory if set, otherwise the calculated directory,
  /// otherwise the directory query, each with placeholders expanded. The raw chosen folder is
  /// stored. A missing audit database file only produces a warning; the file is not created.
  /// Exceptions are logged without a message.
  /// </summary>
  void BrowseAuditDirectory() {
    try {
      var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger);

      string display_value = !string.IsNullOrWhiteSpace(ViewModel.AuditCustomDirectory) ? placeholder_replacer.Replace(ViewModel.AuditCustomDirectory) : placeholder_replacer.Replace(ViewModel.AuditCalculatedDirectory);
      if (string.IsNullOrEmpty(display_value)) {
        display_value = placeholder_replacer.Replace(new AuditDirectoryQuery(_appContext).Execute());
      }

      if (OIFileDialog.BrowseForFolder(
            owner: null,
            prompt: "Choose the Audit Directory",
            initialPath: display_value,
            out var user_choice)) {
        ViewModel.AuditCustomDirectory = user_choice;

        var file_name = PathUtil.Combine(ViewModel.AuditCustomDirectory, "PriraTor_Audit.mdb");
        var file_exists = File.Exists(file_name);
        if (!file_exists) {
          var message =
            $"There is no existing audit database file in this directory. Click Initialise Database to create it.";
          _logger.LogWarning("{message}", message);
          MessageBox.Show(
            message,
            ApplicationInstance.ApplicationInfo.ApplicationName,
            MessageBoxButton.OK,
            MessageBoxImage.Exclamation);
        }
      }
    }
    catch (Exception ex) {
      _logger.LogError("{ex}", ex);
    }
  }

  /// <summary>
  /// The dialog is seeded with the current DSN, and the form changes only when the browser returns
  /// true; the dialog is disposed on exit.
  /// </summary>
  void BrowseAuditDsn() {
    using var dialog = new OdbcSource_Dialog(_appContext, ViewModel.AuditOdbcDsn, _logger);
    if (dialog.ShowOdbcDsnBrowser(WindowHandle)) {
      ViewModel.AuditOdbcDsn = dialog.DataSourceName;
    }
  }

  /// <summary>
  /// Clears the previous details and failure flag first so an old result does not linger. It tests
  /// the values in the form, not the saved ones, and on failure shows only the first error's
  /// message.
  /// </summary>
  async Task ConfigTestAuthorityServer() {
    ViewModel.AuthorityServerUrlDetails = string.Empty;
    ViewModel.AuthorityServerTestFailed = false;

    var url = ViewModel.AuthorityServerUrl;
    var key = ViewModel.AuthorityServerApiKey;
    var tenant_id = ViewModel.AuthorityServerTenantId;

    var resultDetails = await _appContext.AuthorityServer.TestAuthorityServerUrl(url, tenant_id, key);

    if (resultDetails.IsSuccess) {
      _logger.LogInformation("Test succeeded: {Message}", resultDetails.Value);
      ViewModel.AuthorityServerUrlDetails = resultDetails.Value;
    }
    else {
      var error = resultDetails.Errors.First();
      _logger.LogWarning("Test failed: {Error}", error);
      ViewModel.AuthorityServerUrlDetails = error.Message;
      ViewModel.AuthorityServerTestFailed = true;
    }
  }

  /// <summary>
  /// Opens the common data folder in Explorer.
  /// </summary>
  void ExploreCommonDataFolder()
    => new LaunchExplorer(_logger).OpenPath(_appContext.CommonDataFolder);

  /// <summary>
  /// Asks for confirmation before JobButtonsUtil clears all job button settings; choosing No does
  /// nothing.
  /// </summary>
  void ClearJobButtons() {
    var result = MessageBox.Show(
      "Warning: All current job button assignments and settings will be cleared.\n\nAre you sure you want to do this?",
      "Clear Job Button Assignments?",
      MessageBoxButton.YesNo);

    if (result == MessageBoxResult.Yes) {
      JobButtonsUtil.ClearJobButtons(_appContext, _logger);

      var message = "All job button settings were cleared";
      _logger.LogInformation("{message}", message);

      MessageBox.Show(
        message,
        ApplicationInstance.ApplicationInfo.ApplicationName,
        MessageBoxButton.OK,
        MessageBoxImage.Information);
    }
  }

  /// <summary>
  /// After confirmation, clears the buttons, adds one button per job name in the order Jobs.Names
  /// gives them, skipping "_Default" in any case, then serialises the settings straight away,
  /// independent of the Save button.
  /// </summary>
  void AssignJobButtons() {
    bool too_many = false;

    // Example: with 12 buttons per page a pro licence allows 144 buttons, otherwise 12.
    int max = _appContext.License.IsPro ?
      _appContext.AppConfig.JobButtons.ButtonsPerPage * _appContext.AppConfig.JobButtons.ButtonsPerPage :
      _appContext.AppConfig.JobButtons.ButtonsPerPage;

    var job_names = _appContext.AppConfig.Jobs.Names;

    var result = MessageBox.Show(
      "Warning: All current job button assignments will be lost.\n\nAre you sure you want to do this?",
      "Alphabetically assign jobs to job buttons?",
      MessageBoxButton.YesNo);

    if (result == MessageBoxResult.Yes) {
      int job_count = 0;
      JobButtonsUtil.ClearJobButtons(_appContext, _logger);

      foreach (string name in job_names) {
        // Checked before a name is looked at. With max 12 and 13 eligible names, 12 buttons are
        // added and the 13th sets too_many; with exactly 12, no warning is shown.
        if (job_count > max - 1) {
          too_many = true;
          break;
        }

        if (!string.Equals(name, "_Default", StringComparison.CurrentCultureIgnoreCase)) {
          JobButtonConfiguration button = new JobButtonConfiguration {
            ButtonType = JobButtonTypes.JobButton,
            Name = name,
            JobAction = ScanImportUtil.GetJobDefaultSource(name, _appContext, _logger),
          };
          _appContext.AppConfig.JobButtons.Buttons.Add(button);
          job_count += 1;
        }
      }

      SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

      if (too_many) {
        var message = $"Only the first {max} jobs were loaded onto the job buttons.";
        _logger.LogWarning("{message}", message);
        MessageBox.Show(
          message,
          ApplicationInstance.ApplicationInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation);
      }
      else {
        var message = $"{job_count} jobs were loaded onto the job buttons.";
        _logger.LogInformation("{message}", message);
        MessageBox.Show(
          message,
          ApplicationInstance.ApplicationInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Information);
      }
    }
  }

  /// <summary>
  /// Opens the scanner selection for the current job and its scan profile with the default driver
  /// type. Only the chosen scanner name is kept, and only when the dialog returns true; the scanner
  /// details are discarded.
  /// </summary>
  void SelectScanner() {
    var driver = ScannerDriverTypes.Default;
    var job = SettingsUtil.CurrentJob(_appContext);
    var placeholder_replacer = JobUtil.JobPlaceholderReplacer(
      job,
      _appContext,
      _logger);
    ReplacePlaceholdersDelegate replace_placeholders_delegate
      = text => placeholder_replacer.Replace(text);
    if (ScannerManager.Instance.ShowSelectScannerDialog(
          job,
          job.CurrentScanProfile(),
          driver,
          true,
          WindowHandle,
          _appContext,
          replace_placeholders_delegate,
          out var scanner,
          out var scanner_details)) {
      ViewModel.DefaultScanner = scanner;
    }
  }

  /// <summary>
  /// Example: for an existing "C:\Tools\app.exe" the dialog opens in C:\Tools with app.exe
  /// preselected. If that folder does not exist, including a bare file name with no directory part,
  /// it opens in the common data folder. An empty path leaves the dialog's default folder.
  /// </summary>
  void BrowseOtherApplicationPath() {
    var dlg = new OpenFileDialog {
      Title = "Browse",
      DefaultExt = "exe",
      Filter = "Executable files (*.exe)|*.exe|All files (*.*)|*.*",
      FilterIndex = 1,
      RestoreDirectory = true,
      Multiselect = false,
      CheckFileExists = true
    };

    if (!string.IsNullOrEmpty(ViewModel.OtherApplicationPath)) {
      var dir = System.IO.Path.GetDirectoryName(ViewModel.OtherApplicationPath);
      if (Directory.Exists(dir)) {
        dlg.InitialDirectory = dir;

        if (File.Exists(ViewModel.OtherApplicationPath)) {
          dlg.FileName = System.IO.Path.GetFileName(ViewModel.OtherApplicationPath);
        }
      }
      else {
        dlg.InitialDirectory = _appContext.CommonDataFolder;
      }
    }

    // ShowDialog returns a nullable bool, so only an explicit true updates the path.
    if (dlg.ShowDialog(Window.GetWindow(View)) == true) {
      ViewModel.OtherApplicationPath = dlg.FileName;
    }
  }

  /// <summary>
  /// The user must first pass a password check against the Admin identity, built from the stored
  /// admin password or an empty string when none is stored. The password configuration form opens
  /// only when that check returns true.
  /// </summary>
  void ChangeSystemPasswords() {
    using var dialog = new Password_Dialog(_appContext, _logger);

    // Make admin user paired with Admin password to check;
    if (dialog.EnterPasswords(
        owner: WindowHandle,
        users: [new UserIdentity() {Name = "Admin", Password = _appContext.AppConfig.AdminPassword is not null ? (string)_appContext.AppConfig.AdminPassword : string.Empty}],
        prompt: "Enter Password",
        required: 3,
        depHidden: false,
        etchHidden: false,
        out _,
        out bool ok)) {
      using var password_config_form = new PasswordConfig_Form(_appContext, _logger);
      password_config_form.ShowPasswordConfig(WindowHandle);
    }
  }

  /// <summary>
  /// Shows the local user administration dialog modally, owned by this window.
  /// </summary>
  void LocalUserAdmin() {
    using var local_user_admin_form = new LocalUserAdmin_Form(_appContext, _logger);
    local_user_admin_form.ShowUserAdminDialog(WindowHandle);
  }

  /// <summary>
  /// Tries an LDAP login with the host, second host and base DN typed in the form, not the saved
  /// ones. The outcome is only written to the log; this method shows nothing to the user.
  /// </summary>
  void TestLdapLogin() {
    var login_successful = LdapUserLogin.EnterPassword(
      _appContext,
      WindowHandle,
      "LDAP Login And Password",
      ViewModel.LdapHostPort1,
      ViewModel.LdapHostPort2,
      ViewModel.LdapBaseDn,
      1,
      out var _,
      out var cancelled,
      _logger);

    if (login_successful) {
      _logger.LogInformation("LDAP Login Test Successful");
    }
    else if (cancelled) {
      _logger.LogWarning("LDAP Login Test Cancelled");
    }
    else {
      _logger.LogWarning("LDAP Login Test Failed");
    }
  }

  /// <summary>
  /// UseShellExecute lets the shell open the URL in the default browser. The command is enabled
  /// only while the URL is not empty.
  /// </summary>
  void OpenEasInDefaultWebBrowser() {
    var url = ViewModel.AuthorityServerUrl;
    _logger.LogInformation("Opening Authority Server web page in default web browser. Url={url}", url);
    Process.Start(new ProcessStartInfo(url) {UseShellExecute = true});
  }

  static string ConvertUrlPrefixToLink(UrlPrefix url_prefix) {
    var builder = new StringBuilder();

    builder.Append($"{url_prefix.Scheme}://");

    if (url_prefix.Hostname is "*" or "+") {
      builder.Append("localhost");
    }
    else {
      builder.Append(url_prefix.Hostname);
    }

    if (!string.IsNullOrEmpty(url_prefix.Port)) {
      switch (url_prefix.Port) {
        case "80":
        case "443":
          break;

        default:
          builder.Append($":{url_prefix.Port}/");
          break;
      }
    }

    return builder.ToString();
  }

  /// <summary>
  /// Example: instance 2 with name "Main" and description "Scan" gives the arguments -Instance 2
  /// -InstallService Routing "Main - Scan".
  /// </summary>
  void InstallRoutingService() {
    string service_description = ServiceDescription();
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -InstallService Routing {QuoteArgument(service_description)}";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// Path of the running executable, so maintenance runs through the same program and instance.
  /// </summary>
  string ExePath => Process.GetCurrentProcess().MainModule.FileName;

  /// <summary>
  /// With admin rights the arguments are passed as they are. Otherwise "-elevating" is prefixed and
  /// the runas verb asks for elevation, which needs shell execute. The call waits for the child
  /// process to exit while the command wrapper keeps IsBusy set. A declined elevation prompt
  /// surfaces as an exception that the wrapper logs and shows.
  /// </summary>
  void RunServerMaintenance(string arguments) {
    using Process process = new Process();
    process.StartInfo.UseShellExecute = true;
    process.StartInfo.WorkingDirectory = System.Environment.CurrentDirectory;
    var exe_path = ExePath;
    process.StartInfo.FileName = exe_path;

    if (WindowsEnvironment.UserHasAdminRights()) {
      process.StartInfo.Arguments = arguments;
    }
    else {
      process.StartInfo.Arguments = $"-elevating {arguments}";
      process.StartInfo.Verb = "runas";
    }

    // A false return from Start shows the full command line that was attempted.
    if (process.Start()) {
      process.WaitForExit();
    }
    else {
      MessageBox.Show(
        $"Failed to run {exe_path} {arguments}",
        ApplicationInstance.ApplicationInfo.ApplicationName,
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }
  }

  /// <summary>
  /// Uninstall needs no description, only the instance and the service target.
  /// </summary>
  void UninstallRoutingService() {
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -UninstallService Routing";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// Same as install, with the update switch, so the service description follows the current server
  /// name and description in the form.
  /// </summary>
  void UpdateRoutingServiceDescription() {
    string service_description = ServiceDescription();
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -UpdateServiceDescription Routing {QuoteArgument(service_description)}";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// Example: "Main" with "Scan" gives "Main - Scan"; "Main" with a blank description gives "Main";
  /// both blank give an empty string.
  /// </summary>
  string ServiceDescription() {
    IEnumerable<string> x = [ViewModel.ServerName, ViewModel.ServerDescription];
    var service_description = x
      .Where(v => !string.IsNullOrWhiteSpace(v))
      .ToArray();

    return string.Join(" - ", service_description);
  }

  /// <summary>
  /// Quotes a value for a Windows command line. Backslashes before a quote are doubled and the
  /// quote is escaped, and trailing backslashes are doubled so the closing quote survives. Example:
  /// a"b\ becomes "a\"b\\", and an empty value becomes "".
  /// </summary>
  static string QuoteArgument(string value) {
    var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
    escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
    return $"\"{escaped}\"";
  }

  /// <summary>
  /// Same pattern as the routing service, targeting the Integration service.
  /// </summary>
  void InstallBrilelinService() {
    string service_description = ServiceDescription();
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -InstallService Integration {QuoteArgument(service_description)}";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// Integration service counterpart of UninstallRoutingService.
  /// </summary>
  void UninstallBrilelinService() {
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -UninstallService Integration";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// Integration service counterpart of UpdateRoutingServiceDescription.
  /// </summary>
  void UpdateBrilelinServiceDescription() {
    string service_description = ServiceDescription();
    string args
      = $" -Instance {ApplicationInstance.ApplicationInfo.InstanceNumber} -UpdateServiceDescription Integration {QuoteArgument(service_description)}";
    RunServerMaintenance(args);
  }

  /// <summary>
  /// The form's email values stay in the in-memory configuration after the test, even if the window
  /// is later cancelled. Timeout and retry count come from the configuration, since the form has no
  /// fields for them.
  /// </summary>
  void TestSmtp() {
    // We want to test what the user has entered into the form, not what they last saved as the options
    SaveEmailSettings();

    var result = SmtpConnection.TestConnection(
      new SmtpConnectionOptions(
        _appContext.AppConfig.SmtpHost,
        _appContext.AppConfig.SmtpPort,
        _appContext.AppConfig.SmtpLogin,
        (string)_appContext.AppConfig.SmtpPassword,
        _appContext.AppConfig.SmtpSecurityType,
        _appContext.AppConfig.SmtpAuthMethod,
        _appContext.AppConfig.SmtpTimeoutSeconds,
        _appContext.AppConfig.SmtpMaxRetryAttempts), _logger);

    if (result.IsSuccess) {
      var message = $"SMTP connection okay";
      _logger.LogInformation("{message}", message);
      MessageBox.Show(
        messageBoxText: message,
        caption: ApplicationInstance.ApplicationInfo.ApplicationName,
        button: MessageBoxButton.OK,
        icon: MessageBoxImage.Information);
    }
    else {
      // Only the first error's message is shown to the user.
      var message = $"SMTP connection failed.\n\n{result.Errors.First().Message}";
      _logger.LogWarning("{message}", message);
      MessageBox.Show(
        messageBoxText: message,
        caption: ApplicationInstance.ApplicationInfo.ApplicationName,
        button: MessageBoxButton.OK,
        icon: MessageBoxImage.Warning);
    }
  }

  /// <summary>
  /// Each migration command builds its migrator from the logger, application info and context, and
  /// passes it to RunMigration with the name used for the report.
  /// </summary>
  void MigrateObjectivePluginToNexus() {
    var migrator = new ObjectivePluginToNexusConnectorMigrator(_logger, ApplicationInstance.ApplicationInfo, _appContext);

    RunMigration(migrator, "Migrate Objective Plugin Settings to Objective Nexus Connector");
  }

  void MigrateObjectivePluginToWebTalkPlus() {
    var migrator = new ObjectivePluginToWebTalkPlusConnectorMigrator(_logger, ApplicationInstance.ApplicationInfo, _appContext);

    RunMigration(migrator, "Migrate Objective Plugin Settings to Objective WebTalk+ Connector");
  }

  void MigrateAlraViaContentServerConnectorToRest() {
    var migrator = new AlraViaContenServerConnectorToRestMigrator(_logger, ApplicationInstance.ApplicationInfo, _appContext);

    RunMigration(migrator, "Migrate AlraVia Content Server Settings to REST Connector");
  }

  void MigrateHPRecordsManagerConnectorToTrimNet() {
    var migrator = new HPRecordsManagerConnectorToTrimNetMigrator(_logger, ApplicationInstance.ApplicationInfo, _appContext);

    RunMigration(migrator, "Migrate AlraVia Content Manager (COM SDK) to AlraVia Content Manager (.NET SDK) Connector");
  }

  void ConfigureFieldEnhancementsForOptimalOcrResults() {
    var migrator = new ConfigureFieldEnhancementsForOptimalOcrResults(_logger, ApplicationInstance.ApplicationInfo, _appContext);

    RunMigration(migrator, "Configure Field Enhancements for Optimal OCR Results");
  }

  /// <summary>
  /// A successful result carrying entries counts as success with warnings: a report is generated,
  /// announced and then opened. An empty result just reports success. A failure shows the errors
  /// joined by newlines, or a generic message if there are none. Rebuilding the connection profiles
  /// presenter after success drops any unsaved profile edits.
  /// </summary>
  void RunMigration(IMigrationTool migrator, string name) {
    var appInfo = ApplicationInstance.ApplicationInfo;

    var migration_result = migrator.Execute();

    if (migration_result.IsSuccess) {
      if (migration_result.Value.Any()) {
        var report = new MigrationReportGenerator(_logger, _appContext)
          .GenerateReport(name, migration_result.Value);

        MessageBox.Show(
          "Migration succeeded with warnings.\r\n\r\nA report was generated at the following location:\r\n"
          + report.FullName
          + "\r\n\r\nClick OK to open the file.",
          appInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Information);

        WindowsProcessUIUtil.LaunchPath(report.FullName, _logger);
      }
      else {
        MessageBox.Show(
          "Migration succeeded",
          appInfo.ApplicationName,
          MessageBoxButton.OK,
          MessageBoxImage.Information);
      }

      // The migration can occur while this screen is open, which generates new connection profiles that this screen will not have up to date data for.
      // To prevent faults when the user then tries to save over the new connections, the migration data will need to be loaded.
      LoadIntegrationSettings();
      // Generate the new view model containing the latest data from the migration
      ViewModel.ConnectionProfiles = _connectionProfilesPresenter.ViewModel;
    }
    else {
      MessageBox.Show(
        migration_result.Errors.Count > 0
          ? string.Join(System.Environment.NewLine, migration_result.Errors)
          : "Migration failed",
        appInfo.ApplicationName,
        MessageBoxButton.OK,
        MessageBoxImage.Warning);
    }
  }

  /// <summary>
  /// Cancelling the prompt does nothing. On a value, the global batch counter is reset and its
  /// preview refreshed. Exceptions are only logged.
  /// </summary>
  async Task SetLocalBatchIdentifierValue() {
    try {
      var result = PromptForInitialCounterValue();
      if (result.IsSuccess) {
        await _globalCounters.ResetBatchIdentifier(result.Value);
        await RefreshLocalBatchIdentifierPreview();
      }
    }
    catch (Exception ex) {
      _logger.LogError("Reset global batch identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Document counter version of the same prompt, reset and refresh sequence.
  /// </summary>
  async Task SetLocalDocumentIdentifierValue() {
    try {
      var result = PromptForInitialCounterValue();
      if (result.IsSuccess) {
        await _globalCounters.ResetDocumentIdentifier(result.Value);
        await RefreshLocalDocumentIdentifierPreview();
      }
    }
    catch (Exception ex) {
      _logger.LogError("Reset global document identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Daily document counter version of the same sequence.
  /// </summary>
  async Task SetLocalDailyDocumentIdentifierValue() {
    try {
      var result = PromptForInitialCounterValue();
      if (result.IsSuccess) {
        await _globalCounters.ResetDailyDocumentIdentifier(result.Value);
        await RefreshLocalDailyDocumentIdentifierPreview();
      }
    }
    catch (Exception ex) {
      _logger.LogError("Reset global daily document identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Re-prompts while the user presses OK on text that is not a 64-bit integer, keeping what they
  /// typed. For example, "12a" is shown again and "-5" is accepted. Cancelling returns a failed
  /// result.
  /// </summary>
  Result<long> PromptForInitialCounterValue() {
    var initial_value = "0";
    while (
      InputBox_Dialog.InputBox(
        "Reset counter to this value (default is 0)."
        , "Reset Counter"
        , ref initial_value
        , WindowHandle)
      == Forms.DialogResult.OK) {
      if (Int64.TryParse(initial_value, out long initial_value_long))
        return initial_value_long;
    }

    // User cancelled
    return Result.Fail("User cancelled");
  }

  /// <summary>
  /// Shows "n/a" when the batch counter is not local; otherwise it asks the global counters for the
  /// next value with the current padding. On error, the old preview text stays.
  /// </summary>
  async Task RefreshLocalBatchIdentifierPreview() {
    try {
      if (ViewModel.IsLocalBatchIdCounter) {
        ViewModel.LocalBatchIdentifierPreview
          = await _globalCounters.PreviewNextBatchIdentifier(ViewModel.LocalBatchIdentifierPadding);
      }
      else {
        ViewModel.LocalBatchIdentifierPreview = "n/a";
      }
    }
    catch (Exception ex) {
      _logger.LogError("Refresh next global batch identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Same as the batch preview, using the document counter and its padding.
  /// </summary>
  async Task RefreshLocalDocumentIdentifierPreview() {
    try {
      if (ViewModel.IsLocalDocumentIdCounter) {
        ViewModel.LocalDocumentIdentifierPreview
          = await _globalCounters.PreviewNextDocumentIdentifier(ViewModel.LocalDocumentIdentifierPadding);
      }
      else {
        ViewModel.LocalDocumentIdentifierPreview = "n/a";
      }
    }
    catch (Exception ex) {
      _logger.LogError("Refresh next global document identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Uses the same IsLocalDocumentIdCounter check as the document preview, with the daily padding.
  /// </summary>
  async Task RefreshLocalDailyDocumentIdentifierPreview() {
    try {
      if (ViewModel.IsLocalDocumentIdCounter) {
        ViewModel.LocalDailyDocumentIdentifierPreview
          = await _globalCounters.PreviewNextDailyDocumentIdentifier(ViewModel.LocalDailyDocumentIdentifierPadding);
      }
      else {
        ViewModel.LocalDailyDocumentIdentifierPreview = "n/a";
      }
    }
    catch (Exception ex) {
      _logger.LogError("Refresh next global daily document identifier failed. Ex={ex}", ex);
    }
  }

  /// <summary>
  /// Creates a new cancellation source for each operation and passes it in. While it runs, IsBusy
  /// disables the other commands and ShowWaitSpinner enables CancelTask. The source is disposed and
  /// cleared afterwards, whether the operation completes or throws.
  /// </summary>
  async Task<TResult> IUserWaitableTaskExecutor.ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> operation) {
    _cancellationTokenSource = new CancellationTokenSource();
    try {
      ViewModel.IsBusy = true;
      ViewModel.ShowWaitSpinner = true;
      return await operation(_cancellationTokenSource);
    }
    finally {
      ViewModel.IsBusy = false;
      ViewModel.ShowWaitSpinner = false;
      _cancellationTokenSource.Dispose();
      _cancellationTokenSource = null;
    }
  }

  /// <summary>
  /// Does nothing when no task is running or cancellation was already requested.
  /// </summary>
  void CancelCurrentTask() {
    if (_cancellationTokenSource is not null && !_cancellationTokenSource.IsCancellationRequested) {
      _cancellationTokenSource.Cancel();
    }
  }
}
