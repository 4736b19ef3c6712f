/*
 * Declares an internal attribute, usable only within this assembly, that pairs a string key with a
 * Type.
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


    internal class JsonInheritanceAttribute : global::System.Attribute
    {
        /// <summary>
        /// Key and Type are get-only auto-properties. Code outside this class can read but never
        /// assign them, and an attribute usage cannot set them as named arguments.
        /// </summary>
        public string Key { get; }

        public global::System.Type Type { get; }
    }
}
