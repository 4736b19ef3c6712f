/*
 * Entry point of the connector. It names itself, declares its connection settings and registers
 * seven action providers, each built around this instance. GetOrCreateClientAsync is the shared
 * path the providers and CheckUserAuth use to reach the server. It checks the settings, builds the
 * API address, posts a connect request and installs the session token taken from the response
 * header on a new client, which the caller then owns and must dispose. Server errors are turned
 * into platform status codes instead of being thrown.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using AlraVia.eDocs.RestApi;

using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using PriraTor.Connectors.AlraVia.eDocs.Rest.Service.Actions;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service
{
	public class Connector : IConnector
	{
		#region Setting Definitions

		/// <summary>
		/// Setting keys shared by SettingDefinitions and GetOrCreateClientAsync.
		/// </summary>
		private const string SERVICE_URL = "ServiceUrl";
		private const string LIBRARY = "Library";
		private const string USER_ID = "UserId";
		private const string PASSWORD = "Password";

		#endregion

		#region IConnector Members

		public string Id => "AlraVia.eDocs.Rest";
		
		public string DisplayName => "AlraVia eDOCS (REST API)";
		
		public string Description => "Connector for AlraVia eDOCS DM REST API";

		public string DocumentationPath => null;

		public bool Heartbeat(IBasicContext context)
		{
			return true;
		}

		public bool Load(IBasicContext context, IServiceCollection service_collection)
		{
			return true;
		}

		/// <summary>
		/// Each factory closes over this connector so that the provider it builds can call
		/// GetOrCreateClientAsync.
		/// </summary>
		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			actions.RegisterType<IDownload, DownloadDocumentProvider>(() => new DownloadDocumentProvider(this),
				new ActionDescription("DownloadDocument", "Download Document", "Download a document."));

			actions.RegisterType<ILookup, ColumnValueLookupProvider>(() => new ColumnValueLookupProvider(this),
				new ActionDescription("LookupColumnValues", "Lookup Column Values", "Lookup column's value list."));

			actions.RegisterType<IBrowse, DocumentBrowseProvider>(() => new DocumentBrowseProvider(this),
				new ActionDescription("BrowseDocuments", "Browse for Document", "Browse for a document."));

			actions.RegisterType<IBrowse, FolderBrowseProvider>(() => new FolderBrowseProvider(this),
				new ActionDescription("BrowseFolders", "Browse for Folder", "Browse for a folder."));

			actions.RegisterType<ISearch, DocumentSearchProvider>(() => new DocumentSearchProvider(this),
				new ActionDescription("SearchDocuments", "Search for Document", "Search for a document."));

			actions.RegisterType<ISearch, FolderSearchProvider>(() => new FolderSearchProvider(this),
				new ActionDescription("SearchFolders", "Search for Folder", "Search for a folder."));

			actions.RegisterType<IUpload, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
				new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "The base address of the eDOCS DM REST API (i.e. http://edocs:8000/).");

			setting_definitions.AddTextSetting(LIBRARY, LIBRARY, "Enter the name of the eDocs DM Library");

			setting_definitions.AddTextSetting(USER_ID, "User ID", "Enter the User ID to access the eDocs DM Library");

			setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the password to access the eDocs DM Library");

			return true;
		}

		/// <summary>
		/// Builds a new client on every call. On success it returns the client with a null message,
		/// and on failure a null client with a message.
		/// </summary>
		internal async Task<(StatusCodes, EdocsClient, string)> GetOrCreateClientAsync(IContext context, ISettings connection_settings)
		{
			try
			{
				// A missing URL is replaced by an empty string so that TryCreate fails instead of
				// throwing, and a relative URL is rejected too.
				if (Uri.TryCreate(connection_settings[SERVICE_URL].Value ?? String.Empty, UriKind.Absolute, out var service_uri) is false)
				{
					context.Logger.LogWarning("Service URL is not valid.");
					return (StatusCodes.Failed, null, $"Service URL is not valid.");
				}

				// Only the library is required here; an empty user ID or password is left for the
				// server to reject.
				if (String.IsNullOrEmpty(connection_settings[LIBRARY].Value))
				{
					context.Logger.LogWarning("Library name is required.");
					return (StatusCodes.Failed, null, $"Library name is required.");
				}

				var credentials = new ConnectData
				{
					Library = connection_settings[LIBRARY].Value,
					UserId = connection_settings[USER_ID].Value,
					Password = connection_settings[PASSWORD].Value,
				};

				var configuration = new ClientConfiguration(new Uri($"{service_uri.ToString().TrimEnd('/')}/edocsapi/v1.0/"));

				var client = new EdocsClient(configuration, context.Logger);

				context.Logger.LogInformation($"Connecting to server");

				var connectResponse = await client.ConnectPostAsync(credentials.Library, credentials);

				context.Logger.LogInformation($"Connected to library {credentials.Library}");

				// A connect call that succeeds without the X-DM-DST header is treated as a failed
				// login, since later calls could not be authenticated.
				if (connectResponse.Headers.TryGetValue("X-DM-DST", out var dst) is false)
				{
					context.Logger.LogWarning("DST not found in connect response");
					return (StatusCodes.FailedLogin, null, "DST not found in connect response");
				}

				// The token must be set before the client is returned. ConnectionInfo keeps the
				// connect response, whose Library the actions pass on later calls.
				client.SetAuthenticationToken(dst);
				client.ConnectionInfo = connectResponse;
				return (StatusCodes.Success, client, null);
			}
			catch (SwaggerException swagger_exception)
			{
				context.Logger.LogWarning(swagger_exception, swagger_exception.ToString());

				// Maps HTTP statuses: 403 to LicenseError, 404 to DoesNotExist, 503 to
				// ServiceNotSupported and 401 to FailedLogin. Any other status becomes Failed.
				switch (swagger_exception.StatusCode)
				{
					case (int)HttpStatusCode.Forbidden:
						return (StatusCodes.LicenseError, null, swagger_exception.Message);

					case (int)HttpStatusCode.NotFound:
						return (StatusCodes.DoesNotExist, null, swagger_exception.Message);

					case (int)HttpStatusCode.ServiceUnavailable:
						return (StatusCodes.ServiceNotSupported, null, swagger_exception.Message);

					case (int)HttpStatusCode.Unauthorized:
						return (StatusCodes.FailedLogin, null, swagger_exception.Message);

					default:
						return (StatusCodes.Failed, null, swagger_exception.Message);
				}
			}
			catch (Exception exception)
			{
				context.Logger.LogWarning(exception, exception.ToString());
				return (StatusCodes.Failed, null, exception.Message);
			}
		}

		/// <summary>
		/// No interactive sign-in; credentials come only from the connection settings.
		/// </summary>
		public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
			return true;
		}

		public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			// Running the async method on the thread pool keeps its continuations off the calling
			// thread, which blocks on the result just below.
			var task = Task.Run(() => GetOrCreateClientAsync(context, connection_settings));
			var (status_code, client, message) = task.GetAwaiter().GetResult();
			// The client is only needed to prove the login works, so it is disposed right away.
			client?.Dispose();
			return new ActionResult(status_code, message);
		}

		public bool Unload(IBasicContext context)
		{
			return true;
		}

		#endregion
	}
}
