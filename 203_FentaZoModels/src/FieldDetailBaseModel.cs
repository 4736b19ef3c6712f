using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// FieldDetailBaseModel
    /// </summary>
    public class FieldDetailBaseModel
    {
        /// <summary>
        /// Gets or Sets CssClass
        /// </summary>
        [JsonProperty(PropertyName = "cssClass", NullValueHandling = NullValueHandling.Ignore)]
        public string CssClass { get; set; }

        /// <summary>
        /// Gets or Sets DataConnections
        /// </summary>
        [JsonProperty(PropertyName = "dataConnections", NullValueHandling = NullValueHandling.Ignore)]
        public List<DataConnectionApiModel> DataConnections { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets DisplayLogicSets
        /// </summary>
        [JsonProperty(PropertyName = "displayLogicSets", NullValueHandling = NullValueHandling.Ignore)]
        public List<LogicSetModel> DisplayLogicSets { get; set; }

        /// <summary>
        /// Gets or Sets DisplayType
        /// </summary>
        [JsonProperty(PropertyName = "displayType", NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayType { get; set; }

        /// <summary>
        /// Gets or Sets ExternalID
        /// </summary>
        [JsonProperty(PropertyName = "externalID", NullValueHandling = NullValueHandling.Ignore)]
        public string ExternalID { get; set; }

        /// <summary>
        /// Gets or Sets FieldSetId
        /// </summary>
        [JsonProperty(PropertyName = "fieldSetId", NullValueHandling = NullValueHandling.Ignore)]
        public int? FieldSetId { get; set; }

        /// <summary>
        /// Gets or Sets IsCalculated
        /// </summary>
        [JsonProperty(PropertyName = "isCalculated", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsCalculated { get; set; }

        /// <summary>
        /// Gets or Sets IsRequired
        /// </summary>
        [JsonProperty(PropertyName = "isRequired", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or Sets RequiredErrorMsg
        /// </summary>
        [JsonProperty(PropertyName = "requiredErrorMsg", NullValueHandling = NullValueHandling.Ignore)]
        public string RequiredErrorMsg { get; set; }

    }

}
