/*
 * Data-only form component model for JSON, mapped by Newtonsoft.Json attributes with camelCase
 * keys. Every property drops nulls on output, so only assigned values are written. FieldSetId is
 * nullable, so a missing id reads as null instead of 0. Only the two boolean flags are marked
 * DisallowNull.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Bundles a component's appearance, description, display rules, data sources, identifiers and
    /// required-field settings, with no methods and no checks between them.
    /// </summary>
    public class Anonymous7 {
        
        /// <summary>
        /// The attribute fixes the wire name "cssClass", so C# renames do not affect the JSON.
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
        /// A null list adds no key; an empty list adds "displayLogicSets": [], so the two cases
        /// stay distinct.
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
        /// A non-nullable bool, so it is always written; if the key is absent when reading, it
        /// stays false.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isCalculated", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }
        
        /// <summary>
        /// Comes out false whenever the JSON omits it, so a component is required only on an
        /// explicit true.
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
