/*
 * Plain data model for one form component as it travels in JSON through Newtonsoft.Json. It has no
 * behaviour, only properties whose JSON keys are fixed by attributes. Every property sets
 * NullValueHandling.Ignore, so a null member is left out when the object is written. The two
 * booleans are the only properties marked DisallowNull.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Holds settings for a single component: styling, text, display rules, data sources,
    /// identifiers and validation flags. Nothing is validated or computed here; any caller may set
    /// any combination of properties.
    /// </summary>
    public class Anonymous2 {
        
        /// <summary>
        /// The wire key is fixed by the attribute, so renaming the C# property does not change the
        /// JSON name "cssClass".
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
        /// A null list is omitted on output, but an empty list is still written as [], so callers
        /// can tell "not given" from "given but empty".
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
        /// Because a bool can never be null, the Ignore setting never drops it, so this key is
        /// always written; if the key is absent on read, the value stays false.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isCalculated", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }
        
        /// <summary>
        /// Defaults to false when the key is missing, so a component counts as required only when
        /// the JSON says true explicitly.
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
