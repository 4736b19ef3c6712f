using System;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Id">The ID of the token.</param>
/// <param name="IntegrationId">The ID of the integration that owns the token.</param>
/// <param name="LastUpdated">The date and time the token was last updated.</param>
/// <param name="TokenData">The metadata associated with the token.</param>
/// <param name="RowVersion">The concurrency token for the token record.</param>
/// <param name="SchemaVersion">The version of the table schema.</param>
[DataContract]
public sealed class TokenRecordDto
{
    [DataMember(Name = "id")]
    public required string Id { get; init; }

    [DataMember(Name = "integrationId")]
    public required string IntegrationId { get; init; }

    /// <summary>
    /// Required here, whereas the matching DateTime on TokenLogEntryDto is optional.
    /// </summary>
    [DataMember(Name = "lastUpdated")]
    public required DateTimeOffset LastUpdated { get; init; }

    [DataMember(Name = "tokenData")]
    public required string TokenData { get; init; }

    /// <summary>
    /// RowVersion is an opaque concurrency token typed as a string, not a byte array or a number.
    /// </summary>
    [DataMember(Name = "rowVersion")]
    public required string RowVersion { get; init; }

    [DataMember(Name = "schemaVersion")]
    public required int SchemaVersion { get; init; }
}
