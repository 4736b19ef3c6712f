/*
 * A fuller staff record than Staff. It carries the double-underscore keys "__id" and "__className"
 * alongside a delete code, user id and branch. It also holds several name forms, contact numbers,
 * email, licence and certificate text, a firm reference, six rates, a status and a list of matter
 * add-in names.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class StaffJson
{
    /// <summary>
    /// The underscore-prefixed keys must be kept exactly, both underscores included, for these
    /// members to bind on read.
    /// </summary>
    [DataMember(Name = "__id", EmitDefaultValue = false)]
    public string? Id { get; set; }

    [DataMember(Name = "__className", EmitDefaultValue = false)]
    public string? ClassName { get; set; }

    /// <summary>
    /// DeleteCode is an int?, so a value of 0 is written and only null is left out.
    /// </summary>
    [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
    public int? DeleteCode { get; set; }

    [DataMember(Name = "userId", EmitDefaultValue = false)]
    public string? UserId { get; set; }

    [DataMember(Name = "branch", EmitDefaultValue = false)]
    public string? Branch { get; set; }

    [DataMember(Name = "firstName", EmitDefaultValue = false)]
    public string? FirstName { get; set; }

    [DataMember(Name = "lastName", EmitDefaultValue = false)]
    public string? LastName { get; set; }

    [DataMember(Name = "middleName", EmitDefaultValue = false)]
    public string? MiddleName { get; set; }

    [DataMember(Name = "initials", EmitDefaultValue = false)]
    public string? Initials { get; set; }

    /// <summary>
    /// FullName and LegalFullName are stored values; nothing in this class derives them from
    /// FirstName, MiddleName and LastName.
    /// </summary>
    [DataMember(Name = "fullName", EmitDefaultValue = false)]
    public string? FullName { get; set; }

    [DataMember(Name = "legalFullName", EmitDefaultValue = false)]
    public string? LegalFullName { get; set; }

    [DataMember(Name = "qualifications", EmitDefaultValue = false)]
    public string? Qualifications { get; set; }

    [DataMember(Name = "title", EmitDefaultValue = false)]
    public string? Title { get; set; }

    [DataMember(Name = "phone", EmitDefaultValue = false)]
    public string? Phone { get; set; }

    [DataMember(Name = "fax", EmitDefaultValue = false)]
    public string? Fax { get; set; }

    [DataMember(Name = "email", EmitDefaultValue = false)]
    public string? Email { get; set; }

    [DataMember(Name = "immigLicense", EmitDefaultValue = false)]
    public string? ImmigLicense { get; set; }

    [DataMember(Name = "certificates", EmitDefaultValue = false)]
    public string? Certificates { get; set; }

    [DataMember(Name = "extension", EmitDefaultValue = false)]
    public string? Extension { get; set; }

    [DataMember(Name = "mobile", EmitDefaultValue = false)]
    public string? Mobile { get; set; }

    [DataMember(Name = "firmReference", EmitDefaultValue = false)]
    public string? FirmReference { get; set; }

    /// <summary>
    /// The six rates are float? here, while Staff holds them as double?, so copying from Staff to
    /// this type needs an explicit narrowing to single precision.
    /// </summary>
    [DataMember(Name = "rate1", EmitDefaultValue = false)]
    public float? Rate1 { get; set; }

    [DataMember(Name = "rate2", EmitDefaultValue = false)]
    public float? Rate2 { get; set; }

    [DataMember(Name = "rate3", EmitDefaultValue = false)]
    public float? Rate3 { get; set; }

    [DataMember(Name = "rate4", EmitDefaultValue = false)]
    public float? Rate4 { get; set; }

    [DataMember(Name = "rate5", EmitDefaultValue = false)]
    public float? Rate5 { get; set; }

    [DataMember(Name = "rate6", EmitDefaultValue = false)]
    public float? Rate6 { get; set; }

    [DataMember(Name = "status", EmitDefaultValue = false)]
    public int? Status { get; set; }

    /// <summary>
    /// A null list omits the key, while an empty list is written as an empty array.
    /// </summary>
    [DataMember(Name = "matterAddins", EmitDefaultValue = false)]
    public List<string>? MatterAddins { get; set; }
}
