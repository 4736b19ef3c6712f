/*
 * Parameterless async delegates returning a ClientResult, optionally carrying a T.
 */
using System.Threading.Tasks;

namespace PriraTor.Connectors.Dropbox.Library {
	public delegate Task<ClientResult> ParamsAction();

	public delegate Task<ClientResult<T>> ParamsAction<T>();
}
