/*
 * Gives one staff member's totals both including and excluding tax, plus a WeeklySummary list of
 * per-day entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeByStaff {
        [DataMember(Name="WeeklySummary", EmitDefaultValue=false)]
        public List<TimeAndFeeDailySummary> WeeklySummary { get; set; }
        [DataMember(Name="StaffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }
        [DataMember(Name="StaffName", EmitDefaultValue=false)]
        public string StaffName { get; set; }
        /// <summary>
        /// The C# names drop the underscores of the wire names Total_IncTax and Total_ExTax, and
        /// the DataMember names keep the mapping.
        /// </summary>
        [DataMember(Name="Total_IncTax", EmitDefaultValue=false)]
        public double? TotalIncTax { get; set; }
        [DataMember(Name="Total_ExTax", EmitDefaultValue=false)]
        public double? TotalExTax { get; set; }
    }
}
