/*
 * Holds init-only connection settings for one API endpoint: its name, base address, client
 * credentials and API key.
 */
using System;

namespace PriraTor.Connectors.Leap.Common
{
    public record ApiDomain
    {
        public string Name { get; init; }
        public Uri BaseAddress { get; init; }
        public string ClientId { get; init; }
        public string ClientSecret { get; init; }
        public string ApiKey { get; init; }
    }
}
