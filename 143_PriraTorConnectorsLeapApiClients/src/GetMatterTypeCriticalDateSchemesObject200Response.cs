/*
 * Wraps a response body pairing a string type tag with a CriticalDateSchemesObject payload under
 * the keys type and data.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Both members are nullable references and are skipped on serialization when null.
    /// </summary>
    [DataContract]
    public class GetMatterTypeCriticalDateSchemesObject200Response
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
        public CriticalDateSchemesObject Data { get; set; }
    }
}
