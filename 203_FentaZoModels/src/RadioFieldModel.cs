/*
 * Extends Anonymous13 with a radio field's options. These come either inline as FieldLineItem
 * entries or by reference to a lookup list id, plus an optional free-text other choice with its
 * own label.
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
    /// OtherTextbox is the only member here that must appear in the JSON; deserializing without it
    /// throws instead of defaulting to false. The other members may be absent and stay null.
    /// </summary>
    public class RadioFieldModel : Anonymous13
    {
        /// <summary>
        /// Only use this when you are not using a lookup list.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("listItems", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<FieldLineItem> ListItems { get; set; }

        /// <summary>
        /// Nullable id. When it is null, no lookup list is referenced and the options are expected
        /// in ListItems.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("lookupListId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? LookupListId { get; set; }

        /// <summary>
        /// Text for your other option
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("otherLabel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OtherLabel { get; set; }

        /// <summary>
        /// Toggle to show a textbox for others
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("otherTextbox", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool OtherTextbox { get; set; }
    }
}
