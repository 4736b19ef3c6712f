/*
 * Describes a registered office address as a data contract whose members map to camelCase wire
 * keys. Every member is a nullable string, and EmitDefaultValue = false drops any member left null
 * from the serialized output instead of writing it as null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class RegisteredOfficeJson
{
    /// <summary>
    /// A key missing from an incoming payload leaves the matching property null.
    /// </summary>
    [DataMember(Name = "specialInstructions", EmitDefaultValue = false)]
    public string? SpecialInstructions { get; set; }

    [DataMember(Name = "propertyBuildingName", EmitDefaultValue = false)]
    public string? PropertyBuildingName { get; set; }

    [DataMember(Name = "levelUnitShop", EmitDefaultValue = false)]
    public string? LevelUnitShop { get; set; }

    [DataMember(Name = "number", EmitDefaultValue = false)]
    public string? Number { get; set; }

    [DataMember(Name = "street", EmitDefaultValue = false)]
    public string? Street { get; set; }

    [DataMember(Name = "suburb", EmitDefaultValue = false)]
    public string? Suburb { get; set; }

    [DataMember(Name = "county", EmitDefaultValue = false)]
    public string? County { get; set; }

    [DataMember(Name = "state", EmitDefaultValue = false)]
    public string? State { get; set; }

    [DataMember(Name = "postcode", EmitDefaultValue = false)]
    public string? Postcode { get; set; }
}
