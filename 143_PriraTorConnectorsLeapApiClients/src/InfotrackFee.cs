/*
 * Holds three nullable fee figures, and nothing here computes or checks the total against the
 * other two.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    [DataContract]
    public class InfotrackFee {
        /// <summary>
        /// A zero amount is still written, because only null equals the default of double? and gets
        /// omitted.
        /// </summary>
        [DataMember(Name="amount", EmitDefaultValue=false)]
        public double? Amount { get; set; }
        [DataMember(Name="gst", EmitDefaultValue=false)]
        public double? Gst { get; set; }
        [DataMember(Name="total", EmitDefaultValue=false)]
        public double? Total { get; set; }
    }
}
