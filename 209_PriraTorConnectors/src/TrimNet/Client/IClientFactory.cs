using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.TrimNet.Common;

namespace PriraTor.Connectors.TrimNet.Client
{
	/// <summary>
	/// Implements an interface for centralised management of client connections
	/// </summary>
	internal interface IClientFactory
	{
		/// <summary>
		/// connection is an out parameter, so it is assigned even when the call returns false.
		/// </summary>
		bool GetConnection(IContext context, ISettings connection_settings, out Connection connection, out string error_message);

		void ReleaseConnection(IContext context, Connection connection);
		}
}
