/*
 * Describes one critical date of a recurring matter: its ids and names, the field holding its
 * value, confirmation settings and status, a completion percentage, an order, and the date itself
 * with a confirmed flag.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class RecurringMatterCriticalDate
    {
        [DataMember(Name = "criticalDateId", EmitDefaultValue = false)]
        public string CriticalDateId { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "displayName", EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        [DataMember(Name = "valueFieldId", EmitDefaultValue = false)]
        public string ValueFieldId { get; set; }

        [DataMember(Name = "confirmedField", EmitDefaultValue = false)]
        public string ConfirmedField { get; set; }

        [DataMember(Name = "isConfirmable", EmitDefaultValue = false)]
        public bool? IsConfirmable { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public string Status { get; set; }

        [DataMember(Name = "confirmStatus", EmitDefaultValue = false)]
        public string ConfirmStatus { get; set; }

        /// <summary>
        /// An int? with no bounds check, so any integer in the payload is accepted.
        /// </summary>
        [DataMember(Name = "compPercent", EmitDefaultValue = false)]
        public int? CompPercent { get; set; }

        /// <summary>
        /// Order is carried only as a number; this class does not sort the CriticalDates list by
        /// it.
        /// </summary>
        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        [DataMember(Name = "jsName", EmitDefaultValue = false)]
        public string JsName { get; set; }

        /// <summary>
        /// Nullable, so a critical date with no date set leaves the value member out entirely on
        /// write.
        /// </summary>
        [DataMember(Name = "value", EmitDefaultValue = false)]
        public DateTime? Value { get; set; }

        [DataMember(Name = "confirmed", EmitDefaultValue = false)]
        public bool? Confirmed { get; set; }

    }
}
