/*
 * Declares the shape of an asynchronous fetch that takes FetchParameters and yields a wrapped list
 * of T.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients {
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using PriraTor.Connectors.IxmeVex.ApiClients.Models;
	
	
	internal delegate Task<ClientResult<IList<T>>> FetchAsyncDelegate<T>(FetchParameters dictionary);
}
