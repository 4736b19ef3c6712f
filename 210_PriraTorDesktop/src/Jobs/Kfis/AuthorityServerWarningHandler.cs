/*
 * Sends warnings from the authority server and grid profile layers to the desktop's shared
 * log-and-notify routine, through one shared instance.
 */
using PriraTor.AuthorityServer.Discovery;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Desktop.Logging;

namespace PriraTor.Desktop.Jobs.Kfis
{
    /// <summary>
    /// Desktop implementation of <see cref="IWarningHandler"/>.
    /// </summary>
    internal class AuthorityServerWarningHandler : IGridProfileWarningHandler, IWarningHandler
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static AuthorityServerWarningHandler Instance { get; } = new AuthorityServerWarningHandler();

        /// <summary>
        /// The private constructor leaves Instance as the only object of this class.
        /// </summary>
        private AuthorityServerWarningHandler()
        {
        }

        /// <inheritdoc/>
        public void DisplayWarning(string message, string title = "")
        {
            // The title is an empty string when the caller leaves it out.
            LoggingNotification.LogWarningAndShowUser(message, title);
        }
    }
}
