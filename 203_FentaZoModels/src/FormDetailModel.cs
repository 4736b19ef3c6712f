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
    /// Detailed form information
    /// </summary>
    public class FormDetailModel
    {
        /// <summary>
        /// Required.Always makes deserialization throw a JsonSerializationException when this key
        /// is missing or null, so every form detail payload must carry its button labels.
        /// NullValueHandling.Ignore leaves a null property out of the JSON written by this client.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("buttonsLabelsText", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ButtonsLabelsText ButtonsLabelsText { get; set; }

        /// <summary>
        /// Optional list. When the key is absent or null, the property stays null rather than
        /// becoming an empty list, so callers must check for null before iterating.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("dataConnections", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<DataConnectionApiModel> DataConnections { get; set; }

        /// <summary>
        /// Optional. A null value is left out when serializing, so the service never receives an
        /// explicit null for this key.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("embedCode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EmbedCode { get; set; }

        /// <summary>
        /// Layout is kept as a raw string. No enum or converter is applied, so any value the
        /// service returns passes through unchecked.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("formLayout", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FormLayout { get; set; }

        /// <summary>
        /// Kept separate from DataConnections even though it has the same element type. It is
        /// optional and stays null when the key is absent.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("formLoadDataConnections", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<DataConnectionApiModel> FormLoadDataConnections { get; set; }

        /// <summary>
        /// The “Google Analytics ID” setting for this particular form.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("gaTrackingID", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GaTrackingID { get; set; }

        /// <summary>
        /// Toggle whether to set the noindex tag on the cached HTML page. Turning this setting on will attempt to bypass Google indexing on the form page.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("hideFromSearchRobots", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool HideFromSearchRobots { get; set; }

        /// <summary>
        /// Language to render the form in
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("lang", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Lang { get; set; }

        /// <summary>
        /// The maximum number of form submissions that can occur before your form automatically shuts off.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("maxResponseLimit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? MaxResponseLimit { get; set; }

        /// <summary>
        /// The message to be displayed when the max responses limit is reached.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("maxResponseReachedMessage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MaxResponseReachedMessage { get; set; }

        /// <summary>
        /// Optional string. A missing key leaves it null; the value is not parsed or checked as a
        /// URI.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("pdfUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PdfUrl { get; set; }

        /// <summary>
        /// HTML content to appear above bottom of your embedded form
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("printableFormFooter", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrintableFormFooter { get; set; }

        /// <summary>
        /// HTML content to appear above top of your embedded form
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("printableFormHeader", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrintableFormHeader { get; set; }

        /// <summary>
        /// To define the prefix of your submission ID (e.g: CS-)
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("receiptPrefix", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ReceiptPrefix { get; set; }

        /// <summary>
        /// Mode is a free string with no converter, so unknown values deserialize without error.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("requiredFieldMode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RequiredFieldMode { get; set; }

        /// <summary>
        /// Required.Always: a payload without responseManagement, or with it set to null, fails
        /// deserialization instead of producing a half-filled model.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("responseManagement", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ResponseManagementModel ResponseManagement { get; set; }

        /// <summary>
        /// Required.Always on a bool only checks that the key is present and not null. A false
        /// value is still written on serialization, because value types are never null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("showCAPTCHA", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowCAPTCHA { get; set; }

        /// <summary>
        /// Show the company logo and link
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("showHeader", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowHeader { get; set; }

        /// <summary>
        /// Show the progress bar as defined in the branding settings above.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("showProgressbar", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool ShowProgressbar { get; set; }

        /// <summary>
        /// Optional list of logic sets. The property is null, not empty, when the key is missing.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("submissionLogicSets", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<LogicSetModel> SubmissionLogicSets { get; set; }

        /// <summary>
        /// The Theme/Template to set the forms look and feel.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("themeSelected", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ThemeSelected { get; set; }

        /// <summary>
        /// Date is kept as a string with no date parsing, so its format is whatever the service
        /// sends.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("updateDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string UpdateDate { get; set; }

        /// <summary>
        /// Optional string, left out of the JSON when null. It is not validated as a URI.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }
    }
}
