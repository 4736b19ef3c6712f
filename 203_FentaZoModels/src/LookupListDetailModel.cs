/*
 * Holds a lookup list's entries along with where the list is used, as lists of fieldset and form
 * references.
 */
namespace FentaZo.Models
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.ComponentModel.DataAnnotations;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.Http;
    using global::System.Net.Http.Headers;
    using global::System.Reflection;
    using global::System.Runtime.Serialization;
    using global::System.Security.Cryptography.X509Certificates;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Converters;
    using global::Newtonsoft.Json.Linq;
    using KeyAttribute = global::Newtonsoft.Json.JsonPropertyAttribute;


    /// <summary>
    /// Serves as the mandatory detail of LookupListModel, yet every member here is itself optional.
    /// </summary>
    public class LookupListDetailModel
    {
        /// <summary>
        /// Each ListItem carries a text and a value. This is null when the JSON omits listItems.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("listItems", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<ListItem> ListItems { get; set; }

        /// <summary>
        /// Null when the key is absent and empty when the JSON sends []. The model does not tell an
        /// unused list from an unreported one.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("usedInFieldSets", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<LookupListUsageInFieldsetModel> UsedInFieldSets { get; set; }

        /// <summary>
        /// Parallel to UsedInFieldSets, but holding LookupListUsageInFormModel entries.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("usedInForms", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<LookupListUsageInFormModel> UsedInForms { get; set; }
    }
}
