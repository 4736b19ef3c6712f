using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.ExternalApi.Modules;
using PriraTor.WebApps.ExternalApi.Operations;
using PriraTor.WebApps.ExternalApi.Settings;
using Newtonsoft.Json.Linq;
namespace PriraTor.WebApps.ExternalApi.Geoscape
{
	public class GeoscapeEndpointModule: IEndpointModule
	{
		// Implemented strategy for processing requests
		private readonly ProcessStrategy _processStrategy;

		public IEndpoint Endpoint { get; } = new GeoscapeEndpoint();
		public EndpointSetting[] Connection { get; } = getConnectionSettings();

		/// <summary>
		/// The strategy keeps a reference back to this module.
		/// </summary>
		public GeoscapeEndpointModule()
		{
			_processStrategy = new ProcessStrategy(this);
		}

		/// <summary>
		/// Ask and return a response from the external API.
		/// </summary>
		public async Task<EndpointResponse> ProcessRequest(ExternalApiContext context, CancellationToken ct)
		{
			return await _processStrategy.Process(context, ct);
		}

		/// <summary>
		/// Generate any supplementary settings for the plugin based upon the external connection.
		/// </summary>
		public JObject GenerateFieldSettings(
			string capabilityId,
			IEnumerable<SettingValue> connection,
			IEnumerable<SettingValue> externalApi
			)
		{
			// The capability and external API settings are ignored. The same result comes back for
			// every capability.
			return TestFieldSettings(connection);
		}

		private static JObject TestFieldSettings(IEnumerable<SettingValue> connection)
		{
			// The key is looked up but never used. The returned object is always
			// {"action":"search"}.
			var apiKey = (connection as SettingValue[] ?? connection.ToArray()).GetSettingValue("apiKey");
			var action = new JObject();
			action.Add("action", "search");
			return action;
		}

		private static EndpointSetting[] getConnectionSettings()
		{
			return MockSettings;
		}

		// Maintaining this list of settings for display purposes
		private static EndpointSetting[] MockSettings { get; } = new EndpointSetting[]
		{
			new SecretEndpointSetting
			{
				// ProcessStrategy reads this Id from context.Connection, so renaming it here
				// breaks the Authorization header.
				Id = "apiKey",
				Name = "API Key",
				Description = "Key from the API",
			},
		};
	}
}
