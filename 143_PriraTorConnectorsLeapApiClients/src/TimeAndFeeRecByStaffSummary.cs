/*
 * Holds one staff member's billable and non-billable figures for the two periods MTD and FYTD,
 * with no split by tax.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeRecByStaffSummary {
        [DataMember(Name="StaffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }
        [DataMember(Name="StaffName", EmitDefaultValue=false)]
        public string StaffName { get; set; }
        /// <summary>
        /// Each wire name has an underscore that the C# name drops, for example Billable_MTD is
        /// read into BillableMTD.
        /// </summary>
        [DataMember(Name="Billable_MTD", EmitDefaultValue=false)]
        public double? BillableMTD { get; set; }
        [DataMember(Name="Billable_FYTD", EmitDefaultValue=false)]
        public double? BillableFYTD { get; set; }
        [DataMember(Name="NonBillable_MTD", EmitDefaultValue=false)]
        public double? NonBillableMTD { get; set; }
        [DataMember(Name="NonBillable_FYTD", EmitDefaultValue=false)]
        public double? NonBillableFYTD { get; set; }
    }
}
