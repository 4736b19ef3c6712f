/*
 * Request body for an integration search, with members named explicitly for serialisation.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Fields
{
    [DataContract]
    public class IntegrationSearchPayload
    {
        /// <summary>
        /// The search conditions, combined according to Mode.
        /// </summary>
        [DataMember(Name = "constraints")]
        public IEnumerable<SearchConstraint> Constraints { get; set; }

        /// <summary>
        /// Sets how the conditions are combined with the logical operators defined in the
        /// integrations abstractions.
        /// </summary>
        [DataMember(Name = "mode")]
        public LogicalOperators Mode { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// The form's current field values, sent along with the search.
        /// </summary>
        [DataMember(Name = "fields")]
        public Dictionary<string, string> Fields { get; set; }
    }
}
