/*
 * A singleton offline handler whose ShouldRetry always returns false; the private constructor
 * leaves Instance as the only object.
 */
namespace PriraTor.AuthorityServer
{
    public class ServerOfflineNoRetryHandler : IServerOfflineHandler
    {
        private ServerOfflineNoRetryHandler()
        { }

        public bool ShouldRetry() => false;

        public static ServerOfflineNoRetryHandler Instance { get; } = new ServerOfflineNoRetryHandler();
    }
}
