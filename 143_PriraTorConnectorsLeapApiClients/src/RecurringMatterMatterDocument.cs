/*
 * Describes one document attached to a recurring matter by record id, with its name, type,
 * creation details and base version. Every member is nullable and left out of the output when
 * null.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterMatterDocument
{
    [DataMember(Name = "recordId", EmitDefaultValue = false)]
    public Guid? RecordId { get; set; }

    /// <summary>
    /// DeleteCode is an int?, so a value of 0 is still written to the payload.
    /// </summary>
    [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
    public int? DeleteCode { get; set; }

    [DataMember(Name = "name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(Name = "toFrom", EmitDefaultValue = false)]
    public string? ToFrom { get; set; }

    [DataMember(Name = "type", EmitDefaultValue = false)]
    public string? Type { get; set; }

    /// <summary>
    /// The wire key comes from Name exactly as written, "trnasferMode", and is not the
    /// "transferMode" key used by RecurringMatterDocument; renaming the property does not change
    /// the key.
    /// </summary>
    [DataMember(Name = "trnasferMode", EmitDefaultValue = false)]
    public string? TrnasferMode { get; set; }

    [DataMember(Name = "created", EmitDefaultValue = false)]
    public DateTime? Created { get; set; }

    [DataMember(Name = "staffInitials", EmitDefaultValue = false)]
    public string? StaffInitials { get; set; }

    /// <summary>
    /// BaseVersion is a plain integer; it is not linked here to any version record.
    /// </summary>
    [DataMember(Name = "baseVersion", EmitDefaultValue = false)]
    public int? BaseVersion { get; set; }

    [DataMember(Name = "documentTypeId", EmitDefaultValue = false)]
    public string? DocumentTypeId { get; set; }
}
