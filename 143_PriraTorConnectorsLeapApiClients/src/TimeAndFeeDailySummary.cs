/*
 * Holds the totals for one day of the week, with the day kept as an enum that is written as its
 * name string and a separate description text.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    [DataContract]
    public class TimeAndFeeDailySummary {
        
        /// <summary>
        /// StringEnumConverter makes Json.NET read and write these members by their EnumMember
        /// values instead of numbers; the numbers run from Sunday = 1 to Saturday = 7, one above
        /// System.DayOfWeek, so casting System.DayOfWeek.Monday (1) gives Sunday.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum DayOfWeekEnum {
            
            [EnumMember(Value = "Sunday")]
            Sunday = 1,
            
            [EnumMember(Value = "Monday")]
            Monday = 2,
            
            [EnumMember(Value = "Tuesday")]
            Tuesday = 3,
            
            [EnumMember(Value = "Wednesday")]
            Wednesday = 4,
            
            [EnumMember(Value = "Thursday")]
            Thursday = 5,
            
            [EnumMember(Value = "Friday")]
            Friday = 6,
            
            [EnumMember(Value = "Saturday")]
            Saturday = 7
        }

        /// <summary>
        /// Inside this class the name DayOfWeek refers to this property, so System.DayOfWeek must
        /// be written out in full.
        /// </summary>
        [DataMember(Name="DayOfWeek", EmitDefaultValue=false)]
        public DayOfWeekEnum? DayOfWeek { get; set; }
        [DataMember(Name="DayOfWeekDesc", EmitDefaultValue=false)]
        public string DayOfWeekDesc { get; set; }
        [DataMember(Name="Total_IncTax", EmitDefaultValue=false)]
        public double? TotalIncTax { get; set; }
        [DataMember(Name="Total_ExTax", EmitDefaultValue=false)]
        public double? TotalExTax { get; set; }
    }
}
