/*
 * Answers whether to retry when the authority server appears offline.
 */
namespace PriraTor.AuthorityServer
{
	public interface IServerOfflineHandler
	{
		bool ShouldRetry();
	}
}
