using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.TrimNet.Common;

namespace PriraTor.Connectors.TrimNet.Service
{
	/// <summary>
	/// Implements an interface for centralised management of client connections
	/// </summary>
	internal interface IClientFactory
	{
		/// <summary>
		/// Same contract as the client-side factory, but it takes the Service IContext.
		/// </summary>
		bool GetConnection(IContext context, ISettings connection_settings, out Connection connection, out string error_message);

		void ReleaseConnection(IContext context, Connection connection);
		}
}
