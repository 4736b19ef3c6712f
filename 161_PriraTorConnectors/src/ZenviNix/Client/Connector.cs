/*
 * Implements the ZenviNix connector. It declares a service URL setting and an API key setting,
 * registers six actions, and builds API clients from those settings. The internal CreateClient
 * checks the URL first and then the key, and returns a tuple. The IApiClientPool implementation
 * wraps that tuple and reports failures to the user. TestConnection also uses it and then makes
 * one divisions request. Heartbeat and Unload do nothing, and Load only registers the shared UI.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.ZenviNix.Client.Actions;
using PriraTor.ZenviNix.WebApi;

namespace PriraTor.Connectors.ZenviNix.Client
{
	public class Connector : IConnector, IApiClientPool, IConnectionTestFeature
	{
		/// <summary>
		/// These keys link the settings declared in SettingDefinitions to the lookups in
		/// CreateClient, so renaming one side breaks the other.
		/// </summary>
		private const string SERVICE_URL = "ServiceUrl";
		private const string API_KEY = "ApiKey";

		public string Id => "ZenviNix";
		public string DisplayName => "ZenviNix";
		public string Description => "Connector for ZenviNix Web API v1";

		public string DocumentationPath => null;

		public ActionResult Heartbeat( IBasicContext context )
		{
			return ActionResult.Success;
		}

		public ActionResult Load( IBasicContext context, IServiceCollection service_collection )
		{
			service_collection.AddSharedUI();
			return ActionResult.Success;
		}

		public void RegisterActions( IBasicContext context, IConnectorActions actions )
		{
			// Each factory passes this connector instance to the action it creates, and that
			// instance also implements IApiClientPool.
			actions.RegisterType<IKfiBrowse, LookupBuildings>(
				() => new LookupBuildings( this ),
				new ActionDescription( "LookupBuildings", "Lookup Buildings", "Lookup one or more buildings using OData filter" ) );

			actions.RegisterType<IKfiBrowse, LookupBuildingCreditors>(
				() => new LookupBuildingCreditors( this ),
				new ActionDescription( "LookupBuildingCreditors", "Lookup Building Creditors", "Lookup one or more creditors using OData filter" ) );

			// Unlike the other lookups, the lots lookup is registered under the async browse
			// interface.
			actions.RegisterType<IAsyncKfiBrowse, LookupBuildingLots>(
				() => new LookupBuildingLots( this ),
				new ActionDescription( "LookupBuildingLots", "Lookup Building Lots", "Lookup one or more lots using OData filter" ) );

			actions.RegisterType<IKfiBrowse, LookupMasterChartCreditors>(
				() => new LookupMasterChartCreditors( this ),
				new ActionDescription( "LookupMasterChartCreditors", "Lookup Master Chart Creditors", "Lookup one or more creditors using OData filter" ) );

			actions.RegisterType<IKfiBrowse, SearchBuildings>(
				() => new SearchBuildings( this ),
				new ActionDescription( "SearchBuildings", "Search for Building" ) );

			// The registered action id "UploadDocument" differs from the class name
			// UploadDocumentFile.
			actions.RegisterType<IAsyncUploadDocument, UploadDocumentFile>(
				() => new UploadDocumentFile( this ),
				new ActionDescription( "UploadDocument", "Upload Document" ) );
		}

		public bool SettingDefinitions( IContext context, ISettings setting_definitions )
		{
			setting_definitions.AddTextSetting( SERVICE_URL,
				"Service URL",
				"The base address of the ZenviNix Web API (e.g. \"https://zenvinix:5000/\")" );

			setting_definitions.AddPasswordSetting( API_KEY,
				"API Key",
				"Enter your API Key as provided by ZenviNix" );

			return true;
		}

		public ActionResult Unload( IBasicContext context )
		{
			return ActionResult.Success;
		}

		/// <summary>
		/// This explicit implementation sets the out client to null on failure and logs the reason
		/// as a user error, on top of the warning that CreateClient already logged.
		/// </summary>
		bool IApiClientPool.CreateClient( IContext context, ISettings connection_settings, out ZenviNixApiClient rest_client )
		{
			var (success, reason, client) = CreateClient( context, connection_settings );
			rest_client = client;

			if( !success )
			{
				context.LogUserErrorMessage( reason );
			}

			return success;
		}

		internal (bool success, string reason, ZenviNixApiClient client) CreateClient( IContext context, ISettings connection_settings )
		{
			// The URL is checked before the key, so an invalid URL with an empty key reports only
			// the URL message.
			var serviceUrl = connection_settings[SERVICE_URL].Value;

			// UriKind.Absolute rejects relative text such as "zenvinix:5000" without a scheme.
			if( !Uri.TryCreate( serviceUrl, UriKind.Absolute, out var uri ) )
			{
				context.Logger.LogWarning( $"Service URL '{serviceUrl}' is not a valid URI" );
				return (false, $"Service URL '{serviceUrl}' is not a valid URI", null);
			}

			var apiKey = connection_settings[API_KEY].Value;
			if( string.IsNullOrEmpty( apiKey ) )
			{
				context.Logger.LogWarning( "API Key is required to perform this operation" );
				return (false, $"API Key is required to perform this operation", null);
			}

			var client = new ZenviNixApiClient( uri, apiKey, context.Logger );
			// A successful result carries an empty reason string.
			return (true, string.Empty, client);
		}

		public async Task<(bool, string)> TestConnection( IContext context, ISettings connection_settings, CancellationToken cancellation_token )
		{
			try
			{
				var (success, reason, client) = CreateClient( context, connection_settings );
				if( !success )
				{
					return (false, reason);
				}

				// Any non-null divisions response counts as a working connection, and a null
				// response yields (false, empty reason).
				var division = await client.GetDivisions( cancellation_token ).ConfigureAwait( false );
				return (division is not null, string.Empty);
			}
			catch( OperationCanceledException )
			{
				// Cancellation is rethrown so callers see it as cancellation, while every other
				// exception becomes a failed result with its message.
				throw;
			}
			catch( Exception ex )
			{
				return (false, ex.Message);
			}
		}
	}
}
