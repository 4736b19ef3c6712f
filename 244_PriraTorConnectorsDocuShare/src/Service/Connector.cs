/*
 * Defines the DocuShare connector: its identity, its connection settings, the browse, download,
 * lookup, search and upload actions it registers, and its username-and-password check. Every
 * action receives this instance and calls CreateConnection. That method builds connection
 * parameters from the settings and acquires a connection from one pool of up to 50, created lazily
 * on first use. Connection failures are mapped to SDK status codes rather than thrown. Unload and
 * Dispose release the pool and mark the connector disposed, after which CreateConnection creates
 * no new pool.
 */
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.DocuShare.Service
{
	//-----------------------------------------------------------------------
	internal class Connector : IConnector, IDisposable
	{
		/// <summary>
		/// Setting keys shared by SettingDefinitions and CreateConnection; renaming one breaks the
		/// other's lookups.
		/// </summary>
		const string SERVER = "Server";
		const string DOMAIN = "Domain";
		const string USERNAME = "Username";
		const string PASSWORD = "Password";
		const string PROXY_ADDRESS = "ProxyAddress";
		/// <summary>
		/// Shared by every action created in RegisterActions; null before the first connection and
		/// again after Dispose.
		/// </summary>
		private ConnectionPool? _connectionPool;
		private bool _isDisposed;

		#region IConnector Implimentation

		public String Id { get; } = "DocuShare";

		public string DisplayName { get; } = "DocuShare";

		public string Description { get; } = "DocuShare Connector";

		//-------------------------------------------------------
		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Each factory passes this connector, so all actions acquire connections from the same
			// pool.
			actions.RegisterType<Sdk.Service.Actions.IDownload, DocumentDownloadProvider>(
				() => { return new DocumentDownloadProvider(this); },
				new ActionDescription("Document", "Download a Document", "Download a document."));

			actions.RegisterType<Sdk.Service.Actions.IBrowse, DocumentAndCollectionBrowseProvider>(
				() => { return new DocumentAndCollectionBrowseProvider(this); },
				new ActionDescription("DocumentAndCollection", "Browse for Documents and Collections", "Browse for documents and collections."));

			actions.RegisterType<Sdk.Service.Actions.ILookup, PropertyMenuItemLookupProvider>(
				() => { return new PropertyMenuItemLookupProvider(this); },
				new ActionDescription("PropertyMenuItem", "Lookup Property Menu Items", "Lookup property menu items (drop-down list)."));

			actions.RegisterType<Sdk.Service.Actions.ISearch, DocumentAndCollectionSearchProvider>(
			   () => { return new DocumentAndCollectionSearchProvider(this); },
			   new ActionDescription("DocumentAndCollection", "Search for Documents and Collections", "Search for documents and collections."));

			actions.RegisterType<Sdk.Service.Actions.IUpload, DocumentUpload>(
				   () => { return new DocumentUpload(this); },
				   new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
		}

		//-----------------------------------------------------------------------
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(SERVER, SERVER, "The base URL of the DocuShare Server");

			// A blank domain falls back to "DocuShare" in CreateConnection.
			setting_definitions.AddTextSetting(DOMAIN, DOMAIN, "The DocuShare domain to login to. Leave blank to use the default domain. Note: this value is case senstive");

			setting_definitions.AddTextSetting(USERNAME, USERNAME, "The user name to login as");

			setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "The user's password");

			setting_definitions.AddTextSetting(PROXY_ADDRESS, "Proxy Address", "Use a proxy server to connect to the DocuShare Server");

			return true;
		}

		//-----------------------------------------------------------------------
		internal StatusCodes CreateConnection(IContext context, ISettings connection_settings, out IPooledConnection? connection)
		{
			// Set first so the caller sees null on every failure path.
			connection = null;
			try
			{
				// E.g. a blank Domain setting yields Domain "DocuShare"; the other values are
				// copied as they are.
				ConnectionParams connectionParams = new ConnectionParams
				{
					Server = connection_settings[SERVER].Value,
					Domain = String.IsNullOrEmpty(connection_settings[DOMAIN].Value) ? "DocuShare" : connection_settings[DOMAIN].Value,
					Username = connection_settings[USERNAME].Value,
					Password = connection_settings[PASSWORD].Value,
					ProxyAddress = connection_settings[PROXY_ADDRESS].Value,
				};

				// The pool is built once, on the first call, and not rebuilt once the connector
				// has been disposed.
				if (_connectionPool == null && !_isDisposed)
				{
					context.Logger.LogInformation("Creating connection pool: MaxSize=50");

					_connectionPool = new ConnectionPool(50);
				}

				try
				{
					// A failure to connect surfaces as PooledConnectionException carrying a
					// connect status.
					connection = _connectionPool.Acquire(context.Logger, connectionParams);
				}
				catch (PooledConnectionException connectEx)
				{
					context.Logger.LogWarning($"Unable to connect to DocuShare. Status: {connectEx.Status}");

					// Forbidden maps to UnauthorisedOperation, NotFound to DataNotFound,
					// Unauthorised to AuthorisationInvalid, and any other status to UnknownError.
					switch (connectEx.Status)
					{
						case ConnectStatus.Forbidden:
							return StatusCodes.UnauthorisedOperation;
						case ConnectStatus.NotFound:
							return StatusCodes.DataNotFound;
						case ConnectStatus.Unauthorised:
							return StatusCodes.AuthorisationInvalid;
						default:
							return StatusCodes.UnknownError;
					}
				}

				context.Logger.LogInformation("Connection successful");
				return StatusCodes.Success;
			}
			catch (Exception ex)
			{
				// Any other exception is logged twice, once in full and once by message, and ends
				// as UnknownError.
				context.Logger.LogWarning(ex, ex.ToString());
				context.Logger.LogWarning("CreateConnection Ex: " + ex.Message);
			}
			return StatusCodes.UnknownError;
		}

		//-----------------------------------------------------------------------
		public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation)
		{
			if (client_authorisation.Type == InteractiveAuthorisationTypes.UsernameAndPassword)
			{
				// Only a username-and-password check is performed, by opening a real connection.
				// The acquired connection is disposed once the check is done.
				var result = CreateConnection(context, connection_settings, out var connection);
				connection?.Dispose();
				return new ActionResult(result);
			}
			context.Logger.LogWarning("Interactive authorisation is not supported");

			return new ActionResult(StatusCodes.UnknownError, "Not supported");
		}

		//-----------------------------------------------------------------------
		public bool Heartbeat(IBasicContext context)
		{
			// Always reports healthy without contacting the server.
			return true;
		}

		//-----------------------------------------------------------------------
		public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			// Advertises username and password, the only type that CheckUserAuth accepts.
			authorisation_parameters.Type = InteractiveAuthorisationTypes.UsernameAndPassword;
			return true;
		}

		//-----------------------------------------------------------------------
		public bool Load(IBasicContext context, IServiceCollection service_collection)
		{
			return true;
		}

		//-----------------------------------------------------------------------
		public bool Unload(IBasicContext context)
		{
			// Unloading releases the pool through Dispose.
			Dispose();
			return true;
		}

		//-----------------------------------------------------------------------
		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated calls, e.g. Unload followed by Dispose, release the pool
			// only once.
			if (!_isDisposed)
			{
				if (disposing)
				{
					_connectionPool?.Dispose();
					_connectionPool = null;
				}
				_isDisposed = true;
			}
		}

		//-----------------------------------------------------------------------
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion IConnector Implimentation
	}

}
