namespace PriraTor.Connectors.Norvetra.Library
{
    /// <summary>
    /// Contains all of the information needed to make a connection to an NORVETRA Server.
    /// </summary>
    public record ConnectionOptions
    {
        /// <summary>
        /// URL to the NORVETRA Server.
        /// </summary>
        public required string ServerUrl { get; init; }

        /// <summary>
        /// Api Key to connect to the NORVETRA. Used for user authentication.
        /// </summary>
        public string? ApiKey { get; init; }

        /// <summary>
        /// Ignore SSL Certificate errors.
        /// </summary>
        public bool IgnoreSslCertificateErrors { get; init; }
    }
}
