/*
 * Request body that wraps a list of AdvancedCardSearch terms under the key SearchTerms; a null
 * list is left out of the serialized output.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class AdvancedCardSearchQuery
    {

        /// <summary>
        /// Gets or Sets SearchTerms
        /// </summary>
        [DataMember(Name = "SearchTerms", EmitDefaultValue = false)]
        public List<AdvancedCardSearch> SearchTerms { get; set; }

    }
}
