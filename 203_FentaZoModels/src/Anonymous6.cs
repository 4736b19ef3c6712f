/*
 * Property-only JSON model of one form component, serialized by Newtonsoft.Json according to
 * per-property attributes. Nulls are ignored everywhere, so an unassigned reference property
 * produces no key at all. The nullable FieldSetId separates "no set" from 0, and the booleans
 * alone carry DisallowNull.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Describes one component's style, text, display logic, data connections, identifiers and
    /// validation; no member has any behaviour beyond get and set.
    /// </summary>
    public class Anonymous6 {
        
        /// <summary>
        /// Key name is taken from the attribute, not the property, so a rename keeps the JSON
        /// "cssClass".
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("cssClass", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CssClass { get; set; }
        
        /// <summary>
        /// The data that clients can use to populate the component programmatically.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("dataConnections", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<DataConnectionApiModel> DataConnections { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("description", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
        
        /// <summary>
        /// Left out when null, written as [] when empty; the distinction survives a round trip.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("displayLogicSets", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<LogicSetModel> DisplayLogicSets { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("displayType", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DisplayType { get; set; }
        
        /// <summary>
        /// Identifier to attach to a component
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("externalID", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Identifier to attach to a set of components.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("fieldSetId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<int> FieldSetId { get; set; }
        
        /// <summary>
        /// Never null, so it is always emitted, even as false; a missing key on input gives false.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isCalculated", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }
        
        /// <summary>
        /// Defaults to false when the key is not in the payload, so required status must be sent
        /// explicitly.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isRequired", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsRequired { get; set; }
        
        /// <summary>
        /// Error message if component is required but empty.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("requiredErrorMsg", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RequiredErrorMsg { get; set; }
    }
}
