using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CalculationVariableValueModel
    /// </summary>
    public class CalculationVariableValueModel
    {
        /// <summary>
        /// Gets or Sets DefaultValue
        /// </summary>
        [JsonProperty(PropertyName = "defaultValue", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public double DefaultValue { get; set; }

        /// <summary>
        /// Gets or Sets OptionValue
        /// </summary>
        [JsonProperty(PropertyName = "optionValue", NullValueHandling = NullValueHandling.Ignore)]
        public string OptionValue { get; set; }

        /// <summary>
        /// Gets or Sets Scenarios
        /// </summary>
        [JsonProperty(PropertyName = "scenarios", NullValueHandling = NullValueHandling.Ignore)]
        public List<CalculationScenarioModel> Scenarios { get; set; }

    }

}
