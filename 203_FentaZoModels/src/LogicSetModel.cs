/*
 * Pairs an action string with a list of RuleModel entries. FormDetailModel holds a list of these
 * as its submission logic sets.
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
    /// A form&apos;s logic or submission set
    /// </summary>
    public class LogicSetModel
    {
        /// <summary>
        /// If all rules in this rule set are true, then this action is triggered
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("action", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Action { get; set; }

        /// <summary>
        /// Optional, so a set deserialized without a rules key has Rules null rather than empty.
        /// Code that evaluates the rules must handle null before applying the all-rules-true
        /// condition, and Action is likewise null when absent. The list keeps the rules in JSON
        /// array order.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("rules", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<RuleModel> Rules { get; set; }
    }
}
