/*
 * Holds one page of lookup lists with the overall item and page counts. It is shaped like
 * FormModelPaginatedResult but holds LookupListModel items.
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
    /// Both counts must be present in the JSON or deserialization throws; only Items may be
    /// missing.
    /// </summary>
    public class LookupListModelPaginatedResult
    {
        /// <summary>
        /// Null when items is absent. Each element must itself satisfy LookupListModel's required
        /// id and detail.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("items", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<LookupListModel> Items { get; set; }

        /// <summary>
        /// Counts are read as sent; nothing here derives them from Items or checks them against it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("totalItems", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int TotalItems { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("totalPages", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int TotalPages { get; set; }
    }
}
