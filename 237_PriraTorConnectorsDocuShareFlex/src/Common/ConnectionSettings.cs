using System;

namespace PriraTor.Connectors.DocuShare.Flex.Common;

/// <summary>
/// Represents the settings required to connect to the service
/// </summary>
internal record ConnectionSettings {
    /// <summary>
    /// The record is immutable after construction; with-expressions yield a modified copy.
    /// </summary>
    public Uri ServiceUrl { get; init; }
    public string Username { get; init; }
    public string Password { get; init; }
}
