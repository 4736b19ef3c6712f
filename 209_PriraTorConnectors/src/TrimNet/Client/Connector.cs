/*
 * Plugs a records-management backend into the connector host: it registers the document, browse
 * and upload actions, defines the connection settings and keeps their visibility in step with the
 * chosen authentication method, and hands out pooled connections. The host is expected to call
 * Load before anything that needs a connection, because Load installs the SDK assembly resolver
 * and creates the shared pool that GetConnection, ReleaseConnection and Heartbeat use. Every
 * action provider is built with this connector instance. TestConnection reuses the same
 * acquire-and-release path that the actions rely on, and Unload removes the resolver and disposes
 * the pool.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.TrimNet.Client.Actions;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.NetClient;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IBasicContext = PriraTor.Connectors.Sdk.Client.IBasicContext;
using IConnector = PriraTor.Connectors.Sdk.Client.IConnector;
using IConnectorActions = PriraTor.Connectors.Sdk.Client.IConnectorActions;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;

namespace PriraTor.Connectors.TrimNet.Client;

// ============================================================
// Connector implementation
// ============================================================
class Connector : IConnector, IConnectionTestFeature, IClientFactory
{
    public string Id { get; } = "TrimNet";
    public string DisplayName { get; } = "AlraVia Content Manager (.NET SDK)";
    public string Description { get; } = "Connector for AlraVia Content Manager";
    /// <summary>
    /// Only the major and minor parts of the assembly version go into the path, so every build with
    /// the same major.minor shares one documentation page. The static Version field is initialised
    /// before any instance exists, even though it is declared below this property.
    /// </summary>
    public string DocumentationPath { get; } = $"https://docs.prirator.com.au/prirator-desktop-server/{Version.Major}.{Version.Minor}/alravia-content-manager-net-sdk";

    /// <summary>
    /// The null-forgiving operator assumes the assembly always carries a version; if it had none,
    /// building the documentation path would throw.
    /// </summary>
    private static readonly System.Version Version = typeof(Connector).Assembly.GetName().Version!;

    /// <summary>
    /// Set once in Load and cleared in Unload; the null check in Load keeps the handler from being
    /// added twice when Load runs again.
    /// </summary>
    private TrimSdkAssemblyResolver? _assemblyResolver;
    /// <summary>
    /// Null until Load runs; GetConnection and ReleaseConnection dereference it with the
    /// null-forgiving operator, so calling them before Load ends in their exception handlers.
    /// </summary>
    private ConnectionPool? _connectionPool;

    /// <summary>
    /// Passed as the second argument to the ConnectionPool constructor in Load and written to the
    /// log there, together with the maximum size.
    /// </summary>
    private readonly TimeSpan CONNECTION_TIMEOUT = TimeSpan.FromMinutes(20);
    /// <summary>
    /// Maximum pool size handed to ConnectionPool in Load.
    /// </summary>
    private const int CONNECTION_POOL_MAX_SIZE = 10;

    /// <summary>
    /// These IDs are the keys for the settings collection. SettingDefinitions,
    /// UpdateSettingsVisibility, OnBrowseSetting and GetConnection all index by them, so a key must
    /// stay identical in each of those places.
    /// </summary>
    private const string DATABASE_PARAM_ID = "DatabaseId";
    private const string WORKGROUP_SERVER_URL = "WorkgroupServerUrl";
    private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string TRUSTED_USER = "TrustedUser";
    private const string IMPERSONATE_LOGIN = "ImpersonateLogin";

    /// <summary>
    /// Nearly all the browse providers register under the same IKfiBrowse interface, and only the
    /// ActionDescription ID tells them apart, so each ID must stay unique. Every factory lambda
    /// builds a new provider and passes it this connector.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Import / output document
        actions.RegisterType<Sdk.Client.Actions.IJobImportDocument, JobImportDocumentProvider>(() => new JobImportDocumentProvider(this), new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));
        actions.RegisterType<Sdk.Client.Actions.IJobOutputDocument, JobOutputDocumentProvider>(() => new JobOutputDocumentProvider(this), new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

        // Classification
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiClassificationsBrowseProvider>(() => new KfiClassificationsBrowseProvider(this), new ActionDescription("BrowseClassifications", "Browse Classifications", "Browse for a Classification."));

        // Container
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiContainerRecordUiBrowseProvider>(() => new KfiContainerRecordUiBrowseProvider(this), new ActionDescription("BrowseContainerRecordUi", "Browse Container Record UI", "Browse Container Record UI."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiContainersBrowseProvider>(() => new KfiContainersBrowseProvider(this), new ActionDescription("BrowseContainers", "Browse Containers", "Browse for a Container."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiContainersByClassificationBrowseProvider>(() => new KfiContainersByClassificationBrowseProvider(this), new ActionDescription("BrowseContainersByClassification", "Browse Containers by Classification", "Browse for Containers by Classification."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiContainersByQueryBrowseProvider>(() => new KfiContainersByQueryBrowseProvider(this), new ActionDescription("BrowseContainersByQuery", "Browse Containers by Query", "Browse for a Container by Query."));

        // Location
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiLocationsBrowseProvider>(() => new KfiLocationsBrowseProvider(this), new ActionDescription("BrowseLocations", "Browse Locations", "Browse for a Location."));

        // Lookup
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiLookupQueryProvider>(() => new KfiLookupQueryProvider(this), new ActionDescription("LookupQuery", "Perform Lookup Query", "Perform a Lookup Query."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiLookupSetItemsBrowseProvider>(() => new KfiLookupSetItemsBrowseProvider(this), new ActionDescription("BrowseLookupSetItems", "Browse Lookup Set Items", "Browse for a Lookup Set Item."));

        // Record
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiRecordActionsBrowseProvider>(() => new KfiRecordActionsBrowseProvider(this), new ActionDescription("BrowseRecordActions", "Browse Record Actions", "Browse for a Record Action."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiRecordTypesBrowseProvider>(() => new KfiRecordTypesBrowseProvider(this), new ActionDescription("BrowseRecordTypes", "Browse Record Types", "Browse for a Record Type."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiRecordsBrowseProvider>(() => new KfiRecordsBrowseProvider(this), new ActionDescription("BrowseRecords", "Browse Records", "Browse for a Record."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiRecordsByQueryBrowseProvider>(() => new KfiRecordsByQueryBrowseProvider(this), new ActionDescription("BrowseRecordsByQuery", "Browse Records by Query", "Browse for a Record by Query."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiRetentionSchedulesBrowseProvider>(() => new KfiRetentionSchedulesBrowseProvider(this), new ActionDescription("BrowseRetentionSchedules", "Browse Retention Schedules", "Browse for a Retention Schedule."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiSecurityCaveatsBrowseProvider>(() => new KfiSecurityCaveatsBrowseProvider(this), new ActionDescription("BrowseSecurityCaveats", "Browse Security Caveats", "Browse for a Security Caveat."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiSecurityLevelsBrowseProvider>(() => new KfiSecurityLevelsBrowseProvider(this), new ActionDescription("BrowseSecurityLevels", "Browse Security Levels", "Browse for a Security Level."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, KfiWorkflowTemplatesBrowseProvider>(() => new KfiWorkflowTemplatesBrowseProvider(this), new ActionDescription("BrowseWorkflowTemplates", "Browse Workflow Templates", "Browse for a Workflow Template."));
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, EditRecordPropertiesBrowseProvider>(() => new EditRecordPropertiesBrowseProvider(this), new ActionDescription("EditRecordProperties", "Display Record Properties for Edit", "Display a record's properties for edit."));

        // Classification Lookup
        actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, ClassificationLookupProvider>(() => new ClassificationLookupProvider(this), new ActionDescription("ClassificationLookup", "Lookup Classification", "Lookup a classification using a search filter string."));

        // Upload document
        actions.RegisterType<Sdk.Client.Actions.IUploadDocument, UploadDocumentProvider>(() => new UploadDocumentProvider(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    /// <summary>
    /// Adds the nine connection settings, then hooks the three events that drive database browsing
    /// and dynamic visibility. It always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, Sdk.Client.ISettings connection_settings)
    {
        // Add the settings

        connection_settings.AddTextSetting(WORKGROUP_SERVER_URL, "Workgroup Server URL",
            "The primary workgroup server URL. Protocol and port components are optional and will default to TCP and 1137", ConnectorTextBoxValidations.NoValidation, string.Empty);

        // The browse button on this setting raises SettingBrowsing, which OnBrowseSetting handles
        // by listing the databases available on the configured workgroup server.
        connection_settings.AddBrowseSetting(DATABASE_PARAM_ID, "Database ID", "Enter the ID of the Database you want to login to (e.g. 45, TD, PD)", ConnectorBrowseButtons.FormsDropDownList,
            ConnectorEditModes.Editable, string.Empty);

        // The choices come from AuthenticationMethodNames.All, but UpdateSettingsVisibility
        // switches on literal display strings, so those strings and the entries in that list must
        // match exactly or the dependent fields will stay hidden.
        connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
            "The authentication method. Default is Integrated Windows Authentication", ConnectorEditModes.SelectionOnly, "Integrated Windows Authentication",
            AuthenticationMethodNames.All);

        connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "The Client ID of the confidential client configured in Content Manager Enterprise Studio to be used for non-interactive OpenID Connect authentication",
            ConnectorTextBoxValidations.NoValidation, string.Empty);

        connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "The Client Secret of the confidential client configured in Content Manager Enterprise Studio to be used for non-interactive OpenID Connect authentication",
            string.Empty);

        connection_settings.AddTextSetting(USERNAME, "UserName", "The UserName to use for Explicit Windows Authentication, or leave blank to prompt", ConnectorTextBoxValidations.NoValidation,
            string.Empty);

        connection_settings.AddPasswordSetting(PASSWORD, "Password",
            "The Password to use for Explicit Windows Authentication, or leave blank to prompt", string.Empty);

        connection_settings.AddTextSetting(TRUSTED_USER, "Trusted User", "Connect using the supplied user name instead of the user name of the currently logged in process. Required for non-interactive OAuth authentication",
            ConnectorTextBoxValidations.NoValidation, string.Empty);
            
        // Impersonate Login is not touched by UpdateSettingsVisibility, so it stays visible
        // whatever authentication method is chosen.
        connection_settings.AddTextSetting(IMPERSONATE_LOGIN, "Impersonate Login", "Enter the login name to impersonate when connecting to the database, or leave blank if impersonation is not required",
            ConnectorTextBoxValidations.NoValidation, string.Empty);

        // Values of some settings effect the visibility of others, so wire up some events to handle this
        connection_settings.InitialisedForEdit += OnSettingsInitialised;
        connection_settings.SettingChanging += OnSettingChanging;
        connection_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }

    /// <summary>
    /// Uses e.NewValue rather than the stored value, because the change has not yet been committed
    /// when this event fires. Changes to any other setting are ignored.
    /// </summary>
    private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
    {
        if (e.CurrentSetting.Id == AUTHENTICATION_METHOD)
            UpdateSettingsVisibility(e.ActionSettings, e.NewValue);
    }

    /// <summary>
    /// When the settings open for editing, visibility is set from the saved authentication method,
    /// so the form starts out consistent with it.
    /// </summary>
    private void OnSettingsInitialised(object? sender, SettingsInitialisedEventArgs e)
    {
        UpdateSettingsVisibility(e.ActionSettings, e.ActionSettings[AUTHENTICATION_METHOD].Value);
    }

    /// <summary>
    /// Resets the five dependent settings to hidden and then shows the ones the method needs. For
    /// example, switching from Explicit Windows Authentication to OpenID Connect hides UserName and
    /// Password and shows Client ID, Client Secret and Trusted User. Any unlisted method, including
    /// the default Integrated Windows Authentication, leaves all five hidden. Only visibility
    /// changes, so hidden values are kept, and GetConnection still reads all of them.
    /// </summary>
    private void UpdateSettingsVisibility(Sdk.Client.ISettings settings, string authentication_method)
    {
        // Make all secondary settings not visible initially (but still enabled)
        settings[CLIENT_ID].Visible = false;
        settings[CLIENT_SECRET].Visible = false;
        settings[USERNAME].Visible = false;
        settings[PASSWORD].Visible = false;
        settings[TRUSTED_USER].Visible = false;

        switch (authentication_method)
        {
            case "ADFS":
            case "Google Apps":
            case "OpenID Connect":
                settings[CLIENT_ID].Visible = true;
                settings[CLIENT_SECRET].Visible = true;
                settings[TRUSTED_USER].Visible = true;
                break;
            case "Explicit Windows Authentication":
                settings[USERNAME].Visible = true;
                settings[PASSWORD].Visible = true;
                break;
        }
    }

    private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
    {
        try
        {
            // Browsing any other setting falls through with no change and no cancel.
            if (e.CurrentSetting.Id == DATABASE_PARAM_ID)
            {
                // This will load the SDK to get the database info. We can't do this without having the SDK assembly resolver enabled, so need to ensure it's been initialised
                RecordsManagerService.EnsureInitalised(true);

                var workgroup_server = e.ConnectionSettings[WORKGROUP_SERVER_URL].Value;

                // If the lookup fails, only the first failure reason is shown to the user. The
                // handler then returns without setting e.Cancel.
                var databases_result = RecordsManagerService.GetDatabases(e.Context.Logger!, workgroup_server);
                if (databases_result.IsFailed)
                {
                    e.Context.LogUserErrorMessage(databases_result.Reasons[0].Message);
                    return;
                }

                // The names and IDs are parallel arrays built from the same sequence, so an index
                // chosen from the names list picks out the matching ID.
                string[] names = databases_result.Value.Select(static x => x.Name).ToArray();
                string[] ids = databases_result.Value.Select(static x => x.Id).ToArray();

                IEnumerable<int>? selected_indices = null;

                if (!string.IsNullOrEmpty(e.CurrentSetting.Value))
                {
                    // The current value is matched against the IDs case-insensitively to preselect
                    // it. For example, a stored "td" preselects the database whose ID is "TD". If
                    // nothing matches, no row is preselected.
                    var index = ids.ToList().FindIndex(id => string.Equals(id, e.CurrentSetting.Value, StringComparison.CurrentCultureIgnoreCase));
                    if (index > -1)
                        selected_indices = new[] { index };
                }

                // Multi-select is off, and the out argument replaces the preselection with
                // whatever the user picked.
                var response = e.Context.GetService<IFormTools>()
                     .ShowChooseFromListForm("Database IDs", "Select a database",
                          names, selected_indices, false, out selected_indices, "",
                          e.Context.OwnerWindowHandle);

                // On success the first selected index maps back through the ID array, so the
                // setting stores the database ID rather than its display name. Any other result
                // cancels, which leaves the existing value unchanged.
                if (response == ActionResult.Success)
                    e.NewValue = ids[selected_indices.First()];
                else
                    e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            // Any failure here, including an SDK load error, is logged in full at debug level,
            // shown to the user in short form, and then cancels the browse.
            e.Context.Logger!.LogDebug(ex, ex.ToString());
            e.Context.LogUserErrorMessage("Browse databases exception - " + ex.Message);
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Before Load has run, the pool is null and this returns success without doing anything. A
    /// cleanup failure is logged as a warning and reported as an error, not thrown.
    /// </summary>
    public ActionResult Heartbeat(IBasicContext context)
    {
        try
        {
            _connectionPool?.Cleanup(context.Logger!);
            
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger!.LogWarning(ex, ex.ToString());
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Returns true with a pooled connection, or false with a message. No exception escapes,
    /// because every failure, including a pool that Load has not created, lands in the catch block
    /// and becomes error_message.
    /// </summary>
    public bool GetConnection(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, out Common.Connection? connection, out string error_message)
    {
        connection = null;
        error_message = "";

        try
        {
            // Get connection & database settings
            var workgroup_server_url = connection_settings[WORKGROUP_SERVER_URL].Value;
            var database_id = connection_settings[DATABASE_PARAM_ID].Value;
            // The display string chosen in the settings is turned into the value that
            // ConnectionParameters expects. The server URL and database ID are used exactly as
            // entered, with no placeholder replacement.
            var authentication_method = AuthenticationMethodNames.Map(connection_settings[AUTHENTICATION_METHOD].Value);

            // Only perform placeholders and secure replacements on parameters that need that replacement
            var client_id = context.ReplacePlaceholders(connection_settings[CLIENT_ID].Value);
            // Secure placeholders are resolved only for the client secret and the password. The
            // other fields get ordinary replacement only.
            var client_secret = context.ReplacePlaceholders(connection_settings[CLIENT_SECRET].Value, new ReplacePlaceholderOptions() { IncludeSecurePlaceholders = true });
            var username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
            var password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions() { IncludeSecurePlaceholders = true });
            var trusted_user = context.ReplacePlaceholders(connection_settings[TRUSTED_USER].Value);
            
            
            var impersonate_login = context.ReplacePlaceholders(connection_settings[IMPERSONATE_LOGIN].Value);

            // Checked after the values are read, so a database ID made only of whitespace is
            // rejected just like an empty one, before any SDK work is done.
            if (string.IsNullOrWhiteSpace(database_id))
            {
                error_message = "Database ID is required.";
                return false;
            }

            // Impersonation is optional: an empty value skips the extra pass and goes into the
            // parameters as it is.
            if (!string.IsNullOrEmpty(impersonate_login))
            {
                // Test for placeholders being present - these needed to be replaced explicitly because they're evaluated in the context of the node processing
                if (impersonate_login.Contains("<<"))
                {
                    context.Logger!.LogDebug($"Replacing placeholders in Impersonate Login value '{impersonate_login}'");
                    // This is a single extra pass. A value that still contains "<<" after it is
                    // passed on unchanged.
                    impersonate_login = context.ReplacePlaceholders(impersonate_login);
                }
            }

            // The flag is true only when the context is neither in routing mode nor running as a
            // service. OnBrowseSetting always passes true here.
            RecordsManagerService.EnsureInitalised(!context.RoutingMode && !context.RunningAsService);

            var parameters = new ConnectionParameters
            {
                WorkgroupServerUrl = workgroup_server_url,
                DatabaseId = database_id,
                AuthenticationMethod = authentication_method,
                ClientId = client_id,
                ClientSecret = client_secret,
                UserName = username,
                Password = password,
                TrustedUser = trusted_user,
                ImpersonateLogin = impersonate_login
            };

            // Waits up to 20 seconds for a pooled connection. If Acquire throws, the exception
            // message becomes the returned error.
            connection = _connectionPool!.Acquire(context.Logger!, parameters, TimeSpan.FromSeconds(20));

            return true;
        }
        catch (Exception ex)
        {
            context.Logger!.LogWarning(ex, ex.ToString());

            error_message = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// The connection is passed with the null-forgiving operator, so callers should release only a
    /// connection that GetConnection actually returned. Failures are logged as warnings and never
    /// reach the caller.
    /// </summary>
    public void ReleaseConnection(Sdk.Client.IContext context, Common.Connection? connection)
    {
        try
        {
            _connectionPool!.Release(context.Logger!, connection!);
        }
        catch (Exception ex)
        {
            context.Logger!.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Registers the shared UI services and the SDK assembly resolver, then creates a new
    /// connection pool on every call. GetConnection depends on that pool existing.
    /// </summary>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        // Provide shared UI services

        service_collection.AddSharedUI();

        // Add SDK assembly resolver

        if (_assemblyResolver == null)
        {
            _assemblyResolver = new TrimSdkAssemblyResolver(context.Logger!);
            // Hooking AssemblyResolve lets SDK assemblies that the runtime cannot find on its own
            // be resolved through TrimSdkAssemblyResolver.
            AppDomain.CurrentDomain.AssemblyResolve += _assemblyResolver.Resolve;
        }

        // Create connection pool

        context.Logger!.LogInformation($"Creating connection pool: MaxSize={CONNECTION_POOL_MAX_SIZE} ConnectionTimeout={CONNECTION_TIMEOUT}");

        _connectionPool = new(CONNECTION_POOL_MAX_SIZE, CONNECTION_TIMEOUT);

        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context)
    {
        // Cleanup SDK assembly resolver

        if (_assemblyResolver != null)
        {
            // Nulling the field after unsubscribing lets a later Load install a fresh resolver.
            AppDomain.CurrentDomain.AssemblyResolve -= _assemblyResolver.Resolve;
            _assemblyResolver = null;
        }
        
        // The pool is disposed, but the field still points at it afterwards.
        _connectionPool?.Dispose();

        return ActionResult.Success;
    }

    // The host calls the feature's unnamed (bool, string) form.
    Task<(bool, string)> IConnectionTestFeature.TestConnection(IContext context, Sdk.Client.ISettings connection_settings, CancellationToken cancellation_token)
        => TestConnection(context, connection_settings, cancellation_token).ContinueWith(task => ((bool, string))task.Result, TaskContinuationOptions.ExecuteSynchronously);

    /// <summary>
    /// Runs synchronously and returns an already completed task. It checks the settings end to end
    /// by acquiring a pooled connection and releasing it straight away. The cancellation token is
    /// never checked, and any exception other than a cancellation becomes a false result carrying
    /// the exception's message.
    /// </summary>
    public Task<(bool Success, string Message)> TestConnection(IContext context, Sdk.Client.ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            if (GetConnection(context, connection_settings, out var connection, out var error_message))
            {
                // Releasing right away returns the test connection to the pool, so a test leaves
                // no connection in use.
                ReleaseConnection(context, connection);
                return Task.FromResult((true, string.Empty));
            }

            return Task.FromResult((false, error_message))!;
        }
        catch (OperationCanceledException)
        {
            // A cancellation is rethrown, so the caller sees the cancellation itself rather than a
            // failure message.
            throw;
        }
        catch (Exception ex)
        {
            return Task.FromResult((false, ex.Message))!;
        }
    }
}
