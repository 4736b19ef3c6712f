using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// An PriraTor connector that can run a system command as part of document import
/// </summary>
public class RunCommandConnector : IConnector
{
	/// <summary>
	/// Object that can be used by subclasses to update the setting for Browse
	/// </summary>
	private readonly IRunCommandConnectorBrowseHandler _browseHandler;

    /// <summary>
    /// This key names the command setting in both action types, so the Import and Routing settings
    /// share it.
    /// </summary>
    private const string RUN_COMMAND = "RunCommand";

    /// <summary>
    /// The logger
    /// </summary>
    private readonly ILogger _logger;

	/// <summary>
	/// The application state setting is defined only for job import; routing always runs the
	/// command hidden.
	/// </summary>
	private const string APPLICATION_STATE = "ApplicationState";
	private const string SHOW = "Show";
	private const string HIDE = "Hide";

    /// <summary>
    /// These are the only choices offered in the list setting. Any value other than Show is treated
    /// as hidden when the command runs.
    /// </summary>
    private static readonly string[] APPLICATION_STATES =
    [
        SHOW,
        HIDE
    ];


	/// <summary>
	/// Gets the unique identifier for the connector
	/// </summary>
	public string Id { get; } = "RunCommand";

	/// <summary>
	/// Gets the display name of the connector
	/// </summary>
	public string DisplayName { get; } = "Run Command";

	/// <summary>
	/// Gets the description of the connector
	/// </summary>
	public string Description { get; } = "Runs an application";

	/// <summary>
	/// Initialises a new instance of the RunCommandConnector class
	/// </summary>
	/// <param name="browse_handler">Callback to fire when Browse is clicked</param>
	/// <param name="logger">An ILogger instance</param>
	public RunCommandConnector(IRunCommandConnectorBrowseHandler browse_handler, ILogger logger)
	{
		_browseHandler = browse_handler;
		_logger = logger;
	}

	/// <summary>
	/// Gets the documentation identifier
	/// </summary>
	public string? DocumentationPath { get; }

	/// <summary>
	/// Defines the settings for the connector
	/// </summary>
	/// <param name="context">Provides execution environment context</param>
	/// <param name="connection_settings">the settings definitions to define</param>
	/// <returns>True if the method succeeds</returns>
	public bool SettingDefinitions(IContext context, ISettings connection_settings) => true;

	/// <summary>
	/// Called by the host application to check whether the connector is responding
	/// </summary>
	/// <param name="context">Provides execution environment context</param>
	/// <returns>The result of the action</returns>
	public ActionResult Heartbeat(IBasicContext context) => ActionResult.Accept;

	/// <summary>
	/// Loads the connector
	/// </summary>
	/// <param name="context">Provides execution environment context</param>
	/// <param name="service_collection">The service collection used to create services for the connector</param>
	/// <returns>The result of the action</returns>
	public ActionResult Load(IBasicContext context, IServiceCollection service_collection) => ActionResult.Accept;

	/// <summary>
	/// Registers the local actions this connector can perform
	/// </summary>
	/// <param name="context">Provides execution environment context</param>
	/// <param name="actions">Object used to register the connector's actions</param>
	/// <remarks>This method must be implemented in order to register actions with the host environment</remarks>
	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		//	Register this connectors action for import
		actions.RegisterType<IJobImportDocuments, JobImportDocuments>(() => new JobImportDocuments(_browseHandler, _logger),
			new ActionDescription("Default", "Default", "Runs a command"));

		//	Register this connectors action for routing import
		actions.RegisterType<IRoutingImportDocuments, RoutingImportDocuments>(() => new RoutingImportDocuments(_browseHandler, _logger),
			new ActionDescription("Default", "Default", "Runs a command"));
	}

	/// <summary>
	/// Unloads the connector
	/// </summary>
	/// <param name="context">Provides execution environment context</param>
	/// <returns>The result of the action</returns>
	public ActionResult Unload(IBasicContext context) => ActionResult.Accept;

	/// <summary>
	/// Provides the job import action implementation
	/// </summary>
	private class JobImportDocuments : IJobImportDocuments
	{
		/// <summary>
		/// The action provider browsing handler
		/// </summary>
		private readonly IRunCommandConnectorBrowseHandler _browseHandler;

		/// <summary>
		/// The logger
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// Initialises a new instance of the RunCommandConnector.JobImportDocuments class
		/// </summary>
		/// <param name="browse_handler">Callback to fire when Browse is clicked</param>
		/// <param name="logger">An ILogger instance</param>
		public JobImportDocuments(IRunCommandConnectorBrowseHandler browse_handler, ILogger logger)
		{
			_browseHandler = browse_handler;
			_logger = logger;
		}

		/// <summary>
		/// Defines additional settings at the Action level
		/// </summary>
		/// <param name="context">Provides execution environment context</param>
		/// <param name="settings_template">The settings definitions to define</param>
		/// <returns>True if the method succeeds</returns>
		public bool SettingDefinitions(IContext context, ISettings settings_template)
		{
			// Browse events for the command setting are passed to the injected handler; it is
			// subscribed each time settings are defined.
			settings_template.SettingBrowsing += _browseHandler.OnImportDocumentsSettingBrowse;
			settings_template.AddBrowseSetting(RUN_COMMAND, "Run Command", "The fully qualified path to the application to run (e.g. \"C:\\bin\\MoveFiles.bat\").");
			// The default is Show, so a newly configured job import action opens the command
			// window unless the operator changes it.
			settings_template.AddListSetting(APPLICATION_STATE, "Application State", "The initial window state for the application.", ConnectorEditModes.Operator, SHOW, APPLICATION_STATES);
			return true;
		}

		/// <summary>
		/// Attempts to import the files from the source
		/// </summary>
		/// <param name="context">Provides execution environment context</param>
		/// <param name="connection_settings">The connection settings used by the Tanning Environment to get connected to the source</param>
		/// <param name="import_documents_settings">The settings for this action that were entered by the Operator</param>
		/// <param name="files_to_import">The files to Upload to the target system</param>
		/// <param name="files_to_delete">The files that should be deleted after successful import</param>
		/// <param name="target_folder">The target folder to import into</param>
		/// <param name="cancellation_token">Used to cooperatively notify the task when to stop</param>
		/// <returns>
		/// A task that represents the asynchronous operation. The task result contains an ImportDocumentsResult object that
		/// encapsulates information about the result, including whether the document was accepted, skipped, or encountered an error,
		/// as well as any relevant error or status messages
		/// </returns>
		/// <remarks>
		/// <para>This method is called by the connectors host application to if the connector is Enabled and has been assigned Actions of IJobImportDocuments type.</para>
		/// <para>The files that should be imported won't require deleting after a successful import should return an IEnumerable with no files, in this case the Tanning Environment will Accept or Reject the import based on the file_count value.</para>
		/// </remarks>
		public Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string?> files_to_import, IEnumerable<string?> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
		{
			//  Execute Run Command
			try
			{
				// An empty command means there is nothing to run, and the import falls through to
				// a default result instead of an error.
				if (!string.IsNullOrEmpty(import_documents_settings[RUN_COMMAND].Value))
				{
					// Placeholders are expanded before the run, so the logged path and the
					// executed path are the expanded text.
					string app_path = context.ReplacePlaceholders(import_documents_settings[RUN_COMMAND].Value ?? string.Empty);
					// The comparison is exact and case-sensitive; only the text "Show" shows the
					// window, and every other value hides it.
					WindowStates state = import_documents_settings[APPLICATION_STATE].Value == SHOW ? WindowStates.SW_SHOW : WindowStates.SW_HIDE;
					context.Logger.LogInformation("Run Import Folder Command - {Application}", app_path);

					// This runs synchronously and blocks until the command exits, even though the
					// method returns a Task; the cancellation token is not observed.
					var execute_result = WindowsProcessUtil.ExecuteCommandAndWait(app_path, state, _logger);
					// On failure the error message includes ValueOrDefault, which is 0 when the
					// result carries no value.
					return execute_result.IsSuccess ? Task.FromResult(ImportedDocumentsResult.Accept()) : Task.FromResult(ImportedDocumentsResult.Error($"Error Code: {execute_result.ValueOrDefault}"));

				}

				// This is a default-constructed result, not an explicit Accept.
				return Task.FromResult(new ImportedDocumentsResult());
			}
			catch (Exception ex)
			{
				context.Logger.LogError("{ex}", ex);
				// Exceptions are reported as an Error result rather than thrown, so the host
				// always receives a result.
				return Task.FromResult(ImportedDocumentsResult.Error(ex.Message));
			}
		}
	}

	/// <summary>
	/// Provides the routing import action implementation
	/// </summary>
	private class RoutingImportDocuments : IRoutingImportDocuments
	{
		/// <summary>
		/// The action provider browsing handler
		/// </summary>
		private readonly IRunCommandConnectorBrowseHandler _browseHandler;

		/// <summary>
		/// The logger
		/// </summary>
		private readonly ILogger _logger;

		/// <summary>
		/// Initialises a new instance of the RunCommandConnector.RoutingImportDocuments class
		/// </summary>
		/// <param name="browse_handler">Callback to fire when Browse is clicked</param>
		/// <param name="logger">An ILogger instance</param>
		public RoutingImportDocuments(IRunCommandConnectorBrowseHandler browse_handler, ILogger logger)
		{
			_browseHandler = browse_handler;
			_logger = logger;
		}

		/// <summary>
		/// Defines additional settings at the Action level
		/// </summary>
		/// <param name="context">Provides execution environment context</param>
		/// <param name="settings_template">The settings definitions to define</param>
		/// <returns>True if the method succeeds</returns>
		public bool SettingDefinitions(IContext context, ISettings settings_template)
		{
			settings_template.SettingBrowsing += _browseHandler.OnImportDocumentsSettingBrowse;
			settings_template.AddBrowseSetting(RUN_COMMAND, "Run Command", "Run this command line.");
			return true;
		}

		/// <summary>
		/// Attempts to import the files from the source
		/// </summary>
		/// <param name="context">Provides execution environment context</param>
		/// <param name="connection_settings">The connection settings used by the Tanning Environment to get connected to the source</param>
		/// <param name="import_documents_settings">The settings for this action that were entered by the Operator</param>
		/// <param name="files_to_import">The files to Upload to the target system</param>
		/// <param name="files_to_delete">The files that should be deleted after successful import</param>
		/// <param name="target_folder">The target folder to import into</param>
		/// <param name="cancellation_token">Used to cooperatively notify the task when to stop</param>
		/// <returns>
		/// A task that represents the asynchronous operation. The task result contains an ImportDocumentsResult object that
		/// encapsulates information about the result, including whether the document was accepted, skipped, or encountered an error,
		/// as well as any relevant error or status messages
		/// </returns>
		/// <remarks>
		/// <para>This method is called by the connectors host application to if the connector is Enabled and has been assigned Actions of IRoutingImportDocuments type.</para>
		/// <para>The files that should be imported won't require deleting after a successful import should return an IEnumerable with no files, in this case the Tanning Environment will Accept or Reject the import based on the file_count value.</para>
		/// </remarks>
		public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string?> files_to_import, IEnumerable<string?> files_to_delete, string target_folder, CancellationToken cancellation_token = default)
		{
			//  Execute Run Command
			try
			{
				// Starts true so that an empty command counts as Accepted.
				bool command_result = true;
				if (!string.IsNullOrEmpty(import_documents_settings[RUN_COMMAND].Value))
				{
					string app_path = context.ReplacePlaceholders(import_documents_settings[RUN_COMMAND].Value ?? string.Empty);
					context.Logger.LogInformation("Run Import Folder Command - {Application}", app_path);

					// The token is passed only to Task.Run. It can stop the work from starting,
					// but once started the command runs to completion.
					var execute_result = await ExecuteCommandAsync(app_path, cancellation_token).ConfigureAwait(false);
					command_result = execute_result.IsSuccess;
				}

				// Unlike job import, a failed command gives an Error with no message and no exit
				// code.
				return new ImportedDocumentsResult {
					Result = command_result ? ActionProviderResult.Accepted : ActionProviderResult.Error
				};
			}
			catch (Exception ex)
			{
				// A cancellation before the run starts also ends up here, as an Error that carries
				// the exception message.
				context.Logger.LogError("{ex}", ex);

				return new ImportedDocumentsResult {
					Result = ActionProviderResult.Error,
					ErrorMessage = ex.Message
				};
			}
		}

		/// <summary>
		/// Executes an external application
		/// </summary>
		/// <param name="application_path">The path the the application</param>
		/// <param name="cancellation_token">Used o indicate if the task was cancelled</param>
		/// <returns>Success (0) if the application was executed correctly, otherwise a non-zero exit code</returns>
		private Task<FluentResults.Result<int>> ExecuteCommandAsync(string application_path, CancellationToken cancellation_token) =>
			Task.Run(() => WindowsProcessUtil.ExecuteCommandAndWait(application_path, WindowStates.SW_HIDE, _logger), cancellation_token);
	}
}
