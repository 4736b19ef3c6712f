using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

/// <summary>
/// The serialized names. PriraTorIntegrationService is stored as "BRILELIN".
/// </summary>
public enum IntegrationProviders
{
    [EnumMember(Value = "Connectors")]
    Connectors,
    [EnumMember(Value = "BRILELIN")]
    PriraTorIntegrationService,
}

/// <summary>
/// The target request for the integration action of the provider
/// </summary>
public enum IntegrationActionTypes
{
    /// <summary>
    /// The serialized names match the member names exactly.
    /// </summary>
    [EnumMember(Value = "Browse")]
    Browse,
    [EnumMember(Value = "Lookup")]
    Lookup,
    [EnumMember(Value = "Search")]
    Search,
    [EnumMember(Value = "Upload")]
    Upload,
    [EnumMember(Value = "Validation")]
    Validation,
    [EnumMember(Value = "TableQuery")]
    TableQuery
}
