/*
 * Wraps a response pairing a string type tag with a list of MatterTypeTreeObject entries, keyed
 * type and data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// A null Data list is dropped from serialized output, but an empty list is still written.
    /// </summary>
    [DataContract]
    public class GetMatterTypesTree200Response
    {
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name="data", EmitDefaultValue=false)]
        public List<MatterTypeTreeObject> Data { get; set; }
    }
}
