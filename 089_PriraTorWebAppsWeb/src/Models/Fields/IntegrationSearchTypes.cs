/*
 * Wraps the search types offered by an integration so they serialise under the name "types".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Web.Models.Fields
{
    [DataContract]
    public class IntegrationSearchTypes
    {
        /// <summary>
        /// Stores the sequence it is given without copying it, so it reflects any later change to
        /// that sequence.
        /// </summary>
        public IntegrationSearchTypes(IEnumerable<SearchType> results)
        {
            SearchTypes = results;
        }

        [DataMember(Name = "types")]
        public IEnumerable<SearchType> SearchTypes { get; private set; }
    }
}
