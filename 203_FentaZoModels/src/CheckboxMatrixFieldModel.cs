using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;


namespace FentaZo.Models
{
    /// <summary>
    /// CheckboxMatrixFieldModel
    /// </summary>
    public class CheckboxMatrixFieldModel : Anonymous3
    {
        /// <summary>
        /// Gets or Sets MatrixAnswers
        /// </summary>
        [JsonProperty(PropertyName = "matrixAnswers", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MatrixAnswers { get; set; }

        /// <summary>
        /// Gets or Sets MatrixQuestions
        /// </summary>
        [JsonProperty(PropertyName = "matrixQuestions", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> MatrixQuestions { get; set; }

    }

}
