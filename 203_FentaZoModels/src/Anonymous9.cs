/*
 * JSON data model for one form component, with keys and null handling set by Newtonsoft.Json
 * attributes and no logic. Every property ignores nulls, so only assigned values reach the output.
 * FieldSetId is nullable, so an absent id stays null rather than 0. The two booleans carry
 * DisallowNull, allowing a missing key but not null.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Stores one component's appearance, text, display rules, data connections, ids and
    /// required-field settings; callers read and write them directly.
    /// </summary>
    public class Anonymous9 {
        
        /// <summary>
        /// The attribute sets the JSON key, so "cssClass" does not follow renames of the property.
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
        /// A null list produces no key, while an empty list is written as [], so the two states
        /// stay different.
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
        /// A bool can't be null, so this key is always written; if the key is missing when reading,
        /// it stays false.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isCalculated", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }
        
        /// <summary>
        /// Missing from the JSON means false, so required status has to be given explicitly.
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
