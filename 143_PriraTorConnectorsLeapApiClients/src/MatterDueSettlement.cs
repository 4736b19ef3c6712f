/*
 * Two data contracts for a settlement listing: MatterDueSettlement holds one matter's key dates,
 * staff and property details, and MatterDueSettlementResponse wraps a list of them with an
 * AsyncRequestId. Only members marked DataMember are serialized, each under its exact Name string,
 * and with EmitDefaultValue false a null property is left out of the written JSON. When a key is
 * absent from the input, the property just stays null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterDueSettlement 
    {
        /// <summary>
        /// The ids are typed Guid?, so an incoming value must parse as a GUID or the whole object
        /// fails to deserialize; a missing key just yields null.
        /// </summary>
        [DataMember(Name = "FirmId", EmitDefaultValue = false)]
        public Guid? FirmId { get; set; }

        [DataMember(Name = "MatterId", EmitDefaultValue = false)]
        public Guid? MatterId { get; set; }

        [DataMember(Name = "MatterType", EmitDefaultValue = false)]
        public string? MatterType { get; set; }

        [DataMember(Name = "MatterNumber", EmitDefaultValue = false)]
        public string? MatterNumber { get; set; }

        [DataMember(Name = "SettlementDate", EmitDefaultValue = false)]
        public DateTime? SettlementDate { get; set; }

        /// <summary>
        /// The time of day travels separately as free text and is never combined with
        /// SettlementDate here, so code that needs a single moment must parse and join the two
        /// itself.
        /// </summary>
        [DataMember(Name = "SettlementTime", EmitDefaultValue = false)]
        public string? SettlementTime { get; set; }

        [DataMember(Name = "CompletionDate", EmitDefaultValue = false)]
        public DateTime? CompletionDate { get; set; }

        [DataMember(Name = "CoolingOffDate", EmitDefaultValue = false)]
        public DateTime? CoolingOffDate { get; set; }

        [DataMember(Name = "ExchangeDate", EmitDefaultValue = false)]
        public DateTime? ExchangeDate { get; set; }

        [DataMember(Name = "ContractDate", EmitDefaultValue = false)]
        public DateTime? ContractDate { get; set; }

        [DataMember(Name = "StaffResponsibleId", EmitDefaultValue = false)]
        public Guid? StaffResponsibleId { get; set; }

        [DataMember(Name = "StaffResponsible", EmitDefaultValue = false)]
        public string? StaffResponsible { get; set; }

        [DataMember(Name = "StaffResponsibleInitials", EmitDefaultValue = false)]
        public string? StaffResponsibleInitials { get; set; }

        [DataMember(Name = "StaffActingId", EmitDefaultValue = false)]
        public Guid? StaffActingId { get; set; }

        [DataMember(Name = "StaffActing", EmitDefaultValue = false)]
        public string? StaffActing { get; set; }

        [DataMember(Name = "StaffActingInitials", EmitDefaultValue = false)]
        public string? StaffActingInitials { get; set; }

        [DataMember(Name = "PropertyFullAddress", EmitDefaultValue = false)]
        public string? PropertyFullAddress { get; set; }

        [DataMember(Name = "ClientName", EmitDefaultValue = false)]
        public string? ClientName { get; set; }

        [DataMember(Name = "SettlementVenue", EmitDefaultValue = false)]
        public string? SettlementVenue { get; set; }
    }

    [DataContract]
    public class MatterDueSettlementResponse 
    {
        [DataMember(Name = "AsyncRequestId", EmitDefaultValue = false)]
        public Guid? AsyncRequestId { get; set; }

        /// <summary>
        /// The Name string must match the payload's key character for character; the property name
        /// can change freely, but editing the Name makes this list deserialize as null without any
        /// error.
        /// </summary>
        [DataMember(Name = "MattersDueSettlment", EmitDefaultValue = false)]
        public List<MatterDueSettlement>? MattersDueSettlment { get; set; }
    }
}
