/*
 * Holds one staff member's recorded amounts for each day of the week as separate nullable doubles,
 * plus a Total.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeRecByStaff {
        [DataMember(Name="StaffId", EmitDefaultValue=false)]
        public Guid? StaffId { get; set; }
        [DataMember(Name="StaffName", EmitDefaultValue=false)]
        public string StaffName { get; set; }
        /// <summary>
        /// The days run Monday to Sunday here, while TimeAndFeeDailySummary numbers Sunday first,
        /// so mapping between the two must go by name, not by position.
        /// </summary>
        [DataMember(Name="Monday", EmitDefaultValue=false)]
        public double? Monday { get; set; }
        [DataMember(Name="Tuesday", EmitDefaultValue=false)]
        public double? Tuesday { get; set; }
        [DataMember(Name="Wednesday", EmitDefaultValue=false)]
        public double? Wednesday { get; set; }
        [DataMember(Name="Thursday", EmitDefaultValue=false)]
        public double? Thursday { get; set; }
        [DataMember(Name="Friday", EmitDefaultValue=false)]
        public double? Friday { get; set; }
        [DataMember(Name="Saturday", EmitDefaultValue=false)]
        public double? Saturday { get; set; }
        [DataMember(Name="Sunday", EmitDefaultValue=false)]
        public double? Sunday { get; set; }
        /// <summary>
        /// Total is kept as sent; nothing in this class adds up the seven day values, so it need
        /// not equal their sum.
        /// </summary>
        [DataMember(Name="Total", EmitDefaultValue=false)]
        public double? Total { get; set; }
    }
}
