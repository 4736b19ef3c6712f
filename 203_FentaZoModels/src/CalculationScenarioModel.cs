using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CalculationScenarioModel
    /// </summary>
    public class CalculationScenarioModel
    {
        /// <summary>
        /// Gets or Sets Rules
        /// </summary>
        [JsonProperty(PropertyName = "rules", NullValueHandling = NullValueHandling.Ignore)]
        public List<RuleModel> Rules { get; set; }

        /// <summary>
        /// Gets or Sets ScenarioValue
        /// </summary>
        [JsonProperty(PropertyName = "scenarioValue", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public double ScenarioValue { get; set; }

    }

}
