/*
 * Extends Anonymous11 with the number-entry settings of a field: decimal places, default value,
 * lower and upper bounds, and placeholder text. All of them are optional in JSON.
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
    /// No member here is required, so an empty JSON object deserializes with every property null.
    /// DefaultValue is a string rather than a number, so it is carried as text and not checked
    /// against the bounds or decimal places.
    /// </summary>
    public class NumberboxFieldModel : Anonymous11
    {
        /// <summary>
        /// Nullable, so an unset value is distinct from 0 decimal places; a null is left out when
        /// serializing.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("decimalPlaces", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DecimalPlaces { get; set; }

        /// <summary>
        /// The value the field will have when the form is first displayed to a user
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("defaultValue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Nullable double bounds, where null means the bound is not sent, which differs from a
        /// bound of 0. For example, with MinNum 0 and MaxNum null, only minNum appears in the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("maxNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MaxNum { get; set; }

        /// <summary>
        /// Stored independently of MaxNum.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("minNum", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? MinNum { get; set; }

        /// <summary>
        /// Text that shows before the user inputs a value
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("placeHolderText", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PlaceHolderText { get; set; }
    }
}
