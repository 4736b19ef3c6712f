/*
 * Links a referrer to a recurring matter by card Guid and person Guid.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterReferrerCard
{
    [DataMember(Name = "cardGUID", EmitDefaultValue = false)]
    public Guid? CardGUID { get; set; }

    [DataMember(Name = "personGUID", EmitDefaultValue = false)]
    public Guid? PersonGUID { get; set; }
}
