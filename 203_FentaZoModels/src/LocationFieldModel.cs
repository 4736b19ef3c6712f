/*
 * Extends Anonymous10 with the map settings of a location field. It adds an optional default
 * position string, plus a zoom level and a map toggle that the JSON must always supply.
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
    /// DefaultZoom and ShowMap are Required.Always, so deserializing an object without either key
    /// throws instead of defaulting to 0 or false. The zoom is stored as given, and this class does
    /// not check it against the 1 to 22 range in its comment. DefaultPosition stays a raw string,
    /// so its coordinates are not parsed or validated here.
    /// </summary>
    public class LocationFieldModel : Anonymous10
    {
        /// <summary>
        /// Comma separated coordinates (based on provider format).
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("defaultPosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultPosition { get; set; }

        /// <summary>
        /// Default zoom level from 1 (whole world / expect inaccuracies) to 22 (very close)
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("defaultZoom", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int DefaultZoom { get; set; }

        /// <summary>
        /// Show map preview when used with interactive provider.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("showMap", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowMap { get; set; }
    }
}
