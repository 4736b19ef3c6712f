/*
 * Extends Anonymous15 with the options of a rank field, each held as a RankOptions entry.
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
    /// Adds one member only; everything else comes from Anonymous15.
    /// </summary>
    public class RankFieldModel : Anonymous15
    {
        /// <summary>
        /// Optional, and null when the JSON omits listItems. The list keeps the JSON array order,
        /// which is the order in which entries are read back, and each entry's own members are
        /// optional.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("listItems", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<RankOptions> ListItems { get; set; }
    }
}
