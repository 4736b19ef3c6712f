/*
 * Extends Anonymous14 with two plain string lists for a radio matrix: its questions and its answer
 * choices.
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
    /// Both lists are optional and stay null when their JSON keys are absent; neither is checked
    /// for duplicates or emptiness.
    /// </summary>
    public class RadioMatrixFieldModel : Anonymous14
    {
        /// <summary>
        /// List order follows the JSON array order, so reordering the array reorders the answer
        /// choices.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("matrixAnswers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<string> MatrixAnswers { get; set; }

        /// <summary>
        /// Independent of MatrixAnswers; the two lists may have different lengths.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("matrixQuestions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<string> MatrixQuestions { get; set; }
    }
}
