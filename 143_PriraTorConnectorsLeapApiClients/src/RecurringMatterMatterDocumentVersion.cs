/*
 * Carries the version metadata of a matter document: a base version number, record, user, firm and
 * instance ids as Guids, a status string, and when and by whom it was last changed.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterMatterDocumentVersion
{
    /// <summary>
    /// BaseVersion is an int?, so version 0 is still emitted; only an unset number is omitted.
    /// </summary>
    [DataMember(Name = "baseVersion", EmitDefaultValue = false)]
    public int? BaseVersion { get; set; }

    [DataMember(Name = "recordId", EmitDefaultValue = false)]
    public Guid? RecordId { get; set; }

    [DataMember(Name = "userId", EmitDefaultValue = false)]
    public Guid? UserId { get; set; }

    [DataMember(Name = "firmId", EmitDefaultValue = false)]
    public Guid? FirmId { get; set; }

    /// <summary>
    /// LastUpdate is the only timestamp here, and ModifiedUserId below is stored separately from
    /// UserId.
    /// </summary>
    [DataMember(Name = "lastUpdate", EmitDefaultValue = false)]
    public DateTime? LastUpdate { get; set; }

    [DataMember(Name = "status", EmitDefaultValue = false)]
    public string? Status { get; set; }

    [DataMember(Name = "instanceGuid", EmitDefaultValue = false)]
    public Guid? InstanceGuid { get; set; }

    [DataMember(Name = "modifiedUserId", EmitDefaultValue = false)]
    public Guid? ModifiedUserId { get; set; }
}
