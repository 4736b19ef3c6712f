/*
 * Holds the staff assignments of a recurring matter as Guids for each role, plus a string of
 * initials.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterStaff
{
    /// <summary>
    /// InitialsCredit and Credit are separate Guids; nothing here requires them to match.
    /// </summary>
    [DataMember(Name = "initialsCredit", EmitDefaultValue = false)]
    public Guid? InitialsCredit { get; set; }

    [DataMember(Name = "responsible", EmitDefaultValue = false)]
    public Guid? Responsible { get; set; }

    [DataMember(Name = "acting", EmitDefaultValue = false)]
    public Guid? Acting { get; set; }

    [DataMember(Name = "assisting", EmitDefaultValue = false)]
    public Guid? Assisting { get; set; }

    [DataMember(Name = "credit", EmitDefaultValue = false)]
    public Guid? Credit { get; set; }

    /// <summary>
    /// Initials is the only text member and is not derived from any of the Guids above.
    /// </summary>
    [DataMember(Name = "initials", EmitDefaultValue = false)]
    public string? Initials { get; set; }
}
