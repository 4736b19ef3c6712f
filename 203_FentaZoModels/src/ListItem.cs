/*
 * Models one entry of a lookup list as a display text and a stored value, both optional strings;
 * LookupListDetailModel holds a list of these.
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
    /// Neither member is required. A JSON entry lacking either key yields null for that property,
    /// and null properties are omitted when the item is written back.
    /// </summary>
    public class ListItem
    {
        /// <summary>
        /// Text and Value are independent: nothing forces them to differ or to both be set.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("text", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Text { get; set; }

        /// <summary>
        /// The actual data stored when this option is selected
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Value { get; set; }
    }
}
