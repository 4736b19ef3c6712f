using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A matter type list entry. A null ParentId marks the root node. DeleteCode uses -9999 for
    /// deleted, which differs from the codes used in MatterTypesAncestor and MatterTypeTreeObject,
    /// so compare against this type's own code.
    /// </summary>
    [DataContract]
    public class MatterTypesList {
        /// <summary>
        /// &lt;p&gt;The matter type identifier.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type identifier.&lt;/p&gt;</value>
        [DataMember(Name="id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// &lt;p&gt;The name of the matter type.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The name of the matter type.&lt;/p&gt;</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter category identifier.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter category identifier.&lt;/p&gt;</value>
        [DataMember(Name="matterCategoryId", EmitDefaultValue=false)]
        public int? MatterCategoryId { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter category name.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter category name.&lt;/p&gt;</value>
        [DataMember(Name="matterCategoryName", EmitDefaultValue=false)]
        public string MatterCategoryName { get; set; }

        /// <summary>
        /// &lt;p&gt;A reference to the parent matter type, if the value is null then this is the root object.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;A reference to the parent matter type, if the value is null then this is the root object.&lt;/p&gt;</value>
        [DataMember(Name="parentId", EmitDefaultValue=false)]
        public string ParentId { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter type shortcut that this Matter Type is linked to.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type shortcut that this Matter Type is linked to.&lt;/p&gt;</value>
        [DataMember(Name="shortcutId", EmitDefaultValue=false)]
        public string ShortcutId { get; set; }

        /// <summary>
        /// &lt;p&gt;The critical date scheme that&#39;s linked to this Matter Type.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The critical date scheme that&#39;s linked to this Matter Type.&lt;/p&gt;</value>
        [DataMember(Name="criticalDateSchemeId", EmitDefaultValue=false)]
        public string CriticalDateSchemeId { get; set; }

        /// <summary>
        /// &lt;p&gt;Whether the matter type is a node, mattertype or shortcut.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;Whether the matter type is a node, mattertype or shortcut.&lt;/p&gt;</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type { get; set; }

        /// <summary>
        /// &lt;p&gt;0 not deleted; -9999 deleted&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;0 not deleted; -9999 deleted&lt;/p&gt;</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public int? DeleteCode { get; set; }

        /// <summary>
        /// &lt;p&gt;The path to the matter type directory&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The path to the matter type directory&lt;/p&gt;</value>
        [DataMember(Name="path", EmitDefaultValue=false)]
        public string Path { get; set; }

        /// <summary>
        /// &lt;p&gt;A list of precedent profiles linked to this Matter Type&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;A list of precedent profiles linked to this Matter Type&lt;/p&gt;</value>
        [DataMember(Name="precedentProfiles", EmitDefaultValue=false)]
        public List<string> PrecedentProfiles { get; set; }

        /// <summary>
        /// Gets or Sets Ancestors
        /// </summary>
        [DataMember(Name="ancestors", EmitDefaultValue=false)]
        public AncestorList Ancestors { get; set; }

        /// <summary>
        /// Gets or Sets States
        /// </summary>
        [DataMember(Name="states", EmitDefaultValue=false)]
        public List<MatterTypeStatesList> States { get; set; }
    }
}
