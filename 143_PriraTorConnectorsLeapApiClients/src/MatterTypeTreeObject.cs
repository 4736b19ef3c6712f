using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A node in the matter type tree. Children is List&lt;object&gt;, so nested nodes are not
    /// typed as MatterTypeTreeObject and must be converted before use. DeleteCode is a decimal
    /// here.
    /// </summary>
    [DataContract]
    public class MatterTypeTreeObject {
        /// <summary>
        /// &lt;p&gt;The id of the matter type tree node&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The id of the matter type tree node&lt;/p&gt;</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// &lt;p&gt;The name of the tree node&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The name of the tree node&lt;/p&gt;</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// &lt;p&gt;The nodes type&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The nodes type&lt;/p&gt;</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// &lt;p&gt;Whether the node has been deleted&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;Whether the node has been deleted&lt;/p&gt;</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public decimal? DeleteCode { get; set; }

        /// <summary>
        /// &lt;p&gt;The node&#39;s children&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The node&#39;s children&lt;/p&gt;</value>
        [DataMember(Name="children", EmitDefaultValue=false)]
        public List<object> Children { get; set; }

        /// <summary>
        /// Gets or Sets Shortcut
        /// </summary>
        [DataMember(Name="shortcut", EmitDefaultValue=false)]
        public MatterTypeTreeObjectShortcut Shortcut { get; set; }

        /// <summary>
        /// Gets or Sets States
        /// </summary>
        [DataMember(Name="states", EmitDefaultValue=false)]
        public List<MatterTypeStatesList> States { get; set; }
    }
}
