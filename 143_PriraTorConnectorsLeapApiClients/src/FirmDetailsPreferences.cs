/*
 * Holds firm preferences for JSON exchange: one list of favourite matter type strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// With EmitDefaultValue=false, a null list is omitted when serialized instead of written as
    /// null.
    /// </summary>
    [DataContract]
    public class FirmDetailsPreferences
    {
        /// <summary>
        /// Gets or Sets FavouriteMatterTypes
        /// </summary>
        [DataMember(Name="favouriteMatterTypes", EmitDefaultValue=false)]
        public List<string> FavouriteMatterTypes { get; set; }
    }
}
