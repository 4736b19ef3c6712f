/*
 * Start and end of a date range as nullable DateTime values, each omitted when null, so either
 * bound can be left out of the output.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DateRange
    {
        [DataMember(Name = "From", EmitDefaultValue = false)]
        public DateTime? From { get; set; }

        [DataMember(Name = "To", EmitDefaultValue = false)]
        public DateTime? To { get; set; }
    }
}
