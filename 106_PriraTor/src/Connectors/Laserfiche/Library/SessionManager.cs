using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// Opens the repository sessions the connection pool hands out: a client signed in the way the settings say
    /// (a repository account, the Windows logon, or a ticket of the token service).
    /// </summary>
    internal static class SessionManager
    {
        /// <summary>
        /// A signed-in client. A refused sign-in throws AuthenticationException; a machine without the Laserfiche
        /// client runtime, RuntimeNotFoundException.
        /// </summary>
        public static ILaserficheClient CreateSession(ILogger logger, ConnectionSettings settings)
        {
            LaserficheClient client;
            try
            {
                client = Create(logger);
            }
            catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is TypeLoadException)
            {
                logger.LogWarning(e, e.ToString());
                throw new RuntimeNotFoundException("The Laserfiche client runtime is not installed. Please install the Laserfiche client libraries.", e);
            }

            var connected = settings.AuthenticationType == AuthenticationTypes.SecureTokenService
                ? client.ConnectSts(settings, out var error_message)
                : client.Connect(settings, out error_message);
            if (!connected)
            {
                client.Dispose();
                throw new AuthenticationException(error_message);
            }
            return client;
        }

        // Kept apart so a missing runtime assembly fails here, where it is first needed, and not in CreateSession.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static LaserficheClient Create(ILogger logger) => new LaserficheClient { Logger = logger };
    }
}
