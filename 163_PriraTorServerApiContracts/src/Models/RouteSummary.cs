using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Groups the route's import side with its four failure destinations. Their names line up with the
/// RouteErrorFolders members Errors, GenericExceptions, KfiExceptions and UploadExceptions.
/// </summary>
[DataContract]
public sealed class RouteSummary
{
    /// <summary>
    /// the UID of the route.
    /// </summary>
    [DataMember(Name = "uid")]
    public required string Uid { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }

    /// <summary>
    /// The star-delimited path to import documents from.
    /// </summary>
    [DataMember(Name = "importFolder")]
    public required string ImportFolder { get; init; }

    /// <summary>
    /// The profiles defined on the Import Connector of the route.
    /// </summary>
    [DataMember(Name = "importConnectorProfiles")]
    public required IList<ImportConnectorProfileDto> ImportConnectorProfiles { get; init; }

    /// <summary>
    /// Counts documents still waiting to be imported. It is an int, unlike the long counters in
    /// RouteMetrics.
    /// </summary>
    [DataMember(Name = "pendingImportDocumentCount")]
    public required int PendingImportDocumentCount { get; init; }

    /// <summary>
    /// The Errors directory.
    /// </summary>
    [DataMember(Name = "errorsDirectory")]
    public required RouteErrorsDirectoryInfo ErrorsDirectory { get; init; }

    /// <summary>
    /// The Generic Exceptions output rule.
    /// </summary>
    [DataMember(Name = "genericExceptionsRule")]
    public required RouteExceptionsRuleInfo GenericExceptionsRule { get; init; }

    /// <summary>
    /// The Kofax KFI exceptions output rule.
    /// </summary>
    [DataMember(Name = "kfiExceptionsRule")]
    public required RouteExceptionsRuleInfo KfiExceptionsRule { get; init; }

    /// <summary>
    /// The upload exceptions output rule is used for input and output plugins.
    /// </summary>
    [DataMember(Name = "uploadExceptionsRule")]
    public required RouteExceptionsRuleInfo UploadExceptionsRule { get; init; }
}
