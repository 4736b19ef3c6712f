/*
 * Data-only model for one form component, mapped to JSON by Newtonsoft.Json attributes on each
 * property. Null values are ignored on every property, so a member left null does not appear in
 * the written JSON. The booleans carry DisallowNull: their keys may be missing, but they may not
 * hold null.
 */
namespace FentaZo.Models {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Carries the display, data and validation settings of a component with no methods or checks;
    /// callers fill and read the properties directly.
    /// </summary>
    public class Anonymous21 {
        
        /// <summary>
        /// The JSON name comes from the attribute, not from the property name, so both can change
        /// independently.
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
        /// A null list is skipped when writing, while an empty list is still sent as [], which
        /// keeps "absent" and "none" distinct.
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
        /// Since a bool is never null, the null-ignore setting has no effect here and the value is
        /// always emitted; a missing key reads as false.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("isCalculated", Required=Newtonsoft.Json.Required.DisallowNull, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }
        
        /// <summary>
        /// False unless the incoming JSON sets it, so a component is optional by default.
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
