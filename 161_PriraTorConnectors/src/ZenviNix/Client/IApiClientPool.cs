using PriraTor.Connectors.Sdk.Client;
using PriraTor.ZenviNix.WebApi;

namespace PriraTor.Connectors.ZenviNix.Client
{
	/// <summary>
	/// Makes the ZenviNix API client for an action from the connection settings (written for the build from its callers:
	/// the connector is the pool, and each action asks it for a client). False when the settings make no client; the
	/// reason has then been shown to the user.
	/// </summary>
	internal interface IApiClientPool
	{
		bool CreateClient( IContext context, ISettings connection_settings, out ZenviNixApiClient rest_client );
	}
}
