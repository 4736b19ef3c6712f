/*
 * Holds one staff member's billable and non-billable amounts for the MTD and FYTD periods, each
 * stored once including and once excluding tax, which makes eight nullable doubles in all.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeByStaffSummary {
        [DataMember(Name="StaffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }
        [DataMember(Name="StaffName", EmitDefaultValue=false)]
        public string StaffName { get; set; }
        /// <summary>
        /// Each property maps to a wire name with underscores, for example Billable_MTD_IncTax to
        /// BillableMTDIncTax; renaming a property leaves the wire name unchanged, but editing the
        /// DataMember name changes what is read and written.
        /// </summary>
        [DataMember(Name="Billable_MTD_IncTax", EmitDefaultValue=false)]
        public double? BillableMTDIncTax { get; set; }
        [DataMember(Name="Billable_MTD_ExTax", EmitDefaultValue=false)]
        public double? BillableMTDExTax { get; set; }
        [DataMember(Name="Billable_FYTD_IncTax", EmitDefaultValue=false)]
        public double? BillableFYTDIncTax { get; set; }
        [DataMember(Name="Billable_FYTD_ExTax", EmitDefaultValue=false)]
        public double? BillableFYTDExTax { get; set; }
        [DataMember(Name="NonBillable_MTD_Inctax", EmitDefaultValue=false)]
        public double? NonBillableMTDInctax { get; set; }
        [DataMember(Name="NonBillable_MTD_ExTax", EmitDefaultValue=false)]
        public double? NonBillableMTDExTax { get; set; }
        [DataMember(Name="NonBillable_FYTD_IncTax", EmitDefaultValue=false)]
        public double? NonBillableFYTDIncTax { get; set; }
        [DataMember(Name="NonBillable_FYTD_ExTax", EmitDefaultValue=false)]
        public double? NonBillableFYTDExTax { get; set; }
    }
}
