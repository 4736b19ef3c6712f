/*
 * Holds the customizable texts of a form's general buttons and labels as plain strings, each
 * mapped one to one onto a camelCase JSON key. Every member is optional, so an absent key leaves
 * the property null. When serializing, a null property is dropped from the output while an empty
 * string is still written, so clearing a label to "" and leaving it unset produce different JSON.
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
    /// No member is marked required, so an empty JSON object deserializes into an instance whose
    /// nine strings are all null.
    /// </summary>
    public class GeneralLabelSet
    {
        /// <summary>
        /// The wire name comes from the attribute string, not the property name. Renaming the
        /// property leaves the JSON key buttonBack unchanged, while editing the string changes the
        /// contract.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("buttonBack", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ButtonBack { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("buttonContinue", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ButtonContinue { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("buttonSaveProgress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ButtonSaveProgress { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("buttonSubmit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ButtonSubmit { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("confirmEmailLabel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ConfirmEmailLabel { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelProgressBar", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelProgressBar { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelRequiredField", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelRequiredField { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("labelSubmissionComplete", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LabelSubmissionComplete { get; set; }

        /// <summary>
        /// Unlike the other members, its JSON key starts with text rather than button or label. The
        /// key must stay exactly textArchivedForm for round trips to match.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("textArchivedForm", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TextArchivedForm { get; set; }
    }
}
