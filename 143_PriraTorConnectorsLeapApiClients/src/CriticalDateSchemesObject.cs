/*
 * A critical date scheme with an id, region and name, carrying its list of CriticalDatesObject
 * entries under criticalDates. A null list is omitted, while an empty list is still written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CriticalDateSchemesObject
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "region", EmitDefaultValue = false)]
        public string Region { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "deleteCode", EmitDefaultValue = false)]
        public bool? DeleteCode { get; set; }

        /// <summary>
        /// Each entry also holds a criticalDateSchemeId of its own.
        /// </summary>
        [DataMember(Name = "criticalDates", EmitDefaultValue = false)]
        public List<CriticalDatesObject> CriticalDates { get; set; }
    }
}
