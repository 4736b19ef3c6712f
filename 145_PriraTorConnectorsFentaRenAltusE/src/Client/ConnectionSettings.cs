/*
 * Immutable record holding the service address, client credentials and username used to connect.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Client
{
    using System;

    public record ConnectionSettings
    {
        public Uri? ServiceUrl { get; init; }

        public string? ClientId { get; init; }

        public string? ClientSecret { get; init; }

        public string? Username { get; init; }
    }
}
