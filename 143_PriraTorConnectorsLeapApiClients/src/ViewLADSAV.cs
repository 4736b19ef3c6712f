/*
 * Data contract that nests an AnticipatedDisbursementLADSAV, a GSTTaxCode GUID, a list of
 * AccTaxCodeLADSA entries and a MatterInfoInitializationData. Nested members stay null when their
 * keys are absent from the input.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class ViewLADSAV
    {
        [DataMember(Name = "AnticipatedDisbursement", EmitDefaultValue = false)]
        public AnticipatedDisbursementLADSAV AnticipatedDisbursement { get; set; }
        
        [DataMember(Name = "GSTTaxCode", EmitDefaultValue = false)]
        public Guid? GSTTaxCode { get; set; }
        
        [DataMember(Name = "TaxCodes", EmitDefaultValue = false)]
        public List<AccTaxCodeLADSA> TaxCodes { get; set; }
        
        [DataMember(Name = "MatterInfo", EmitDefaultValue = false)]
        public MatterInfoInitializationData MatterInfo { get; set; }
    }
}
