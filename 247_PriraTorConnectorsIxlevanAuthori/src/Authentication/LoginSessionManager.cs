using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority;
using PriraTor.Connectors.IxlevanAuthority.Purchases.Authentication;
using PriraTor.Connectors.Sdk.Core;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.Authentication
{
    /// <summary>
    /// Keeps login session data by session key.
    /// </summary>
    public class LoginSessionManager
    {
        private readonly ILogger _logger;
        private readonly Dictionary<LoginSessionKey, LoginSessionData> _sessions;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginSessionManager"/> class with the
        /// specified logger.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public LoginSessionManager(ILogger logger)
        {
            _logger = logger;
            _sessions = new Dictionary<LoginSessionKey, LoginSessionData>();
        }

        /// <summary>
        /// Attempts to get the session data for the specified key, otherwise creates a new entry
        /// for the key.
        /// </summary>
        /// <param name="key">
        /// A session key.
        /// </param>
        /// <returns>
        /// A session data object.
        /// </returns>
        public LoginSessionData TryGetOrAddSession(LoginSessionKey key)
        {
            // Only the key's hash code is logged, not the key itself.
            var keyHashValue = key.GetHashCode();

            // Keys that are equal by LoginSessionKey's Equals and GetHashCode share one entry, so
            // repeat calls return the same data object. This class never removes entries.
            if (_sessions.TryGetValue(key, out var sessionData))
            {
                _logger.LogInformation($"Found existing session data: Key='{keyHashValue}'");
            }
            else
            {
                _logger.LogInformation($"Creating new session data: Key='{keyHashValue}'");
                sessionData = new LoginSessionData();
                _sessions.Add(key, sessionData);
            }

            return sessionData;
        }
    }
}
