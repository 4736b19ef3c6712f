/*
 * Wraps one nullable Guid, recordId; CardsReadCard lists these as persons, whereas
 * CardsReadCardProfile lists bare Guids.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [System.Runtime.Serialization.DataContract]
    public class CardsReadPerson
    { 
        [System.Runtime.Serialization.DataMember(Name="recordId", EmitDefaultValue=false)]
        public Guid? RecordId { get; set; }
    }
}
