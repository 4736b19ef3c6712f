/*
 * Wraps a DateRange under the key DateRange; when it is null the body carries no fields.
 */
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DateRangeRequest
    {
        [DataMember(Name = "DateRange", EmitDefaultValue = false)]
        public DateRange DateRange { get; set; }
    }
}
