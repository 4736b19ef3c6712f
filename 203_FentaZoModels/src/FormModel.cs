/*
 * Describes one form as exchanged in JSON through Newtonsoft.Json: its name and description,
 * version identity and status, sections, owning workspace and a nested FormDetailModel with the
 * form's settings. The Required.Always members (detail, id, versionId, versionNumber, workspace)
 * must appear in the incoming JSON, or deserialization throws a JsonSerializationException. Every
 * other member may be absent and then stays at its C# default. NullValueHandling.Ignore makes the
 * serializer leave out any null property instead of writing null.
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
    /// An individual form object
    /// </summary>
    public class FormModel
    {
        /// <summary>
        /// This will be used in all emails and PDF Exports as the Form title.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// Mandatory nested settings object: a payload without a detail member fails to deserialize
        /// instead of yielding a form whose Detail is null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("detail", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public FormDetailModel Detail { get; set; }

        /// <summary>
        /// Required int, so a missing id throws rather than silently becoming 0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// Name of the form
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Optional. When the JSON has no sections member this stays null, not an empty list, so
        /// callers that iterate it must check for null first.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("sections", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<SectionModel> Sections { get; set; }

        /// <summary>
        /// ID of the form version
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("versionId", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int VersionId { get; set; }

        /// <summary>
        /// Version number of the form
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("versionNumber", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int VersionNumber { get; set; }

        /// <summary>
        /// Kept as free text; nothing here restricts it to a fixed set of statuses.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("versionStatus", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string VersionStatus { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("workspace", Required = Newtonsoft.Json.Required.Always, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkspaceModel Workspace { get; set; }
    }
}
