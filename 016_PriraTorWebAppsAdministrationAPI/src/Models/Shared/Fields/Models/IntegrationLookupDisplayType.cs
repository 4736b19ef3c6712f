using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

/// <summary>
/// The available display types to show a lookup dropdown as.
/// </summary>
public enum IntegrationLookupDisplayType
{
    /// <summary>
    /// Currently the only display type offered.
    /// </summary>
    [EnumMember(Value = "dropdown")]
    DropDown
}
