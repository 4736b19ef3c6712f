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
    /// One page of matter types. The ancestors member is keyed by string and maps to
    /// MatterTypesAncestor entries. Any paging member absent from the response stays null rather
    /// than 0.
    /// </summary>
    [DataContract]
    public class GetMatterTypesList200Response
    {
        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        [DataMember(Name="page", EmitDefaultValue=false)]
        public int? Page { get; set; }

        /// <summary>
        /// Gets or Sets Limit
        /// </summary>
        [DataMember(Name="limit", EmitDefaultValue=false)]
        public int? Limit { get; set; }

        /// <summary>
        /// Gets or Sets TotalPages
        /// </summary>
        [DataMember(Name="totalPages", EmitDefaultValue=false)]
        public int? TotalPages { get; set; }

        /// <summary>
        /// Gets or Sets TotalRows
        /// </summary>
        [DataMember(Name="totalRows", EmitDefaultValue=false)]
        public int? TotalRows { get; set; }

        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name="data", EmitDefaultValue=false)]
        public List<MatterTypesList> Data { get; set; }

        /// <summary>
        /// Gets or Sets Ancestors
        /// </summary>
        [DataMember(Name="ancestors", EmitDefaultValue=false)]
        public Dictionary<string, MatterTypesAncestor> Ancestors { get; set; }
    }
}
