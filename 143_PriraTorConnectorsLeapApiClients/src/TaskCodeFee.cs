/*
 * Carries one fee line of a task code, mapped through data-contract attributes to the wire names
 * shown; null members are omitted on write and missing ones arrive as null.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TaskCodeFee {
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }
        [DataMember(Name="BillingDescription", EmitDefaultValue=false)]
        public string BillingDescription { get; set; }
        [DataMember(Name="GroupOnInvoice", EmitDefaultValue=false)]
        public bool? GroupOnInvoice { get; set; }
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }
        [DataMember(Name="AmountRate", EmitDefaultValue=false)]
        public double? AmountRate { get; set; }
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public bool? IncTax { get; set; }
        [DataMember(Name="Timed", EmitDefaultValue=false)]
        public bool? Timed { get; set; }
        /// <summary>
        /// CalculationMode and BillingMode are bare ints, so their meaning is not checked here, and
        /// CalculationScript is held as a string this class never interprets.
        /// </summary>
        [DataMember(Name="CalculationMode", EmitDefaultValue=false)]
        public int? CalculationMode { get; set; }
        [DataMember(Name="CalculationScript", EmitDefaultValue=false)]
        public string CalculationScript { get; set; }
        /// <summary>
        /// RowVersion is only carried here; nothing in this class compares or increments it.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
        [DataMember(Name="BillingMode", EmitDefaultValue=false)]
        public int? BillingMode { get; set; }
        [DataMember(Name="TaskCodeId", EmitDefaultValue=false)]
        public Guid? TaskCodeId { get; set; }
        [DataMember(Name="TaxCodeId", EmitDefaultValue=false)]
        public Guid? TaxCodeId { get; set; }
        /// <summary>
        /// RateId is an int, unlike the Guid identifiers beside it, so it cannot be filled from a
        /// Guid value without a conversion.
        /// </summary>
        [DataMember(Name="RateId", EmitDefaultValue=false)]
        public int? RateId { get; set; }
    }
}
