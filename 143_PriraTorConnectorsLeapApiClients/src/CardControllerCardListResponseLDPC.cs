/*
 * Carries a page of card list items together with the largest row version as JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class CardControllerCardListResponseLDPC 
    {
        /// <summary>
        /// The keys are camelCase ("cardList") because the wire names come from DataMember Name,
        /// not from the property names. A missing key leaves CardList null rather than an empty
        /// list.
        /// </summary>
        [DataMember(Name="cardList", EmitDefaultValue=false)]
        public List<CardListItemLDPVRC> CardList { get; set; }

        [DataMember(Name="lastRowVersion", EmitDefaultValue=false)]
        public long? LastRowVersion { get; set; }
    }
}
