/*
 * Generic counterpart of ParamsAction, whose ClientResult carries a value of type T.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients {
	using System.Threading.Tasks;
	using PriraTor.Connectors.IxmeVex.ApiClients.Models;
	
	
	public delegate Task<ClientResult<T>> ParamsAction<T>();
}
