/*
 * Carries one cost-recovery line of a task code as a data contract. Only members marked DataMember
 * are serialized, under the given wire names. Because every property is nullable and has
 * EmitDefaultValue=false, a property left null is left out of the written payload. A property
 * absent from incoming data stays null, so readers must check HasValue before using a value.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaskCodeCostRecovery {
        /// <summary>
        /// PurchaseMode is a plain int on the wire, and no enum in this class limits which numbers
        /// it may hold.
        /// </summary>
        [DataMember(Name="PurchaseMode", EmitDefaultValue=false)]
        public int? PurchaseMode { get; set; }
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        [DataMember(Name="AmountEach", EmitDefaultValue=false)]
        public double? AmountEach { get; set; }
        [DataMember(Name="GroupOnInvoice", EmitDefaultValue=false)]
        public bool? GroupOnInvoice { get; set; }
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }
        [DataMember(Name="PurchaseSupplierCardId", EmitDefaultValue=false)]
        public Guid? PurchaseSupplierCardId { get; set; }
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }
    }
}
