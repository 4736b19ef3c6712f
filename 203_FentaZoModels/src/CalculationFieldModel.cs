using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CalculationFieldModel
    /// </summary>
    public class CalculationFieldModel : Anonymous
    {
        /// <summary>
        /// Gets or Sets Formula
        /// </summary>
        [JsonProperty(PropertyName = "formula", NullValueHandling = NullValueHandling.Ignore)]
        public string Formula { get; set; }

        /// <summary>
        /// Gets or Sets IsCurrency
        /// </summary>
        [JsonProperty(PropertyName = "isCurrency", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsCurrency { get; set; }

        /// <summary>
        /// Gets or Sets Variables
        /// </summary>
        [JsonProperty(PropertyName = "variables", NullValueHandling = NullValueHandling.Ignore)]
        public List<CalculationVariableModel> Variables { get; set; }

    }

}
