using System;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Id">The ID of the entry.</param>
/// <param name="IntegrationId">The ID of the integration the token belongs to.</param>
/// <param name="DateTime">The date and time the token was logged.</param>
/// <param name="ApplicationName">The name of the application that created the token being logged.</param>
/// <param name="ComputerName">The computer where the token being logged was created.</param>
/// <param name="ProcessId">The process ID where the token being logged was created.</param>
/// <param name="UserName">The user that created the token being logged.</param>
/// <param name="TokenData">The token data being logged.</param>
/// <param name="RowVersion">The concurrency token for the token record.</param>
/// <param name="SchemaVersion">The version of the table schema.</param>
[DataContract]
public sealed class TokenLogEntryDto
{
    [DataMember(Name = "id")]
    public required string Id { get; init; }

    [DataMember(Name = "integrationId")]
    public required string IntegrationId { get; init; }

    /// <summary>
    /// Unlike the other members, DateTime is not required, so an omitted value is
    /// DateTimeOffset.MinValue. Inside this class the name DateTime refers to this property, not to
    /// System.DateTime.
    /// </summary>
    [DataMember(Name = "dateTime")]
    public DateTimeOffset DateTime { get; init; }

    [DataMember(Name = "applicationName")]
    public required string ApplicationName { get; init; }

    [DataMember(Name = "computerName")]
    public required string ComputerName { get; init; }

    /// <summary>
    /// ProcessId is an int and identifies a process only together with ComputerName.
    /// </summary>
    [DataMember(Name = "processId")]
    public required int ProcessId { get; init; }

    [DataMember(Name = "userName")]
    public required string UserName { get; init; }

    [DataMember(Name = "tokenData")]
    public required string TokenData { get; init; }

    /// <summary>
    /// RowVersion is a concurrency token carried as an opaque string, so pass it back as given.
    /// </summary>
    [DataMember(Name = "rowVersion")]
    public required string RowVersion { get; init; }

    [DataMember(Name = "schemaVersion")]
    public required int SchemaVersion { get; init; }
}
