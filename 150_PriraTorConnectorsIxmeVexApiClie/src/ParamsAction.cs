/*
 * Parameterless asynchronous operation producing a ClientResult that carries no typed payload.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients {
	using System.Threading.Tasks;
	using PriraTor.Connectors.IxmeVex.ApiClients.Models;
	
	
	public delegate Task<ClientResult> ParamsAction();
}
