using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CalculationVariableModel
    /// </summary>
    public class CalculationVariableModel
    {
        /// <summary>
        /// Gets or Sets FieldElementId
        /// </summary>
        [JsonProperty(PropertyName = "fieldElementId", NullValueHandling = NullValueHandling.Ignore)]
        public string FieldElementId { get; set; }

        /// <summary>
        /// Gets or Sets FieldId
        /// </summary>
        [JsonProperty(PropertyName = "fieldId", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public long FieldId { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Values
        /// </summary>
        [JsonProperty(PropertyName = "values", NullValueHandling = NullValueHandling.Ignore)]
        public List<CalculationVariableValueModel> Values { get; set; }

    }

}
