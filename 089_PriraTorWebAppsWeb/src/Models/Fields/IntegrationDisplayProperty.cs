/*
 * Describes a property the integration can display: its id, label and optional value type.
 */
using PriraTor.IntegrationServices.Client;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;
using PropertyTypes = PriraTor.IntegrationServices.Client.NodePropertyType;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationDisplayProperty
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Both converters are needed so the enum is written by name whether Newtonsoft.Json or
        /// System.Text.Json serialises the object.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public PropertyTypes? Type { get; set; }
    }
}
