/*
 * Stores a per-request timeout in the request's Properties bag under a fixed key, so
 * RequestTimeoutHandler further down the handler chain can read it back.
 */
using System.Net.Http;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    public static class HttpRequestExtensions
    {
        private const string TIMEOUT_PROPERTY_KEY = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // A null timeout is still stored, and it reads back as null, the same as an absent
            // entry.
            request.Properties[TIMEOUT_PROPERTY_KEY] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (request.Properties.TryGetValue(TIMEOUT_PROPERTY_KEY, out object timeout))
            {
                // Anything stored under this key must be a TimeSpan or null, or this cast throws.
                return (TimeSpan?)timeout;
            }

            return null;
        }
    }
}
