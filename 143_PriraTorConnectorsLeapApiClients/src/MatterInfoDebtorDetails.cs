/*
 * Pairs a debtor's card GUID with the debtor's display name; both are nullable and are left out of
 * the output when null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterInfoDebtorDetails 
    {
        [DataMember(Name = "DebtorCardGuid", EmitDefaultValue = false)]
        public Guid? DebtorCardGuid { get; set; }

        [DataMember(Name = "DebtorName", EmitDefaultValue = false)]
        public string? DebtorName { get; set; }
    }
}
