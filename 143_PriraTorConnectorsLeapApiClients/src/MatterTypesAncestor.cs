using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// An ancestor entry in a matter type's chain. DeleteCode is an int here, with 1 meaning
    /// deleted according to the comment, while MatterTypesList uses -9999 for the same meaning.
    /// </summary>
    [DataContract]
    public class MatterTypesAncestor {
        /// <summary>
        /// &lt;p&gt;The Matter type id&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The Matter type id&lt;/p&gt;</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// &lt;p&gt;The name of the matter type&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The name of the matter type&lt;/p&gt;</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// &lt;p&gt;The shortcut id of the matter type&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The shortcut id of the matter type&lt;/p&gt;</value>
        [DataMember(Name="shortcutId", EmitDefaultValue=false)]
        public string ShortcutId { get; set; }

        /// <summary>
        /// &lt;p&gt;Shortcut or Mattertype&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;Shortcut or Mattertype&lt;/p&gt;</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// &lt;p&gt;0 not deleted 1 deleted&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;0 not deleted 1 deleted&lt;/p&gt;</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }
    }
}
